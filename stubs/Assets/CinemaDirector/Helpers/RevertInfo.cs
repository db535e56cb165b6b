// Stand-in for Cinema Director's RevertInfo: a cached state entry an IRevertable item hands back.
namespace CinemaDirector.Helpers
{
	public class RevertInfo { }
}
