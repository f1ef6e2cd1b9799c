/*
 * Tracks progress on the current mission, chosen by an index stored in Storage and taken modulo
 * the list size. Count adds progress only during GAME, only for the matching type and only while
 * the mission is NORMAL. When progress reaches the target, Count marks the mission COMPLETE and
 * notifies the environment once. Next clears the current mission, then advances and saves the
 * index.
 */
using System.Collections.Generic;
using Dorletra.Application.Misc;
using Dorletra.Application.Utils;

namespace Dorletra.Application
{
    /// <summary>
    /// The missions, one at a time. The current one is kept in Storage; its progress counts during
    /// GAME and starts over with each new run.
    /// </summary>
    public class ControllerMission : Entities.Entity
    {
        protected List<Mission> missions = new List<Mission>
        {
            new Mission(Mission.Type.SCORE, 1000, 50),
            new Mission(Mission.Type.CURRENCY, 10, 30),
            new Mission(Mission.Type.JUMP, 5, 30),
            new Mission(Mission.Type.BOOST, 2, 40),
        };

        public ControllerMission()
            : base()
        {
        }

        public virtual Mission GetCurrentMission()
        {
            // The stored index keeps growing and the modulo wraps it around the list. For example,
            // index 5 with four missions selects missions[1], which is CURRENCY.
            return missions[Storage.GetInt("values.mission.index", 0) % missions.Count];
        }

        public virtual void Next()
        {
            Mission mission = GetCurrentMission();
            mission.progress = 0;
            mission.state = Mission.State.NORMAL;
            // The current mission is reset before the index moves, so it starts from zero when the
            // list wraps back to it.
            Storage.SetInt("values.mission.index", Storage.GetInt("values.mission.index", 0) + 1);
            Storage.Save();
        }

        public virtual void OnMenu()
        {
        }

        /// <summary>
        /// A revive keeps the progress of the run. A completed mission stays complete until its
        /// reward is paid.
        /// </summary>
        public virtual void OnGame()
        {
            Mission mission = GetCurrentMission();
            // Only entering GAME directly from REVIVE keeps the run's progress, because the check
            // reads previous.
            if (controller.previous != Controller.State.REVIVE && mission.state == Mission.State.NORMAL)
            {
                mission.progress = 0;
            }
        }

        public virtual void OnFinish()
        {
        }

        public virtual void OnScore(int value)
        {
            Count(Mission.Type.SCORE, value);
        }

        public virtual void OnCurrency(int value = 1)
        {
            Count(Mission.Type.CURRENCY, value);
        }

        public virtual void OnJump()
        {
            Count(Mission.Type.JUMP, 1);
        }

        public virtual void OnBoost()
        {
            Count(Mission.Type.BOOST, 1);
        }

        protected virtual void Count(Mission.Type type, int value)
        {
            Mission mission = GetCurrentMission();
            if (controller.state == Controller.State.GAME && mission.type == type && mission.state == Mission.State.NORMAL)
            {
                mission.progress += value;
                // For example, JUMP has a target of 5, so the fifth jump completes it. Later jumps
                // add nothing because the mission is no longer NORMAL.
                if (mission.progress >= mission.target)
                {
                    mission.state = Mission.State.COMPLETE;
                    controller.environment.OnMissionComplete();
                }
            }
        }
    }
}
