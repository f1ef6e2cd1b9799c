/*
 * Drives whole runs through the shared Play fixture and checks what the player would see: flight
 * bonus, boost zoom, coin pitch, speed streaks, cleanup behind the ball, falling and finishing.
 * Each test starts a run with Tap(Controller.State.GAME), then advances with scene.Frames or Until
 * before reading counters, screens, cameras and components from controller. Checks depend on the
 * track and timings the fixture sets up, such as the first flight, the boost and the coins all
 * arriving within one run.
 */
using System.Linq;
using Dorletra;
using Dorletra.Application;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayTests : Play
    {
        [Fact]
        public void TrampolineFlightShowsTheMarkerAndBanksTheBonusOnLanding()
        {
            Tap(Controller.State.GAME);
            Until(() => controller.counter.values.time > 0);
            Assert.True(controller.screens.game.time.gameObject.activeSelf);
            Assert.True(controller.character.GetVelocityY() > 0f);

            // The predicate copies score and time on each check where the flight time is still
            // above zero, so when Until returns they hold the last values seen before the time
            // counter fell back to zero.
            int score = 0;
            int time = 0;
            Until(() =>
            {
                if (controller.counter.values.time == 0)
                {
                    return true;
                }
                score = controller.counter.values.score.current;
                time = controller.counter.values.time;
                return false;
            });

            // The time text is read as the banked bonus. It must be at least the last in-flight
            // time, and the score must equal the last in-flight score plus that bonus plus one
            // extra point.
            int bonus = int.Parse(controller.counter.texts.time.GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(bonus >= time);
            Assert.Equal(score + bonus + 1, controller.counter.values.score.current);
            Assert.False(controller.screens.game.time.gameObject.activeSelf);
        }

        [Fact]
        public void BoostAddsSpeedAndZoomsAndLandingHurriesTheZoom()
        {
            Tap(Controller.State.GAME);
            // Waits for the boost tween to exist on the main camera, then lets 15 frames pass so
            // speed and field of view have had time to rise before they are checked.
            Until(() => controller.cameras.main.GetTween("animation.boost") != null);
            scene.Frames(15);

            Assert.True(controller.character.GetVelocityZ() >= 40f);
            Assert.True(controller.cameras.main.GetComponent<Camera>().fieldOfView > 70f);

            Until(() => controller.counter.values.time > 0);
            Until(() => controller.counter.values.time == 0);
            // After landing the same tween is expected to run at timeScale 10, ten times its
            // normal rate.
            Assert.Equal(10f, controller.cameras.main.GetTween("animation.boost").timeScale);
        }

        [Fact]
        public void CoinsRaiseTheCurrencyWithARisingPitch()
        {
            Tap(Controller.State.GAME);
            Until(() => controller.counter.values.currency == 2);

            Assert.Equal("2", controller.counter.texts.currency.GetComponent<UnityEngine.UI.Text>().text);
            // Only one coin needs a pitch above 1 for Assert.Contains to pass.
            Assert.Contains(controller.elements.coin.GetElements(), coin => coin.GetComponent<AudioSource>().pitch > 1f);
        }

        [Fact]
        public void FastBallShowsStreaksFromTheCamera()
        {
            Tap(Controller.State.GAME);
            scene.Frames(30);
            // No streaks exist in the first 30 frames. When the first one appears the ball's
            // forward velocity must already be above 50.
            Assert.Equal(0, scene.Count(controller.elements.characterDecoration2));

            Until(() => scene.Count(controller.elements.characterDecoration2) > 0);
            Assert.True(controller.character.GetVelocityZ() > 50f);
            Assert.All(controller.elements.characterDecoration2.GetElements(), streak => Assert.Equal(controller.cameras.main.transform, streak.transform.parent));
        }

        [Fact]
        public void ElementsFarBehindTheBallAreRemoved()
        {
            Tap(Controller.State.GAME);
            scene.Frames(600);

            float z = controller.character.transform.position.z;
            Assert.True(z > 150f);
            // Only plates whose states.create flag is set are checked. Each must lie within 102
            // units behind the ball, which 600 frames have carried past z 150.
            Assert.All(controller.elements.plate.GetElements().Where(plate => plate.states.create), plate => Assert.True(plate.transform.position.z >= z - 102f));
        }

        [Fact]
        public void SteeringOffThePlatesLosesBelowTheFallLine()
        {
            Tap(Controller.State.GAME);
            scene.Frames(30);
            SteerOff();

            Assert.Equal(Controller.State.LOSE, controller.state);
            // Below -59 matches the fall line that RuleTests places 60 below the nearby plates.
            Assert.True(controller.character.transform.position.y < -59f);
        }

        [Fact]
        public void FinishPlateWinsAndSavesTheNextLevel()
        {
            Win();

            // Finishing at z 800 or more matches the 800 level distance RuleTests expects for
            // level 1. The next level is also written to PlayerPrefs under "values.level".
            Assert.True(controller.character.transform.position.z >= 800f);
            Assert.Equal(2, controller.counter.values.level);
            Assert.Equal(2, PlayerPrefs.GetInt("values.level"));
        }
    }
}
