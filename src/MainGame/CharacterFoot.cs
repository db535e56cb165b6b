/*
 * Plays a footstep sound each time this trigger touches a collider with a physic material while
 * the scene's player is not idle.
 */
using Shared;
using UnityEngine;

namespace MainGame
{
public class CharacterFoot : SceneObject
{
	private static int _stepCount;
	
	private Player _player;

	public override void Start()
	{
		base.Start();
		
		_player = Scene.Current().GetComponentInChildren<Player>();
	}
	
	public void OnTriggerEnter(Collider other)
	{
		PhysicMaterial physicMaterial = other.material;

		if (physicMaterial != null)
		{
			if (_player != null && _player.getState() != PlayerState.Idle)
			{
				_stepCount++;
				
				string materialName = physicMaterial.name.Replace(" (Instance)", string.Empty);
				if (materialName == "Default")
				{
					// Only a material named Default plays a sound. The step counter is static, so
					// all feet share it: counts 1, 2, 3, 4 pick concrete variants 2, 3, 4, 1.
					string sfxKey = AppText.Sfx_Footstep_Concrete.format(_stepCount % 4 + 1);
					SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, sfxKey);
				}
			}
		}
	}
}

} // MainGame
