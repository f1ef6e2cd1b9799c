using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// A short toast over the game: a new best score or a completed mission.
    /// </summary>
    public class ControllerNotifications : Entities.Entity
    {
        public enum Type { SCORE, MISSION }

        [Header("Notifications settings")]
        public double duration;

        public ControllerNotifications()
            : base()
        {
        }

        public virtual void Show(Type type)
        {
            GetComponent<UnityEngine.UI.Text>().text = type == Type.SCORE ? "best score" : "mission complete";
            Create(true);
            StopTweens(false);
            Sequence(
                Delay(duration),
                Finish(delegate () { Destroy(); })
            );
        }
    }
}
