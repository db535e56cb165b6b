/*
 * Lists the three states a player value can take, starting at zero.
 */
namespace MainGame
{
	public enum PlayerState
	{
		Idle,
		Walk,
		Run
	}
}
