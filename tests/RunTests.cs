/*
 * Checks the start-up menu scene and a plain run, using frame stepping and a horizontal drag from
 * the Play fixture.
 */
using Dorletra;
using Dorletra.Application;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RunTests : Play
    {
        [Fact]
        public void StartShowsTheMenuWithTrackAheadOfTheCamera()
        {
            scene.Frames(60);

            Assert.Equal(Controller.State.MENU, controller.state);
            Assert.Equal("menu", scene.VisibleScreen().name);
            Assert.True(scene.Count(controller.elements.plate) > 5);
            // The camera must sit at z -2, compared to three decimal places.
            Assert.Equal(-2f, controller.cameras.main.transform.position.z, 3);
        }

        [Fact]
        public void ARunRollsForwardScoresEachFrameAndSteers()
        {
            Tap(Controller.State.GAME);
            scene.Frames(120);
            Vector3 before = controller.character.transform.position;
            int score = controller.counter.values.score.current;

            scene.Frames(10);
            // A drag of 40 is expected to shift the ball exactly 2 to the side. The ten frames
            // plus the drag must add at least 12 points to the score.
            scene.Drag(40f);

            Assert.Equal("game", scene.VisibleScreen().name);
            Assert.True(controller.character.transform.position.z > before.z + 3f);
            Assert.Equal(2f, controller.character.transform.position.x - before.x, 3);
            Assert.True(controller.counter.values.score.current >= score + 12);
        }
    }
}
