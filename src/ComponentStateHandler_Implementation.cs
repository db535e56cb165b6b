/*
 * Handlers that copy part of a component's runtime state into their own fields in saveGameState,
 * freeze the component in resetGameState and write the copy back in restoreGameState. They cover
 * animator speed, navigation agent destination and velocity, particle systems playing under a
 * transform, and rigidbody motion. The calls are meant to run as save, then reset, then restore:
 * reset and restore use only what the last save recorded, so restore before any save writes field
 * defaults for the animator, agent and rigidbody handlers, and the particle handler pauses nothing
 * without a prior save.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatorStateHandler : ComponentStateHandler<Animator>
{
	private float _speed;


	public AnimatorStateHandler(Animator animator) : base(animator) 
	{
	}
	

	public override void saveGameState()
	{
		_speed = _component.speed;
	}

	public override void resetGameState()
	{
		// Speed 0 holds the animator on its current pose until restoreGameState puts the saved
		// speed back.
		_component.speed = 0;
	}

	public override void restoreGameState()
	{
		_component.speed = _speed;
	}
}


public class NavMeshAgentStateHandler : ComponentStateHandler<NavMeshAgent>
{
	private Vector3 _destination;
	
	private Vector3 _velocity;


	public NavMeshAgentStateHandler(NavMeshAgent component) : base(component)
	{
	}

	public override void resetGameState()
	{
		// Aiming the agent at its own position stops it from following its path, and the next line
		// removes any remaining motion.
		_component.destination = _component.gameObject.transform.position;
		_component.velocity = Vector3.zero;
	}

	public override void saveGameState()
	{
		_destination = _component.destination;
		_velocity = _component.velocity;
	}
	
	public override void restoreGameState()
	{
		_component.destination = _destination;
		_component.velocity = _velocity;
	}
}


public class ParticleStateHandler : ComponentStateHandler<Transform>
{
	private List<ParticleSystem> _particleSystems;


	public ParticleStateHandler(Transform transform) : base(transform)
	{
		_particleSystems = new List<ParticleSystem>();
	}
	
	public override void saveGameState()
	{
		_particleSystems.Clear();
		foreach (var particleSystem in _component.GetComponentsInChildren<ParticleSystem>())
		{
			// Only systems playing at save time are kept, so restoreGameState never starts a
			// system that was already stopped.
			if (particleSystem.isPlaying)
				_particleSystems.Add(particleSystem);
		}
	}

	public override void resetGameState()
	{
		for (int i = 0; i < _particleSystems.Count; ++i)
		{
			// Pause(false) leaves out children on purpose: GetComponentsInChildren already put
			// every nested system into the list on its own.
			_particleSystems[i].Pause(false);
		}
	}

	public override void restoreGameState()
	{
		for (int i = 0; i < _particleSystems.Count; ++i)
		{
			var particleSystem = _particleSystems[i];
			// A system destroyed between save and restore compares equal to null under Unity's
			// object equality and is skipped.
			if (particleSystem != null)
				particleSystem.Play(false);
		}
		// Emptying the list makes a second restore without a new save do nothing.
		_particleSystems.Clear();
	}
}


public class RigidbodyStateHandler : ComponentStateHandler<Rigidbody>
{
	private Vector3 _angularVelocity;

	private Vector3 _velocity;

	private bool _isKinematic;


	public RigidbodyStateHandler(Rigidbody component) : base(component)
	{
	}

	public override void resetGameState()
	{
		_component.angularVelocity = Vector3.zero;
		_component.velocity = Vector3.zero;
		// Kinematic mode keeps physics from moving the body while it is held; restoreGameState
		// decides whether to lift it.
		_component.isKinematic = true;
	}

	public override void saveGameState()
	{
		_angularVelocity = _component.angularVelocity;
		_velocity = _component.velocity;
		_isKinematic = _component.isKinematic;
	}
	
	public override void restoreGameState()
	{
		// Velocities are written back only to a non-kinematic body; a body saved as kinematic
		// keeps the zero velocities set by resetGameState.
		if (_isKinematic)
		{
			_component.isKinematic = true;
		}
		else
		{
			_component.isKinematic = false;
			_component.angularVelocity = _angularVelocity;
			_component.velocity = _velocity;
		}
	}
}
