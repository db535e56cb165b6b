// Stand-in for Camera Filter Pack's image filters used by the monitor: components switched on and
// off; nothing is drawn.
using UnityEngine;

public class CameraFilterPack_TV_Vcr : MonoBehaviour { }

public class CameraFilterPack_FX_Glitch1 : MonoBehaviour { }
