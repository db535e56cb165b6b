/*
 * Internal contracts for items that bake their data, or that cache state as RevertInfo entries
 * with separate runtime and editor revert modes.
 */
namespace CinemaDirector.Helpers
{
	interface IBakeable
	{
		void Bake();
	}

	interface IRevertable
	{
		RevertInfo[] CacheState();
		
		RevertMode RuntimeRevertMode
		{ get; set; }
		
		RevertMode EditorRevertMode
		{ get; set; }
	}
}
