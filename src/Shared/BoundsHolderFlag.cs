/*
 * Bit flags that callers may combine with bitwise OR.
 */
namespace Shared
{
    public enum BoundsHolderFlag
    {
        None = 0,
        Collider = 1 << 0,
        Renderer = 1 << 1,
        /// <summary>
        /// ~0 sets every bit, so All includes Collider and Renderer.
        /// </summary>
        All = ~0
    }
}
