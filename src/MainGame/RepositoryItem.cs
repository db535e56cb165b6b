/*
 * Adds no members; it behaves exactly as SceneObject.
 */
using UnityEngine;
using Shared;
using Shared.Action;

namespace MainGame
{
    public class RepositoryItem : SceneObject
    {
    }
}
