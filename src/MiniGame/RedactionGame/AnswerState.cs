/*
 * Lists three answer states; Pending is the only one with no result yet.
 */
namespace MiniGame.RedactionGame
{
	public enum AnswerState
	{
		Correct,
		Wrong,
		Pending
	}
}
