/*
 * Drives whole runs through the helpers inherited from Play, and checks what the game does once a
 * run stops: revive, promotion, the finish popups, mission payout, a win, a new best and pause.
 * Tap switches the controller state directly and Until plays frames until a condition holds,
 * failing if it never does. SteerOff drags the ball off the plates and waits for the state to
 * leave GAME. Each test starts from a new scene with seed 7 and an empty progress file.
 * AdsManager.Instance counters carry over between tests, so they are compared as before-and-after
 * differences.
 */
using Dorletra.Application;
using Dorletra.Application.Misc;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AfterRunTests : Play
    {
        [Fact]
        public void ReviveContinuesTheRunWithTheScoreKept()
        {
            Tap(Controller.State.GAME);
            // 220 frames give the run a score before the ball leaves the track; the test then
            // expects REVIVE within 10 frames.
            scene.Frames(220);
            SteerOff();
            Until(() => controller.state == Controller.State.REVIVE, 10);
            int score = controller.counter.values.score.current;
            Assert.Equal("revive", scene.VisibleScreen().name);

            // Tapping GAME from the revive screen resumes the same run rather than starting a new
            // one.
            Tap(Controller.State.GAME);
            scene.Frames(10);

            Assert.Equal("game", scene.VisibleScreen().name);
            Assert.Equal(1, controller.counter.resetTime);
            // The 10 frames played after the revive must add at least 10 to the kept score, so the
            // score was not reset.
            Assert.True(controller.counter.values.score.current >= score + 10);
            // No created plate may lie at or beyond the generator's plate position.
            Assert.DoesNotContain(controller.elements.plate.GetElements(), plate => plate.states.create && plate.transform.position.z >= controller.generator.components.plate.position.z);
        }

        [Fact]
        public void PromotionFollowsTheBusyPopupAndMenuBringsAFreshTrack()
        {
            Tap(Controller.State.GAME);
            // No frames are played before steering off, so this run ends almost at once; a busy
            // "process" popup must come before the promotion screen.
            SteerOff();
            Until(() => controller.state == Controller.State.PROMOTION, 10);
            Assert.Equal("process", scene.OpenPopup().name);

            Until(() => scene.VisibleScreen()?.name == "promotion", 90);
            Assert.Null(scene.OpenPopup());

            int colour = controller.environment.colorIndex;
            Tap(Controller.State.MENU);
            scene.Frames(1);
            Assert.Equal("menu", scene.VisibleScreen().name);
            // Returning to the menu must pick a new colour index and rebuild the track from z = 0.
            Assert.NotEqual(colour, controller.environment.colorIndex);
            Assert.Equal(0f, controller.character.transform.position.z);
            Assert.Contains(controller.elements.plate.GetElements(), plate => plate.states.create && plate.transform.position.z == 0f);

            Tap(Controller.State.GAME);
            scene.Frames(30);
            // After 30 frames of the new run the ball must rest on the plates, at a height of 0.7
            // to three decimals.
            Assert.Equal(0.7f, controller.character.transform.position.y, 3);
        }

        [Fact]
        public void FinishShowsTheNewBallPopupAtMostOnceIn120Seconds()
        {
            // Switching off the promotion screen lets the run end on FINISH. Setting
            // newBallNotifyTime to 0 makes the new-ball popup due at once.
            controller.screens.promotion.active = false;
            controller.counter.values.newBallNotifyTime = 0f;
            Tap(Controller.State.GAME);
            SteerOff();
            Until(() => scene.OpenPopup() != null, 10);

            Assert.Equal(Controller.State.FINISH, controller.state);
            Assert.Equal("newBall", scene.OpenPopup().name);
            // Showing the popup pushes the next allowed time to 120 seconds past the current
            // Time.time.
            Assert.Equal(Time.time + 120f, controller.counter.values.newBallNotifyTime, 3);
            scene.Close();
            Assert.Equal("finish", scene.VisibleScreen().name);

            int interstitials = AdsManager.Instance.interstitials;
            Tap(Controller.State.MENU);
            Tap(Controller.State.GAME);
            SteerOff();
            // The second finish comes before that time, so no popup appears; the run still shows
            // exactly one more interstitial.
            Until(() => scene.VisibleScreen()?.name == "finish", 10);
            Assert.Null(scene.OpenPopup());
            Assert.Equal(interstitials + 1, AdsManager.Instance.interstitials);
        }

        [Fact]
        public void CompletedMissionNotifiesThenPaysAndMovesOn()
        {
            controller.screens.promotion.active = false;
            Tap(Controller.State.GAME);
            // Until's default of 3000 frames allows the first mission to complete during play.
            // Completion raises the "mission complete" toast at once, before the run ends.
            Until(() => controller.controllers.mission.GetCurrentMission().state == Mission.State.COMPLETE);
            Assert.Equal("mission complete", controller.controllers.notifications.GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(controller.controllers.notifications.states.create);

            SteerOff();
            Until(() => scene.OpenPopup() != null, 10);
            Assert.Equal("mission", scene.OpenPopup().name);
            int currency = controller.counter.values.currency;
            // Closing the mission popup pays 50 currency and moves on to a currency mission,
            // leaving the state at FINISH.
            scene.Close();

            Assert.Equal(currency + 50, controller.counter.values.currency);
            Assert.Equal(Mission.Type.CURRENCY, controller.controllers.mission.GetCurrentMission().type);
            Assert.Equal(Controller.State.FINISH, controller.state);
        }

        [Fact]
        public void WinUnlocksABallWithItsPopupThenFinishes()
        {
            Win();
            Until(() => scene.OpenPopup() != null, 10);
            // A win opens the new-ball popup for ball 2003. Closing it must lead to the finish
            // screen with one interstitial.
            Assert.Equal(2003, ((PopupNewBall)scene.OpenPopup()).id);
            int interstitials = AdsManager.Instance.interstitials;

            scene.Close();

            Assert.Equal("finish", scene.VisibleScreen().name);
            Assert.Equal(interstitials + 1, AdsManager.Instance.interstitials);
            Assert.True(controller.controllers.store.IsUnLocked(Item.Type.BALL, 2003));
            Assert.Equal(2002, controller.controllers.store.GetCurrentIndex(Item.Type.PLATE));
        }

        [Fact]
        public void BeatingTheBestShowsTheToastAndUploadsIt()
        {
            Tap(Controller.State.GAME);
            // The first 100-frame run sets a best score, and going to the menu must not raise a
            // toast. Scores are cleared so that index 0 holds the next upload.
            scene.Frames(100);
            Tap(Controller.State.MENU);
            Assert.False(controller.controllers.notifications.states.create);
            AdsManager.Instance.scores.Clear();

            Tap(Controller.State.GAME);
            // The best-score toast is expected to be showing by the frame the score reaches 101.
            Until(() => controller.counter.values.score.current == 101);
            Assert.Equal("best score", controller.controllers.notifications.GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(controller.controllers.notifications.states.create);

            SteerOff();
            Assert.Equal(controller.counter.values.score.best, AdsManager.Instance.scores[0]);
        }

        [Fact]
        public void PauseStopsTheRunAndResumeGoesOn()
        {
            Tap(Controller.State.GAME);
            scene.Frames(60);
            controller.Pause();
            Vector3 position = controller.character.transform.position;
            // While paused, 30 frames must leave the ball exactly where it was and keep the pause
            // popup open.
            scene.Frames(30);

            Assert.Equal("pause", scene.OpenPopup().name);
            Assert.Equal(position, controller.character.transform.position);

            scene.Resume();
            scene.Frames(10);
            Assert.False(controller.IsPause());
            Assert.Null(scene.OpenPopup());
            Assert.True(controller.character.transform.position.z > position.z);
        }
    }
}
