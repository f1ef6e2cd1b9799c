/*
 * Coordinates what happens when the game changes state. Each On* method checks controller.previous
 * or controller.state to decide whether to reset the track and colours. It then shows the right
 * screen, popup or ad and passes the change to the character, mission, generator, control and
 * counter objects. It also owns the colour palette, a seven-entry HSV table selected by colorIndex
 * that feeds GetBackgroundColor and GetColor, and the speed streaks drawn around the camera. The
 * fog colour is copied from the main camera each frame. UpdateMenu and UpdateGame forward
 * per-frame updates to the subsystems.
 */
using DG.Tweening;
using Dorletra.Application.Misc;
using System;
using UnityEngine;

namespace Dorletra.Application
{
    public class Environment : Entities.Entity
    {
        [Serializable]
        public struct Audio
        {
            public AudioSource menu;

            public AudioSource game;
        }

        /// <summary>
        /// selectBall and selectPlate hold the store's current selections; ball and plate hold the
        /// indices actually used, which differ from the selections only when a selection is 2001
        /// and a random index is drawn instead.
        /// </summary>
        public struct Index
        {
            public int selectBall;

            public int selectPlate;

            public int ball;

            public int plate;
        }

        /// <summary>
        /// One colour group as hue, saturation and value; UpdateColor overwrites both scheme fields
        /// on every call.
        /// </summary>
        [Serializable]
        public struct Scheme
        {
            public float hue;
            public float saturation;
            public float value;
        }

        [Header("Environment references")]
        public Node background;

        public Node foreground;

        public Node control;

        public Node parent;

        [Header("Environment audio references")]
        public Audio audio;

        [Header("Environment settings")]
        public Scheme schemeBackground;

        public Scheme schemeElements;

        /// <summary>
        /// The six palette arrays are indexed together by colorIndex; each must keep seven entries,
        /// because Reset wraps colorIndex modulo 7.
        /// </summary>
        private float[] colorBHs = new float[] { 0.0f, 0.06666667f, 0.31666666f, 0.12777779f, 0.71944445f, 0.0f, 0.51944447f }; //h

        private float[] colorBSs = new float[] { 0.0f, 0.02f, 0.3f, 0.46f, 0.3f, 0.3f, 0.3f }; //s

        private float[] colorBVs = new float[] { 0.49f, 0.75f, 0.69f, 0.58f, 0.69f, 0.69f, 0.69f }; //v

        private float[] colorFHs = new float[] { 0.625f, 0.29166666f, 0.31944445f, 0.06666667f, 0.675f, 0.9611111f, 0.5638889f }; //h

        private float[] colorFSs = new float[] { 0.14f, 0.41f, 0.21f, 0.57f, 0.28f, 0.46f, 0.28f }; //s

        private float[] colorFVs = new float[] { 0.37f, 0.65f, 0.35f, 0.55f, 0.51f, 0.47f, 0.51f }; //v

        /// <summary>
        /// Remembers whether snowParticle is playing, so PlaySnow and StopSnow act only when the
        /// state actually changes.
        /// </summary>
        bool hasSnowPlay = false;
        public ParticleSystem snowParticle;

        public Index index;

        /// <summary>
        /// Selects the palette entry; Reset advances it and keeps it in the range 0 to 6.
        /// </summary>
        public int colorIndex;

        public Environment()
            : base()
        {
        }

        /// <summary>
        /// Order: refresh indexes, place the world and camera at their menu positions, reset if
        /// needed, then show the menu and notify subsystems, and finally run OnReady, which repeats
        /// the index refresh and camera placement.
        /// </summary>
        public virtual void OnMenu()
        {
            UpdateIndexes();

            parent.SetPosition(0.0, 0.0, 0.0);
            controller.cameras.parent.SetPosition(0.0, 0.0, 0.0);
            // Stopping the camera's tweens first keeps a running tween from moving it away from
            // the position set on the next line.
            controller.cameras.main.StopTweens(false);
            controller.cameras.main.SetPosition(0.0, 9.0, -2.0);

            // Resets only when controller.previous is GAME, FINISH, NONE or PROMOTION. Any other value
            // keeps the current track and colours.
            switch (controller.previous)
            {
                case Controller.State.GAME:
                case Controller.State.FINISH:
                case Controller.State.NONE:
                case Controller.State.PROMOTION:
                    Reset();
                    break;
            }
            AdsManager.Instance.HideBanner();
            controller.screens.menu.Show();
            controller.character.OnMenu();
            controller.controllers.mission.OnMenu();
            controller.generator.OnMenu();
            controller.control.OnMenu();
            controller.counter.OnMenu();
            controller.cameras.main.SetField(70.0);

            // OnReady runs after the subsystems' OnMenu calls, so its field of view and positions
            // are the last ones applied.
            OnReady();
        }

        public virtual void OnReady()
        {
            UpdateIndexes();
            controller.cameras.main.SetField(70.0);
            parent.SetPosition(0.0, 0.0, 0.0);
            controller.cameras.main.SetPosition(0.0, 9.0, -2.0);
        }

        /// <summary>
        /// While paused, nothing happens here. Otherwise only a transition from MENU resets the
        /// track, indexes and camera; any other previous state keeps the current track and goes
        /// straight to showing the game screen.
        /// </summary>
        public virtual void OnGame()
        {
            if(!controller.IsPause())
            {
                switch (controller.previous)
                {
                    case Controller.State.MENU:
                        Reset();

                        UpdateIndexes();
                        controller.cameras.main.SetField(70.0);
                        parent.SetPosition(0.0, 0.0, 0.0);
                        controller.cameras.main.SetPosition(0.0, 9.0, -2.0);
                        break;
                }

                // The banner is requested from the game screen's completion callback rather than
                // immediately.
                controller.screens.game.Show(() => {
                    AdsManager.Instance.ShowBanner();
                });
                controller.controllers.mission.OnGame();
                controller.character.OnGame();
                controller.generator.OnGame();
                controller.counter.OnGame();
            }
            else
            {

            }
        }

        /// <summary>
        /// Mission, control and counter are notified first. The finish screen is then shown
        /// directly, after a new-ball popup, or after an interstitial, depending on how the round
        /// ended.
        /// </summary>
        public virtual void OnFinish()
        {
            controller.controllers.mission.OnFinish();
            controller.control.OnFinish();
            controller.counter.OnFinish();

            switch (controller.previous)
            {
                case Controller.State.LOSE:
                case Controller.State.GAME:
                case Controller.State.REVIVE:
                    // Limits the new-ball popup to once every 120 s of Time.time: if it showed at
                    // t = 300, the next eligible finish is after t = 420, and finishes before then
                    // show an interstitial instead.
                    if (controller.counter.values.newBallNotifyTime < Time.time)
                    {
                        controller.counter.values.newBallNotifyTime = Time.time + 120.0f;
                        controller.popups.unlock.newBall.Show(Item.Type.BALL, () =>
                        {
                            controller.screens.finish.Show();
                        });
                    }
                    else
                    {
                        // The finish screen and banner hiding wait for the interstitial callback,
                        // whatever bool it reports.
                        AdsManager.Instance.ShowInterstitial((bool state) =>
                        {
                            controller.screens.finish.Show();
                            AdsManager.Instance.HideBanner();
                        });
                    }
                    break;

                // After a win, the interstitial depends only on counter.values.needShowIntAd, not
                // on the 120 s new-ball timer.
                case Controller.State.GAMEWIN:
                    if (controller.counter.values.needShowIntAd)
                    {
                        AdsManager.Instance.ShowInterstitial((bool state) =>
                        {
                            controller.screens.finish.Show();
                            AdsManager.Instance.HideBanner();
                        });
                    }
                    else
                    {
                        controller.screens.finish.Show();
                        AdsManager.Instance.HideBanner();
                    }
                    break;

                // Any other previous state shows the finish screen with no ad and leaves the
                // banner as it is.
                default:
                    controller.screens.finish.Show();
                    break;
            }
        }

        public virtual void OnRevive()
        {
            controller.screens.revive.Show(() => {

            });
            controller.counter.OnRevive();
        }

        public virtual void OnStore()
        {
            controller.screens.store.Show(() => {

            });
        }

        public virtual void OnMore()
        {
            controller.screens.more.Show(() => {

            });
        }

        public virtual void OnWheel()
        {
            controller.screens.wheel.Show(() => {

            });
        }

        public virtual void OnPromotion()
        {
            // The promotion screen opens from the process popup's callback, regardless of the bool
            // that callback receives.
            controller.popups.process.Show(Popups.Process.Type.PROMOTION, (bool state) => {
                controller.screens.promotion.Show();
            }, string.Empty);
        }

        public virtual void OnPause()
        {
            controller.cameras.main.Pause();
            controller.character.Pause();
            controller.elements.Pause();
            controller.control.UpdateGame();

            // The pause popup appears only from GAME; pausing from any other state still pauses
            // the camera, character and elements.
            switch (controller.state)
            {
                case Controller.State.GAME:
                    controller.popups.pause.Show();
                    break;
            }
        }

        public virtual void OnResume()
        {
            controller.cameras.main.Resume();
            controller.character.Resume();
            controller.elements.Resume();
        }

        public virtual void OnLose()
        {
            controller.character.OnLose();
            controller.counter.OnLose();
            controller.control.OnLose();
            controller.screens.game.OnLose();

            // The outcome is decided after a 0.1 s delay and after the game screen has hidden, so
            // score, resetTime and mission state are read at that later moment.
            Sequence(
                Delay(0.1),
                Finish(() => {
                    controller.screens.game.Hide(() => {
                        // Revive needs all four conditions: resetTime below 3, a rewarded video
                        // ready, a current score of at least 200, and a current mission that is
                        // not COMPLETE. Example: score 250 with resetTime 3 skips revive and falls
                        // to the promotion check.
                        if (
                        controller.counter.resetTime < 3 
                        && AdsManager.Instance.IsReadyRewardedVideo() 
                        && controller.counter.values.score.current >= 200 
                        && controller.controllers.mission.GetCurrentMission().state != Misc.Mission.State.COMPLETE
                        ) { 
                            controller.ChangeState(Controller.State.REVIVE);
                        } else if (controller.screens.promotion.State())
                        {
                            controller.ChangeState(Controller.State.PROMOTION);
                        }
                        else
                        {
                            // Without revive or promotion, a NORMAL mission leads to FINISH while
                            // COMPLETE shows the mission currency popup; any other mission state
                            // changes nothing here.
                            switch (controller.controllers.mission.GetCurrentMission().state)
                            {
                                case Misc.Mission.State.NORMAL:
                                    controller.ChangeState(Controller.State.FINISH);
                                    break;

                                case Misc.Mission.State.COMPLETE:
                                    controller.popups.currency.mission.Show();
                                    break;
                            }
                        }
                    });
                })
                );
        }

        /// <summary>
        /// Uses the character's and control's OnLose handlers to end play, but routes the counter
        /// and game screen to their win handlers.
        /// </summary>
        public virtual void OnWin()
        {
            controller.character.OnLose();
            controller.counter.OnWin();
            controller.control.OnLose();
            controller.screens.game.OnWin();

            Sequence(
                Delay(0.1),
                Finish(() => {
                    controller.screens.game.Hide(() => {
                        bool isUnlocked = false;
                        // Levels up to 23 award ball 2001 + level. Level 2 unlocks 2003 directly
                        // through UnLock. Level 10 goes through ShowNewBallUnlock for 2011 and
                        // also restarts the 120 s new-ball timer that OnFinish checks.
                        if (controller.counter.values.level <= 23)
                        {
                            if (controller.counter.values.level <= 3)
                            {
                                isUnlocked = controller.controllers.store.UnLock(Item.Type.BALL, 2001 + controller.counter.values.level);
                            }
                            else
                            {
                                isUnlocked = controller.controllers.store.ShowNewBallUnlock(2001 + controller.counter.values.level);
                                controller.counter.values.newBallNotifyTime = Time.time + 120.0f;
                            }
                        }

                        // The plate for the level is applied whatever the unlock outcome.
                        controller.controllers.store.UsePlateByLv(controller.counter.values.level);

                        // When the unlock call returned true, no state change happens here; the
                        // mission check runs only when nothing was unlocked.
                        if (!isUnlocked)
                        {
                            switch (controller.controllers.mission.GetCurrentMission().state)
                            {
                                case Misc.Mission.State.NORMAL:
                                    controller.ChangeState(Controller.State.FINISH);
                                    break;

                                case Misc.Mission.State.COMPLETE:
                                    controller.popups.currency.mission.Show();
                                    break;
                            }
                        }
                    });
                })
                );
        }

        public virtual void OnBest()
        {
            controller.controllers.notifications.Show(ControllerNotifications.Type.SCORE);
        }

        public virtual void OnMissionComplete()
        {
            controller.controllers.notifications.Show(ControllerNotifications.Type.MISSION);
        }

        /// <summary>
        /// Advances the palette by one and wraps after 6. With isChr set, 3 becomes 4 and 5 becomes
        /// 6, so from 2 the next index is 4 and from 4 it is 6. It then resets the controller and
        /// applies colours without animation.
        /// </summary>
        public virtual void Reset()
        {
            colorIndex = (colorIndex + 1) % 7;
            if(controller.isChr)
            {
                if (colorIndex == 3)
                {
                    colorIndex = 4;
                }
                if (colorIndex == 5)
                {
                    colorIndex = 6;
                }
            }

            controller.Reset();
            UpdateColor(false);
        }

        /// <summary>
        /// Reads the background entry for colorIndex from the three B arrays and converts it from
        /// HSV to RGB with Color.HSVToRGB.
        /// </summary>
        public virtual Color GetBackgroundColor()
        {
            float h = colorBHs[colorIndex];
            float s = colorBSs[colorIndex];
            float v = colorBVs[colorIndex];

            return Color.HSVToRGB(h, s, v);
        }

        public virtual Color GetColor()
        {
            float h = colorFHs[colorIndex];
            float s = colorFSs[colorIndex];
            float v = colorFVs[colorIndex];

            return Color.HSVToRGB(h, s, v);
        }

        /// <summary>
        /// Keeps the palette's saturation and value for colorIndex but takes the hue from the
        /// caller.
        /// </summary>
        public virtual Color GetColor(float h)
        {
            float s = colorFSs[colorIndex];
            float v = colorFVs[colorIndex];

            return Color.HSVToRGB(h, s, v);
        }

        /// <summary>
        /// Ball and plate are resolved separately: a selection of 2001 is replaced by a random
        /// index from the store, and any other selection is used as it is.
        /// </summary>
        protected virtual void UpdateIndexes()
        {
            index.selectBall = controller.controllers.store.GetCurrentIndex(Item.Type.BALL);
            index.selectPlate = controller.controllers.store.GetCurrentIndex(Item.Type.PLATE);

            switch (index.selectBall)
            {
                case 2001:
                    index.ball = controller.controllers.store.GetRandomIndex(Item.Type.BALL, true);
                    break;

                default:
                    index.ball = index.selectBall;
                    break;
            }

            switch (index.selectPlate)
            {
                case 2001:
                    index.plate = controller.controllers.store.GetRandomIndex(Item.Type.PLATE, true);
                    break;

                default:
                    index.plate = index.selectPlate;
                    break;
            }
        }

        /// <summary>
        /// Both branches overwrite the two schemes, and the non-animated branch then replaces the
        /// random hues with fixed values. In both, the camera and control colours come from the
        /// palette through GetBackgroundColor and GetColor.
        /// </summary>
        public virtual void UpdateColor(bool animation = true)
        {
            schemeBackground.hue = Math.Random(0.0, 1.0);
            schemeElements.hue = Math.Random(0.0, 1.0);

            schemeBackground.saturation = 0.2f;
            schemeBackground.value = 0.7f;
            schemeElements.saturation = 0.5f;
            schemeElements.value = 0.7f;

            if (animation)
            {
                // The animated path tweens the camera to the background colour and the control
                // node to the palette colour with alpha 0, each over 5 s.
                controller.cameras.main.Sequence(
                Tweener_Color.Color(controller.cameras.main, 5.0f, GetBackgroundColor())
                );
                controller.control.Sequence(
                Tweener_Color.Color(controller.control, 5.0f, GetColor().r, GetColor().g, GetColor().b, 0.0f)
                );
            }
            else
            {
                // Tweens are stopped before the direct set, so a colour tween still running cannot
                // overwrite it.
                controller.cameras.main.StopTweens(false);
                controller.control.StopTweens(false);

                schemeBackground.hue = 0.0f;
                schemeBackground.saturation = 0.0f;
                schemeBackground.value = 0.4f;

                schemeElements.hue = 0.15f;
                schemeElements.saturation = 0.77f;
                schemeElements.value = 1.0f;

                controller.cameras.main.SetColor(GetBackgroundColor());
                controller.control.SetColor(GetColor().r, GetColor().g, GetColor().b, 0.0f);
            }
        }

        public virtual void UpdateParticles()
        {
            float velocityY = Math.Abs(controller.character.GetVelocityY());
            float velocityZ = Math.Abs(controller.character.GetVelocityZ());
            float velocity = Math.Max(velocityY, velocityZ);

            // Streaks start only above speed 50, one per started step of 50: v = 100 runs i = 0, 1
            // and gives two streaks, while v = 120 runs i = 0, 1, 2 and gives three.
            if (velocity > 50.0f)
            {
                for (int i = 0; i < velocity / 50.0f; i++)
                {
                    Node decoration = controller.elements.characterDecoration2.Create();

                    // x and y lie on a circle of radius 1. Each streak starts 50 units ahead of
                    // the camera and moves by 50 × (x, y, −1) over 1 s, ending level with the
                    // camera and 50 units off-centre.
                    float angle = Math.Random(0.0, 360.0); 
                    float distance = 50.0f;
                    float radius = 1.0f;
                    double x = Math.Cos(angle) * radius;
                    double y = Math.Sin(angle) * radius;
                    double z = -1.0;
                    decoration.SetParent(controller.cameras.main, false);

                    // While the character is boosting, streaks that pass Probably(20.0) take the
                    // fixed tint below; all others are white.
                    if (controller.character.GetBoost()
                         && Math.Probably(20.0))
                    {
                        decoration.SetColor(0.9411764705882353, 1.0, 0.0, 1.0);
                    }
                    else
                    {
                        decoration.SetColor(1.0, 1.0, 1.0, 1.0);
                    }

                    // Tweens are stopped and scale, fade, position and rotation are all set
                    // afresh, so nothing from the node's earlier state carries into the new
                    // streak.
                    decoration.StopTweens(false);
                    decoration.SetScale(2.0, Math.Random(20.0, 40.0), 2.0);
                    decoration.SetFade(0.0);
                    decoration.SetPosition(0.0, 0.0, 50.0);
                    // Adding 90° to the direction angle lines the streak's long y axis (scaled
                    // 20–40) up with its radial motion.
                    decoration.SetRotation(0.0, 0.0, Math.Rad2Deg(Math.Atan2(y, x)) + 90.0);

                    // The first sequence holds the fade for 0.2 s before it starts; the second
                    // destroys the streak when its 1 s move ends.
                    decoration.Sequence(
                        decoration.Delay(0.2),
                        decoration.Fade(0.4, 0.8)
                    );

                    decoration.Sequence(
                        decoration.MoveBy(1.0, distance * x, distance * y, distance * z),
                        decoration.Finish(() => {
                            decoration.Destroy(true);
                        })
                    );
                }
            }
        }

        public virtual void UpdateMenu()
        {
            controller.generator.UpdateMenu();
            controller.control.UpdateMenu();
            controller.counter.UpdateMenu();
        }

        public virtual void UpdateGame()
        {
            controller.character.UpdateGame();
            controller.generator.UpdateGame();
            controller.control.UpdateGame();
            controller.counter.UpdateGame();
            UpdateParticles();
        }

        protected override void Update()
        {
            base.Update();
            // Fog takes the camera's current colour every frame, so colour tweens on the camera
            // also tint the fog.
            RenderSettings.fogColor = controller.cameras.main.GetColor();
        }

        public void ChangeGameType(Counter.GameType type)
        {
            controller.counter.gameType = type;
        }

        public virtual void PlaySnow()
        {
            // Repeated calls start the particle system only once until StopSnow clears the flag;
            // both methods do nothing while snowParticle is unassigned.
            if(hasSnowPlay == false && snowParticle != null)
            {
                hasSnowPlay = true;
                snowParticle.Play();
            }
        }

        public virtual void StopSnow()
        {
            if (hasSnowPlay && snowParticle != null)
            {
                hasSnowPlay = false;
                snowParticle.Stop();
            }
        }
    }
}
