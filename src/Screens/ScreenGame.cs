/*
 * Shows the score, best score and level from the controller's counter, and turns three marker
 * nodes on and off for the timed flight, a loss and a win as the game calls the On methods. Show
 * clears all three markers before the base Show makes this the visible screen.
 */
using System;
using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// The in-game screen: score, best and level, the flight marker and the outcome of the run.
    /// </summary>
    public class ScreenGame : Screen
    {
        [Header("Game screen references")]
        public Text score;

        public Text best;

        public Text level;

        public Node time;

        public Node lose;

        public Node win;

        public ScreenGame()
            : base()
        {
        }

        public override void Show(Action callback = null)
        {
            // Markers left over from the last run are removed here, so a new run does not open
            // with its timer, loss or win still showing.
            time.Destroy(true);
            lose.Destroy(true);
            win.Destroy(true);
            UpdateData();
            base.Show(callback);
        }

        public virtual void UpdateData()
        {
            score.SetData(controller.counter.values.score.current);
            best.SetData(controller.counter.values.score.best);
            level.SetData(controller.counter.values.level);
        }

        public virtual void OnTimeStart()
        {
            time.Create(true);
        }

        public virtual void OnTimeFinish()
        {
            time.Destroy(true);
        }

        public virtual void OnLose()
        {
            lose.Create(true);
        }

        public virtual void OnWin()
        {
            win.Create(true);
        }
    }
}
