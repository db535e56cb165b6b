/*
 * A Scene subtype that adds nothing to the base Scene.
 */
namespace Shared
{
    public class DefaultScene : Scene
    {
    }
}
