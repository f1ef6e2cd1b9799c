/*
 * Holds the references to every part of the game and passes state changes and frame updates to the
 * environment. ChangeState stores the old state in previous before calling the matching
 * environment hook. Update forwards only MENU and GAME, and nothing while paused. Pause and Resume
 * flip a flag and notify the environment only on a real change. Start enters MENU.
 */
using System;
using Dorletra.Application.Entities;
using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// The root of the game: holds the references and drives the state changes and the frame
    /// updates of the environment.
    /// </summary>
    public class Controller : MonoBehaviour
    {
        /// <summary>
        /// NONE is the enum's default value, so state is NONE until Start runs. Neither ChangeState
        /// nor Update has a case for it.
        /// </summary>
        public enum State { NONE, MENU, GAME, LOSE, REVIVE, FINISH, GAMEWIN, PROMOTION, STORE, MORE, WHEEL }

        [Serializable]
        public struct Cameras
        {
            public Node parent;

            public MainCamera main;
        }

        [Serializable]
        public struct Screens
        {
            public Screen menu;

            public ScreenGame game;

            public Screen finish;

            public Screen revive;

            public Screen store;

            public Screen more;

            public ScreenWheel wheel;

            public ScreenPromotion promotion;
        }

        [Serializable]
        public struct Unlock
        {
            public PopupNewBall newBall;
        }

        [Serializable]
        public struct Currency
        {
            public PopupMission mission;
        }

        [Serializable]
        public struct Popups
        {
            public Unlock unlock;

            public Application.Popups.Process process;

            public PopupPause pause;

            public Currency currency;
        }

        [Serializable]
        public struct Controllers
        {
            public ControllerMission mission;

            public ControllerStore store;

            public ControllerNotifications notifications;
        }

        [Header("Controller references")]
        public Environment environment;

        public Counter counter;

        public Character character;

        public Generator generator;

        public Control control;

        public Elements elements;

        public Cameras cameras;

        public Screens screens;

        public Popups popups;

        public Controllers controllers;

        [Header("Controller settings")]
        public bool isSlopeMode;

        public Color chrColor;

        [HideInInspector]
        public State state;

        /// <summary>
        /// The state before the last change.
        /// </summary>
        [HideInInspector]
        public State previous;

        [HideInInspector]
        public bool isChr;

        /// <summary>
        /// Set only by Pause and cleared only by Resume. Update reads it directly, and other
        /// classes read it through IsPause, as Control.UpdateGame does.
        /// </summary>
        protected bool pause;

        protected virtual void Start()
        {
            ChangeState(State.MENU);
        }

        public virtual void ChangeState(State state)
        {
            // previous is taken before state is overwritten. ControllerMission.OnGame checks it
            // for REVIVE. Changing to the current state makes previous equal that state.
            previous = this.state;
            this.state = state;

            switch (state)
            {
                case State.MENU: environment.OnMenu(); break;
                case State.GAME: environment.OnGame(); break;
                case State.FINISH: environment.OnFinish(); break;
                case State.REVIVE: environment.OnRevive(); break;
                case State.LOSE: environment.OnLose(); break;
                case State.GAMEWIN: environment.OnWin(); break;
                case State.PROMOTION: environment.OnPromotion(); break;
                case State.STORE: environment.OnStore(); break;
                case State.MORE: environment.OnMore(); break;
                case State.WHEEL: environment.OnWheel(); break;
            }
        }

        public virtual void Pause()
        {
            // Repeated calls notify the environment only once. Calling Resume without an earlier
            // Pause does nothing.
            if (!pause)
            {
                pause = true;
                environment.OnPause();
            }
        }

        public virtual void Resume()
        {
            if (pause)
            {
                pause = false;
                environment.OnResume();
            }
        }

        public virtual bool IsPause()
        {
            return pause;
        }

        protected virtual void Update()
        {
            // While paused, no environment update runs in any state. States other than MENU and
            // GAME get no per-frame update here.
            if (!pause)
            {
                switch (state)
                {
                    case State.MENU: environment.UpdateMenu(); break;
                    case State.GAME: environment.UpdateGame(); break;
                }
            }
        }

        /// <summary>
        /// Clears the track, picks the next build (build 7 is the Christmas track, with snow) and
        /// puts the ball at the start.
        /// </summary>
        public virtual void Reset()
        {
            // isChr is cleared before NextBuildIndex, so the snow choice below follows whatever
            // value that call leaves. OnReady runs last, after the track is cleared and the build
            // is chosen.
            generator.Reset();
            isChr = false;
            counter.NextBuildIndex();
            if (isChr)
            {
                environment.PlaySnow();
            }
            else
            {
                environment.StopSnow();
            }
            character.OnReady();
        }
    }
}
