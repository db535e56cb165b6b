/*
 * Three breakpoint kinds with explicit values; None is the zero default.
 */
namespace Shared
{
    public enum ActionBreakpointType
    {
        None = 0,
        OnBegin = 1,
        OnEnd = 2
    }
}
