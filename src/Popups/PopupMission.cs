using Dorletra.Application.Misc;

namespace Dorletra.Application
{
    /// <summary>
    /// The reward of the completed mission. Closing it pays the reward, moves to the next mission
    /// and goes on to FINISH.
    /// </summary>
    public class PopupMission : Popup
    {
        public PopupMission()
            : base()
        {
        }

        public virtual void Show()
        {
            Mission mission = controller.controllers.mission.GetCurrentMission();
            Open(delegate ()
            {
                controller.counter.OnCurrency(mission.reward);
                controller.controllers.mission.Next();
                controller.ChangeState(Controller.State.FINISH);
            });
        }
    }
}
