/*
 * Checks single game rules through the game's own classes: border geometry and edge spawns, the
 * GameMath collision helpers, extra lives from points, menu input repeat, wave sizes by level, the
 * trial end at level four, and enemy scoring. Most tests start a game through the Driver helpers
 * and then call World and GameLogic members directly. SpawnWave reaches the private SpawnEnemies
 * through reflection. RecordingMenu subclasses Menu to record the input events its base passes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Highscores;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Jalletro.Tests.Driver;

namespace Jalletro.Tests
{
    /// <summary>
    /// The rules the jobs rest on, through the game's own classes.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void BorderCoordsInsetsAndEnemyEdges()
        {
            using Game1 game = Start();
            game.Tick();
            World world = World(game);
            Vector2 p1, p2;
            // The right border is the vertical line x=822 from y=30 to y=450.
            world.GetBorderCoords(World.Border.Right, out p1, out p2);
            Assert.Equal(new Vector2(822, 30), p1);
            Assert.Equal(new Vector2(822, 450), p2);
            // Each coordinate is moved by the margin of 10 toward the inside: (35, 470) becomes
            // (45, 460), while (400, 200) stays where it is.
            Assert.Equal(new Vector2(45, 460), world.MoveInsideBorder(new Vector2(35, 470), 10));
            Assert.Equal(new Vector2(400, 200), world.MoveInsideBorder(new Vector2(400, 200), 10));

            // Enemies enter from every border, the bottom one too.
            List<Vector2> entries = Enumerable.Range(0, 400).Select(i => world.GetRandomEdgeBoundPosDet()).ToList();
            // Over 400 draws, some lie on each of x=30, x=822, y=30 and y=450, the same bounds as
            // the right border's ends.
            Assert.Contains(entries, p => p.X == 30);
            Assert.Contains(entries, p => p.X == 822);
            Assert.Contains(entries, p => p.Y == 30);
            Assert.Contains(entries, p => p.Y == 450);
        }

        [Fact]
        public void CollisionsNeedOverlapButLineLineCountsEndPoints()
        {
            Vector2 hit;
            // The diagonals of the 10 by 10 square cross at (5, 5). For LineIntersect, segments
            // that only meet at the end point (10, 0) do not count, and neither do parallel ones.
            Assert.True(GameMath.LineIntersect(new Vector2(0, 0), new Vector2(10, 10), new Vector2(0, 10), new Vector2(10, 0), out hit));
            Assert.Equal(new Vector2(5, 5), hit);
            Assert.False(GameMath.LineIntersect(new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 0), new Vector2(10, 10), out hit));
            Assert.False(GameMath.LineIntersect(new Vector2(0, 0), new Vector2(10, 0), new Vector2(0, 5), new Vector2(10, 5), out hit));
            // Line-line counts the end points, line-intersect does not.
            Assert.True(GameMath.LineLineCollision(new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 0), new Vector2(10, 10), out hit));
            // A gap of one unit, from x=10 to x=11, is no collision.
            Assert.False(GameMath.LineLineCollision(new Vector2(0, 0), new Vector2(10, 0), new Vector2(11, 0), new Vector2(11, 10), out hit));

            BoundingBox a = new BoundingBox { Min = new Vector2(0, 0), Max = new Vector2(10, 10) };
            BoundingBox b = new BoundingBox { Min = new Vector2(5, 5), Max = new Vector2(15, 15) };
            BoundingBox touching = new BoundingBox { Min = new Vector2(10, 0), Max = new Vector2(20, 10) };
            Assert.True(GameMath.IsBBCollision(a, b));
            // Boxes that only share the edge x=10 do not collide. b offset 20 to the right spans
            // 25 to 35 and misses a as well.
            Assert.False(GameMath.IsBBCollision(a, touching));
            b.Offset(new Vector2(20, 0));
            Assert.False(GameMath.IsBBCollision(a, b));

            // Centres 9 apart with radii 5 and 5 overlap; at 10, exactly the sum, they do not. The
            // segment along y=0 passes 3 from (10, 3), inside radius 5, but ends 10 short of (30,
            // 0).
            Assert.True(GameMath.CircleCircleCollision(new Vector2(0, 0), 5, new Vector2(9, 0), 5));
            Assert.False(GameMath.CircleCircleCollision(new Vector2(0, 0), 5, new Vector2(10, 0), 5));
            Assert.True(GameMath.LineCircleCollision(new Vector2(0, 0), new Vector2(20, 0), new Vector2(10, 3), 5));
            Assert.False(GameMath.LineCircleCollision(new Vector2(0, 0), new Vector2(20, 0), new Vector2(30, 0), 5));
        }

        [Fact]
        public void EveryExtraManPointsGiveALifeAndTwoShieldsUpToFive()
        {
            using Game1 game = StartPlaying();
            World world = World(game);
            // After 70000 points lives read 4 and shields 5. 69999 more, a total of 139999, leave
            // lives at 4. 140001 more bring the total to exactly 280000 and lives to 5, with
            // shields held at 5.
            world.StatsAddPoints(70000);
            Assert.Equal(4, Field(world.GameLogic, "mLives"));
            Assert.Equal(5, Field(world.GameLogic, "mShields"));
            world.StatsAddPoints(69999);
            Assert.Equal(4, Field(world.GameLogic, "mLives"));
            world.StatsAddPoints(140001);
            Assert.Equal(5, Field(world.GameLogic, "mLives"));
            Assert.Equal(5, Field(world.GameLogic, "mShields"));
            Assert.Equal(280000, world.Score);
        }

        /// <summary>
        /// Records each button and direction that the Menu base passes on, as text. Its other
        /// overrides do nothing, and Hold calls UpdateControl once per frame with a step of 1/60 s.
        /// </summary>
        class RecordingMenu : Menu
        {
            public List<string> Events = new List<string>();

            public RecordingMenu() : base(null)
            {
            }

            protected override void OnButton(PlayerIndex playerIndex, Button button)
            {
                Events.Add(playerIndex + " " + button);
            }

            protected override void OnDir(Dir dir)
            {
                Events.Add(dir.ToString());
            }

            public override bool IsDestructableEnemy() { return false; }
            public override void Update(float elapsedTime) { }
            public override void Draw(GfxMan gfxMan) { }
            public override string GetEntityType() { return "RecordingMenu"; }
            public override BoundingBox GetBoundingBox() { return new BoundingBox(); }

            public void Hold(JoyPadState pad, int frames)
            {
                for (int i = 0; i < frames; i++)
                {
                    UpdateControl(pad, 1 / 60.0f);
                }
            }
        }

        [Fact]
        public void MenuButtonsFireOncePerPressAndHeldDirectionsRepeat()
        {
            RecordingMenu menu = new RecordingMenu();
            JoyPadState pressed = new JoyPadState { ButtonA = ButtonState.Pressed };
            // A held for 30 frames fires once, and pressed again after a released frame it fires
            // again. The default JoyPadState reports PlayerIndex.One, the enum's zero value, so
            // only the last press records Two.
            menu.Hold(pressed, 30);
            menu.Hold(new JoyPadState(), 1);
            menu.Hold(pressed, 1);
            menu.Hold(new JoyPadState { mPlayerIndex = PlayerIndex.Two, ButtonA = ButtonState.Pressed }, 1);
            Assert.Equal(new[] { "One ButtonA", "One ButtonA", "Two ButtonA" }, menu.Events);

            // Held down: at once, then every 0.2 s, and every frame once held past 0.8 s.
            menu.Events.Clear();
            JoyPadState down = new JoyPadState { LeftStickPos = new Vector2(0, 1) };
            // 48 frames are 0.8 s, with events at 0, 0.2, 0.4 and 0.6 s, making four. 12 more
            // frames take the hold to 1.0 s, past 0.8, so each of the next 10 frames fires.
            menu.Hold(down, 48);
            Assert.Equal(4, menu.Events.Count);
            menu.Hold(down, 12);
            menu.Events.Clear();
            menu.Hold(down, 10);
            Assert.Equal(10, menu.Events.Count);

            // While the controls are locked, neither a release nor a fresh press adds an event.
            menu.LockControls();
            menu.Hold(new JoyPadState(), 1);
            menu.Hold(down, 1);
            Assert.Equal(10, menu.Events.Count);

            // Turning from the held direction to another and back, with no centre between, fires
            // each turn at once.
            menu.UnlockControls();
            menu.Events.Clear();
            menu.Hold(new JoyPadState { LeftStickPos = new Vector2(0, -1) }, 1);
            menu.Hold(down, 1);
            Assert.Equal(new[] { "Up", "Down" }, menu.Events);
        }

        static void SpawnWave(GameLogic logic)
        {
            // SpawnEnemies is private and takes a float, passed as 11.0f; each call adds the next
            // wave of the current level.
            typeof(GameLogic).GetMethod("SpawnEnemies", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, new object[] { 11.0f });
        }

        [Fact]
        public void WavesGrowWithTheLevelAndEndWithIt()
        {
            using Game1 game = StartPlaying();
            World world = World(game);
            GameLogic logic = world.GameLogic;
            // At level 1 the second wave takes normals from 4 to 8, with one BigBoxEnemy and no
            // circles. At level 3 one wave adds 12 normals and 6 circles, and the next adds
            // another 12 with one LineEnemy.
            Assert.Equal(4, world.GetEntityCount(NormalEnemy._GetEntityType()));
            SpawnWave(logic);
            Assert.Equal(8, world.GetEntityCount(NormalEnemy._GetEntityType()));
            Assert.Equal(0, world.GetEntityCount(CircleEnemy._GetEntityType()));
            Assert.Equal(1, world.GetEntityCount("BigBoxEnemy"));
            // Level 1 has two waves.
            SpawnWave(logic);
            Assert.Equal(8, world.GetEntityCount(NormalEnemy._GetEntityType()));

            logic.Level = 3;
            SpawnWave(logic);
            Assert.Equal(20, world.GetEntityCount(NormalEnemy._GetEntityType()));
            Assert.Equal(6, world.GetEntityCount(CircleEnemy._GetEntityType()));
            Assert.Equal(0, world.GetEntityCount(LineEnemy._GetEntityType()));
            SpawnWave(logic);
            Assert.Equal(32, world.GetEntityCount(NormalEnemy._GetEntityType()));
            Assert.Equal(1, world.GetEntityCount(LineEnemy._GetEntityType()));
        }

        [Fact]
        public void TrialEndsTheGameWhenLevelFourIsCleared()
        {
            foreach (bool trial in new[] { true, false })
            {
                using Game1 game = StartPlaying();
                // Trial mode is set per run after the game starts. At level 4, seven more waves
                // with every enemy shot reach the end screen. In trial it shows GameOver and
                // TrialMode with no Bonus line; in the full game it shows a Bonus line instead.
                Guide.SimulateTrialMode = trial;
                World world = World(game);
                world.GameLogic.Level = 4;
                for (int wave = 1; wave < 8; wave++)
                {
                    SpawnWave(world.GameLogic);
                }
                ShootAllEnemies(world);
                Until(game, () => Strings(game).Any(line => line.StartsWith("Final Score")));
                Assert.Equal(trial, Shows(game, "GameOver"));
                Assert.Equal(trial, Shows(game, "TrialMode"));
                Assert.Equal(!trial, Strings(game).Any(line => line.StartsWith("Bonus")));
            }
        }

        [Fact]
        public void ShotEnemiesScoreTheirPointsAndShieldedOnesLess()
        {
            using Game1 game = StartPlaying();
            World world = World(game);
            // The score is zeroed, so the checks below read only the points from these two
            // enemies.
            world.Score = 0;
            BlackHoleEnemy blackHole = new BlackHoleEnemy(world);
            // A black hole dodges up to three shots behind a one-second shield.
            for (int shot = 0; shot < 4 && world.Score == 0; shot++)
            {
                blackHole.OnCollision(world.GetUserShip(), blackHole.Position, Entity.CollisionType.UserShot);
                // Update(1.1f) runs past the one-second shield before the next shot, and the loop
                // stops once a shot scores, which here is 2000.
                blackHole.Update(1.1f);
            }
            Assert.Equal(2000, world.Score);
            CircleEnemy circle = new CircleEnemy(world);
            // A shield hit and then a shot on a circle enemy add 20 together, and EnemyHit then
            // reads 1.
            circle.OnCollision(world.GetUserShip(), circle.Position, Entity.CollisionType.Shield);
            circle.OnCollision(world.GetUserShip(), circle.Position, Entity.CollisionType.UserShot);
            Assert.Equal(2020, world.Score);
            Assert.Equal(1, world.EnemyHit);
        }
    }
}
