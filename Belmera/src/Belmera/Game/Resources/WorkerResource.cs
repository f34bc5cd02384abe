using UnityEngine;

namespace Belmera.Game.Resources
{
    /// <summary>
    /// A kind of worker. The level counts it as the number of free workers of this kind.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Worker resource", fileName = "WorkerResource")]
    public class WorkerResource : Resource
    {
    }
}
