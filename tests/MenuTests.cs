/*
 * Checks what carries from the menus into play: store choices, ball skins and their particle
 * effects, the wheel screen, progress saved across a restart, endless mode and the seasonal build.
 * Texture reads the name of a node's main texture, and the expected names have the path form that
 * the stub Resources.Load gives its objects. Tests that pin Dorletra.Math.random to Fixed make
 * every random pick return one value, clamped into that pick's range.
 */
using System.Linq;
using Dorletra;
using Dorletra.Application;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests : Play
    {
        [Fact]
        public void StoreSelectionIsUsedByTheNextRun()
        {
            // Winning the first level unlocks ball 2003; the popup must be closed before the store
            // will take input.
            Win();
            Until(() => scene.OpenPopup() != null, 10);
            scene.Close();

            Tap(Controller.State.STORE);
            Assert.Equal("store", scene.VisibleScreen().name);
            // Ball 2005 is still locked, so selecting it fails. 2003 was unlocked by the win.
            Assert.False(controller.controllers.store.Select(Item.Type.BALL, 2005));
            Assert.True(controller.controllers.store.Select(Item.Type.BALL, 2003));

            Tap(Controller.State.MENU);
            Tap(Controller.State.GAME);
            scene.Frames(2);
            Assert.Equal("Balls/2003", Texture(controller.character));
            // The first created plate's texture depends on controller.isChr, since the Christmas
            // build swaps in plate 2027.
            Assert.Equal(controller.isChr ? "Plates/2027" : "Plates/2002", Texture(controller.elements.plate.GetElements().First(plate => plate.states.create)));
        }

        [Fact]
        public void LightSkinBurnsOnALongFlightAndFiresTheLightningOnLanding()
        {
            // Unlocking 2003 opens a popup, which is closed before the store is entered.
            Assert.True(controller.controllers.store.UnLock(Item.Type.BALL, 2003));
            scene.Close();
            Tap(Controller.State.STORE);
            controller.controllers.store.Select(Item.Type.BALL, 2003);
            Tap(Controller.State.MENU);
            Tap(Controller.State.GAME);

            // This skin starts its light particles only on a long flight; by then the counted time
            // is above 70 and the first trail is hidden.
            Until(() => controller.character.linghtParticles.isPlaying, 4000);
            Assert.True(controller.counter.values.time > 70);
            Assert.False(controller.character.trail1.gameObject.activeSelf);

            // Landing drops the counted time to 0. That stops the particles, creates the lightning
            // aimed at the ball and shows the trail again.
            Until(() => controller.counter.values.time == 0);
            Assert.False(controller.character.linghtParticles.isPlaying);
            Assert.True(controller.character.uvLight1.states.create);
            Assert.Equal(controller.character.transform, controller.character.uvLight1.target);
            Assert.True(controller.character.trail1.gameObject.activeSelf);
        }

        [Fact]
        public void EachEffectSkinTurnsOnItsParticles()
        {
            Tap(Controller.State.GAME);
            // Each pair maps a ball id to the only particle child expected to be active after
            // OnGame applies that skin. Ball 2001 expects none.
            foreach ((int ball, string particles) in new[] { (2003, "Light"), (2005, "Fire"), (2006, "Teleport"), (2004, "Water"), (1005, "SnowBall"), (2001, "") })
            {
                controller.environment.index.ball = ball;
                controller.character.OnGame();

                string active = string.Join(",", controller.character.content.transform.Cast<Transform>()
                    .Where(child => child.GetComponent<ParticleSystem>() != null && child.gameObject.activeSelf && child.name != "TeleportFollow" && child.name != "TeleportHit")
                    .Select(child => child.name));
                Assert.Equal(particles, active);
            }
        }

        [Fact]
        public void WheelBurstsParticlesWithSpritesAndMoreOpens()
        {
            Tap(Controller.State.WHEEL);
            Assert.Equal("wheel", scene.VisibleScreen().name);
            // Opening the wheel spawns 12 particles, each with a sprite from Wheel/. The test
            // expects all of them gone within 70 frames.
            Assert.Equal(12, scene.Count(controller.elements.wheelParticle));
            Assert.All(controller.elements.wheelParticle.GetElements(), particle => Assert.StartsWith("Wheel/", particle.GetComponent<SpriteRenderer>().sprite.name));
            scene.Frames(70);
            Assert.Equal(0, scene.Count(controller.elements.wheelParticle));

            Tap(Controller.State.MORE);
            Assert.Equal("more", scene.VisibleScreen().name);
            Tap(Controller.State.MENU);
            Assert.Equal("menu", scene.VisibleScreen().name);
        }

        [Fact]
        public void ProgressOutlivesARestart()
        {
            Win();
            Until(() => scene.OpenPopup() != null, 10);
            scene.Close();
            Counter.Values values = controller.counter.values;

            // Start builds a new scene on the same progress file, so everything checked here must
            // be read back from that file.
            Start();
            Assert.Equal(values.score.best, controller.counter.values.score.best);
            Assert.Equal(values.currency, controller.counter.values.currency);
            Assert.Equal(2, controller.counter.values.level);
            Assert.True(controller.controllers.store.IsUnLocked(Item.Type.BALL, 2003));
            Assert.Equal(2002, controller.controllers.store.GetCurrentIndex(Item.Type.PLATE));
        }

        [Fact]
        public void EndlessModeHasNoFinishPlate()
        {
            controller.environment.ChangeGameType(Counter.GameType.ENDLESS);
            Tap(Controller.State.GAME);
            Until(() => controller.character.transform.position.z > 1000f, 4000);

            Assert.Equal(Controller.State.GAME, controller.state);
            // Endless mode sets a level distance so large that no finish plate appears even past z
            // = 1000. Going back to normal restores a level distance of 800.
            Assert.Equal(90000000f, controller.counter.values.levelDistance);
            Assert.Equal(0, scene.Count(controller.elements.finishPlate));

            controller.environment.ChangeGameType(Counter.GameType.NORMAL);
            Tap(Controller.State.MENU);
            Assert.Equal(800f, controller.counter.values.levelDistance);
        }

        [Fact]
        public void ChristmasBuildPlaysSnowAndDecksTheTrack()
        {
            // With every random pick fixed at 65, the run gets build index 7, the Christmas build.
            // A fixed value of 10 gives build index 1.
            Dorletra.Math.random = new Fixed { value = 65 };
            Tap(Controller.State.GAME);
            scene.Frames(1);

            Assert.Equal(7, controller.counter.values.buildIndex);
            Assert.True(controller.environment.snowParticle.isPlaying);
            Node plate = controller.elements.plate.GetElements().First(element => element.states.create);
            Assert.Equal("Plates/2027", Texture(plate));
            Assert.Equal(controller.chrColor, plate.GetComponent<Renderer>().material.color);
            Assert.True(scene.Count(controller.elements.chrGift) > 0);
            Assert.True(scene.Count(controller.elements.decoration7) > 0);

            Dorletra.Math.random = new Fixed { value = 10 };
            Tap(Controller.State.MENU);
            Assert.Equal(1, controller.counter.values.buildIndex);
            Assert.False(controller.environment.snowParticle.isPlaying);
            Assert.Equal(0, scene.Count(controller.elements.chrGift));
            scene.Frames(1);
            // Once the Christmas build is gone, the camera colour must return to the fog colour
            // after one frame.
            Assert.Equal(RenderSettings.fogColor, controller.cameras.main.GetColor());
        }
    }
}
