/*
 * Abstract base that binds one Unity component to the save, reset and restore game-state calls,
 * passing the component's non-null check to Shared.Debug.LogError.
 */
using UnityEngine;

public abstract class ComponentStateHandler<T> : IGameStateHandler where T : Component
{
	protected T _component;


	public ComponentStateHandler(T component)
	{
		Shared.Debug.LogError(component != null, "Component is null.");
		_component = component;
	}

	public abstract void resetGameState();

	public abstract void saveGameState();

	public abstract void restoreGameState();
}
