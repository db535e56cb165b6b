// Stand-in for Unity's standard-asset image effect NoiseAndGrain: a component with its grain
// intensity (the game reaches intensityMultiplier by name); nothing is drawn.
using UnityEngine;

public class NoiseAndGrain : MonoBehaviour
{
	public float intensityMultiplier = 0.25f;
}
