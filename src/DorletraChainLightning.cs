using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// A bolt from this node to a target, shown for a moment.
    /// </summary>
    public class DorletraChainLightning : Node
    {
        [Header("Lightning settings")]
        public double duration;

        [HideInInspector]
        public Transform target;

        public DorletraChainLightning()
            : base()
        {
        }

        public virtual void StartLight(Transform target)
        {
            this.target = target;
            Create(true);
            StopTweens(false);
            Sequence(
                Delay(duration),
                Finish(delegate () { Destroy(); })
            );
        }
    }
}
