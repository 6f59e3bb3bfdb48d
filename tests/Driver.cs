using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Highscores;
using Xunit;

// The game and the stand-in keep process-wide state (pads, gamers, media player, storage folder).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalletro.Tests
{
    /// <summary>
    /// Starts Game1 on a storage folder of its own and drives it frame by frame through the
    /// stand-in: pad one's keys in, the strings drawn out.
    /// </summary>
    static class Driver
    {
        public static string NewStorage()
        {
            return Path.Combine(Path.GetTempPath(), "jalletro-tests", Guid.NewGuid().ToString());
        }

        public static Game1 Start(string storage = null)
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE", storage ?? NewStorage());
            Gamer.SignedInGamers.Clear();
            Guide.SimulateTrialMode = true;
            GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true });
            GamePad.SetState(PlayerIndex.Two, new GamePadState());
            return new Game1();
        }

        /// <summary>
        /// Starts the game and waits until the main menu takes input: pad one signed in and the
        /// menu slid in.
        /// </summary>
        public static Game1 StartAtMenu(string storage = null)
        {
            Game1 game = Start(storage);
            Until(game, () => Gamer.SignedInGamers.Count > 0);
            Frames(game, 10);
            return game;
        }

        public static Game1 StartPlaying(string storage = null)
        {
            Game1 game = StartAtMenu(storage);
            Press(game, "a");
            UntilShown(game, "Get Ready");
            Until(game, () => World(game).GameLogic.State == GameLogic.GameState.LevelPlay);
            Frames(game, 1);
            return game;
        }

        /// <summary>
        /// Every enemy that can be destroyed takes a shot, as if it had been hit.
        /// </summary>
        public static void ShootAllEnemies(World world)
        {
            foreach (Entity enemy in Enumerable.Range(0, world.GetEntityCount()).Select(world.GetEntity).Where(e => e.IsDestructableEnemy()).ToList())
            {
                enemy.OnCollision(world.GetUserShip(), enemy.Position, Entity.CollisionType.UserShot);
            }
        }

        public static HighscoreComponent HighscoreComponentOf(Game1 game)
        {
            return HighscoreComponent.Find<IGameComponent>(game.Components, component => component is HighscoreComponent) as HighscoreComponent;
        }

        public static World World(Game1 game)
        {
            return (World)Field(Field(game, "mJalletro"), "mWorld");
        }

        public static object Field(object obj, string name)
        {
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                {
                    return field.GetValue(obj);
                }
            }
            throw new MissingFieldException(name);
        }

        public static bool Frames(Game1 game, int count)
        {
            bool running = true;
            for (int i = 0; i < count && running; i++)
            {
                running = game.Tick();
            }
            return running;
        }

        public static void Until(Game1 game, Func<bool> done, int maxFrames = 6000)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                game.Tick();
            }
            Assert.True(done(), "not reached; the screen shows: " + Screen(game));
        }

        public static void UntilShown(Game1 game, string text, int maxFrames = 6000)
        {
            Until(game, () => Shows(game, text), maxFrames);
        }

        /// <summary>
        /// The visible strings of the last frame, in draw order.
        /// </summary>
        public static string[] Strings(Game1 game)
        {
            return game.GraphicsDevice.DrawnStrings.Where(s => s.Color.A > 0 && s.Text != "").Select(s => s.Text).ToArray();
        }

        public static string Screen(Game1 game)
        {
            return string.Join(" | ", Strings(game));
        }

        public static bool Shows(Game1 game, string text)
        {
            return Strings(game).Contains(text);
        }

        /// <summary>
        /// Holds a control of a pad for the given frames, then releases it for two.
        /// </summary>
        public static void Press(Game1 game, string control, PlayerIndex pad = PlayerIndex.One, int frames = 6)
        {
            GamePadState released = GamePad.GetState(pad);
            GamePadState state = released;
            foreach (string part in control.Split('+'))
            {
                switch (part)
                {
                    case "up": state.DPad.Up = ButtonState.Pressed; break;
                    case "down": state.DPad.Down = ButtonState.Pressed; break;
                    case "left": state.DPad.Left = ButtonState.Pressed; break;
                    case "right": state.DPad.Right = ButtonState.Pressed; break;
                    case "a": state.Buttons.A = ButtonState.Pressed; break;
                    case "b": state.Buttons.B = ButtonState.Pressed; break;
                    case "x": state.Buttons.X = ButtonState.Pressed; break;
                    case "start": state.Buttons.Start = ButtonState.Pressed; break;
                    default: throw new ArgumentException(part);
                }
            }
            GamePad.SetState(pad, state);
            Frames(game, frames);
            GamePad.SetState(pad, released);
            Frames(game, 2);
        }
    }
}
