/*
 * Checks single game rules by writing counter, environment, store and character values directly
 * and calling the method under test, instead of waiting for them in play. Most tests loop over a
 * table that pairs inputs with expected results, so each row is one case, and some rows build on
 * state left by the row before. The build-index test swaps Dorletra.Math.random for a Fixed
 * instance so its chance rolls are pinned.
 */
using Dorletra.Application;
using Dorletra.Application.Misc;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests : Play
    {
        [Fact]
        public void FlightBonusMultiplierGrowsEvery50Frames()
        {
            Tap(Controller.State.GAME);
            // Bonus is time times a multiplier that is 1 below 100 and grows by one every 50: 99
            // gives 99, 100×2 is 200, 149×2 is 298, 150×3 is 450, 200×4 is 800, 250×5 is 1250,
            // 300×6 is 1800. Score is read before each call so earlier rows don't count.
            foreach ((int time, int bonus) in new[] { (99, 99), (100, 200), (149, 298), (150, 450), (200, 800), (250, 1250), (300, 1800) })
            {
                int score = controller.counter.values.score.current;
                controller.counter.values.time = time;
                controller.counter.OnTimeFinish();
                Assert.Equal(score + bonus, controller.counter.values.score.current);
            }
        }

        [Fact]
        public void NextBuildIndexFollowsTheChanceBands()
        {
            // A stored index of 0 must give 1, and this runs before the Fixed random is installed,
            // so the expected result cannot depend on a roll.
            PlayerPrefs.SetInt("values.build.index", 0);
            Assert.Equal(1, controller.counter.NextBuildIndex());

            Fixed random = new Fixed();
            Dorletra.Math.random = random;
            // Rows sit on band edges: 19 gives 1, 20 gives 2, 59 gives 3, 60 and 79 give 7, 80 and
            // 86 give 4, 87 and 93 give 5, 94 gives 6. isChr is cleared each time, so only build 7
            // must set it, and every result must be stored.
            foreach ((int chance, int build) in new[] { (19, 1), (20, 2), (59, 3), (60, 7), (79, 7), (80, 4), (86, 4), (87, 5), (93, 5), (94, 6) })
            {
                random.value = chance;
                controller.isChr = false;
                Assert.Equal(build, controller.counter.NextBuildIndex());
                Assert.Equal(build == 7, controller.isChr);
                Assert.Equal(build, PlayerPrefs.GetInt("values.build.index"));
            }

            // With isFirst set, 7 is returned but the stored index stays 6 from the last row.
            controller.counter.isFirst = true;
            Assert.Equal(7, controller.counter.NextBuildIndex());
            Assert.Equal(6, PlayerPrefs.GetInt("values.build.index"));
        }

        [Fact]
        public void LevelDistanceGrowsWithTheLevelAndEndlessHasNone()
        {
            // Reset reads the level from PlayerPrefs. Levels 0 and 1 give 800 and level 5 gives
            // 1600. Endless mode gives 90000000, a finish no run reaches.
            foreach ((int level, float distance) in new[] { (0, 800f), (1, 800f), (5, 1600f) })
            {
                PlayerPrefs.SetInt("values.level", level);
                controller.counter.Reset();
                Assert.Equal(distance, controller.counter.values.levelDistance);
            }
            controller.environment.ChangeGameType(Counter.GameType.ENDLESS);
            controller.counter.Reset();
            Assert.Equal(90000000f, controller.counter.values.levelDistance);
        }

        [Fact]
        public void ReviveNeedsScoreFewRevivesAndAnOpenMission()
        {
            controller.screens.promotion.active = false;
            // Revive is offered only if every condition holds: 199 score fails where 200 passes, 3
            // earlier revives (resetTime) fail where 2 pass, and a COMPLETE mission fails.
            // scene.Close ends each row's run.
            foreach ((int score, int revives, Mission.State mission, bool revive) in new[] {
                (200, 2, Mission.State.NORMAL, true), (199, 0, Mission.State.NORMAL, false),
                (500, 3, Mission.State.NORMAL, false), (500, 0, Mission.State.COMPLETE, false) })
            {
                Tap(Controller.State.GAME);
                controller.counter.values.score.current = score;
                controller.counter.resetTime = revives;
                controller.controllers.mission.GetCurrentMission().state = mission;
                Tap(Controller.State.LOSE);
                scene.Frames(10);
                Assert.Equal(revive, controller.state == Controller.State.REVIVE);
                scene.Close();
            }
        }

        [Fact]
        public void ColourSchemeAdvancesAndSkipsTwoOnTheChristmasTrack()
        {
            // Off the Christmas track the index steps by one (2 to 3). On it the index steps by
            // two (2 to 4, 4 to 6). Both wrap 6 to 0.
            foreach ((bool christmas, int from, int to) in new[] { (false, 2, 3), (false, 6, 0), (true, 2, 4), (true, 4, 6), (true, 6, 0) })
            {
                controller.isChr = christmas;
                controller.environment.colorIndex = from;
                controller.environment.Reset();
                Assert.Equal(to, controller.environment.colorIndex);
            }
        }

        [Fact]
        public void FallLineIs60BelowThePlatesNearTheBall()
        {
            Tap(Controller.State.GAME);
            scene.Frames(30);
            // Simulation is off so the ball stays where SetPosition puts it until UpdateGame
            // checks it.
            controller.character.SetSimulate(false);
            Vector3 position = controller.character.GetPosition();

            controller.character.SetPosition(position.x, -59.0, position.z);
            controller.character.UpdateGame();
            Assert.Equal(Controller.State.GAME, controller.state);

            // -500 far ahead is not a loss while -61 near the ball is, so the line follows the
            // plates near the ball rather than a fixed height.
            controller.character.SetPosition(position.x, -500.0, position.z + 5000.0);
            controller.character.UpdateGame();
            Assert.Equal(Controller.State.GAME, controller.state);

            controller.character.SetPosition(position.x, -61.0, position.z);
            controller.character.UpdateGame();
            Assert.Equal(Controller.State.LOSE, controller.state);
        }

        [Fact]
        public void LandingNearAPlateEdgeHopsTheBall()
        {
            Tap(Controller.State.GAME);
            scene.Frames(30);
            // x 2.8 must not hop, while x 2.95 must, meaning upward velocity above 9 within 20
            // frames of landing from height 3.
            foreach ((double x, bool hop) in new[] { (2.8, false), (2.95, true) })
            {
                Vector3 position = controller.character.GetPosition();
                controller.character.SetPosition(x, 3.0, position.z);
                float highest = -1f;
                for (int i = 0; i < 20; i++)
                {
                    scene.Frames(1);
                    highest = System.Math.Max(highest, controller.character.GetVelocityY());
                }
                Assert.Equal(hop, highest > 9f);
            }
        }

        [Fact]
        public void StoreUnlocksOnceAndRefusesLockedItems()
        {
            ControllerStore store = controller.controllers.store;
            // Ball 2001 starts selected and already unlocked, so unlocking it fails. Selecting
            // locked 2003 or unknown 9999 also fails.
            Assert.Equal(2001, store.GetCurrentIndex(Item.Type.BALL));
            Assert.False(store.UnLock(Item.Type.BALL, 2001));
            Assert.False(store.Select(Item.Type.BALL, 2003));
            Assert.False(store.Select(Item.Type.BALL, 9999));

            // A first unlock opens PopupNewBall for that id, and closing it leaves the controller
            // in FINISH. A second unlock of the same ball fails.
            Assert.True(store.UnLock(Item.Type.BALL, 2003));
            Assert.Equal(2003, ((PopupNewBall)scene.OpenPopup()).id);
            scene.Close();
            Assert.Equal(Controller.State.FINISH, controller.state);
            Assert.False(store.UnLock(Item.Type.BALL, 2003));

            // The ball counts as unlocked only after its popup is closed. After that a second call
            // returns false and the ball can be selected.
            Assert.True(store.ShowNewBallUnlock(2010));
            Assert.False(store.IsUnLocked(Item.Type.BALL, 2010));
            scene.Close();
            Assert.True(store.IsUnLocked(Item.Type.BALL, 2010));
            Assert.False(store.ShowNewBallUnlock(2010));
            Assert.True(store.Select(Item.Type.BALL, 2010));
        }
    }
}
