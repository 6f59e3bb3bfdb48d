/*
 * Drives whole games through the shared Driver helpers: pressing pad buttons, running frames and
 * waiting until text is on screen. It then checks the screen strings, the media player, the
 * signed-in gamers and private fields read through Field. Each test owns its Game1 in a using
 * block. Tests that need saved data pass a fresh storage folder, so a second game can load what
 * the first one wrote. SteerTo and Choose are local input helpers: SteerTo sets the D-pad for one
 * tick, and Choose walks a menu down by rows and confirms with A.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Highscores;
using Xunit;
using static Jalletro.Tests.Driver;

namespace Jalletro.Tests
{
    public class JobTests
    {
        [Fact]
        public void StartShowsTheTitleScreen()
        {
            using Game1 game = Start();
            Frames(game, 60);
            // In trial mode the title menu has a sixth row, Unlock Fullgame; the exit test shows
            // the menu without it once trial mode is off.
            Assert.Equal(new[] { "Start", "Highscores", "Tutorial", "Options", "Exit", "Unlock Fullgame" }, Strings(game));
            World world = World(game);
            // mTitleObj is expected to hold exactly three entries in mGeomList, and normal enemies
            // are already in the world on the title.
            Assert.Equal(3, ((System.Collections.IList)Field(Field(world.GameLogic, "mTitleObj"), "mGeomList")).Count);
            Assert.True(world.GetEntityCount(NormalEnemy._GetEntityType()) > 0);
            Assert.Equal("morsels", MediaPlayer.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal(100, world.MusicLevel);
            Assert.Equal(100, world.SoundLevel);
            // Nobody is signed in at first; 70 frames later exactly one gamer is, on pad One.
            Assert.Empty(Gamer.SignedInGamers);
            Frames(game, 70);
            Assert.Equal(PlayerIndex.One, Assert.Single(Gamer.SignedInGamers).PlayerIndex);
        }

        [Fact]
        public void PadWithNobodySignedInIsAskedToSignIn()
        {
            using Game1 game = StartAtMenu();
            // A default GamePadState reads as disconnected (the pause test uses that to raise the
            // reconnect prompt), so pad Two is marked connected before it navigates.
            GamePad.SetState(PlayerIndex.Two, new GamePadState { IsConnected = true });
            Choose(game, 5, PlayerIndex.Two);
            UntilShown(game, "Controller two is not signed in");
            Assert.Equal(new[] { "Controller two is not signed in", "Would you like to sign in?", "Ok", "Cancel" }, Strings(game));
            Frames(game, 60);

            // B is Cancel: the title menu comes back and the gamer count stays at one.
            Press(game, "b", PlayerIndex.Two);
            UntilShown(game, "Highscores");
            Assert.Single(Gamer.SignedInGamers);

            Frames(game, 60);
            // A on the title with pad Two brings the sign-in prompt back; Ok then signs pad Two in
            // and the game goes straight on to Get Ready.
            Press(game, "a", PlayerIndex.Two);
            UntilShown(game, "Would you like to sign in?");
            Frames(game, 60);
            Press(game, "a", PlayerIndex.Two);
            UntilShown(game, "Get Ready");
            Assert.Contains(Gamer.SignedInGamers, gamer => gamer.PlayerIndex == PlayerIndex.Two);
        }

        [Fact]
        public void PlayMovesTheShipShootsAndScores()
        {
            using Game1 game = StartPlaying();
            World world = World(game);
            UserShip ship = world.GetUserShip();
            Assert.Equal(4, world.GetEntityCount(NormalEnemy._GetEntityType()));
            Assert.True(Shows(game, "Score 0"));

            // Firing while speeding right, then braking, leaves the shots flying on ahead.
            float startX = ship.Position.X;
            Press(game, "right+a", frames: 18);
            Assert.True(ship.Position.X > startX);
            Press(game, "left", frames: 18);
            Frames(game, 30);
            // The rightmost shot is compared, and after 18 frames of braking and 30 more it must
            // lead the ship by over 60 units.
            Shot shot = Enumerable.Range(0, world.GetEntityCount()).Select(world.GetEntity).OfType<Shot>()
                .OrderByDescending(s => s.ShotPos.X).First();
            Assert.True(shot.ShotPos.X > ship.Position.X + 60);
            Entity enemy = Enumerable.Range(0, world.GetEntityCount()).Select(world.GetEntity).OfType<NormalEnemy>().First();
            // The enemy is placed 5 units past that shot, so two frames are enough for the hit;
            // one normal enemy is worth 100 points and counts as one hit.
            enemy.Position = shot.ShotPos + new Vector2(5, 0);
            Frames(game, 2);
            Assert.True(Shows(game, "Score 100"), Screen(game));
            Assert.Equal(1, world.EnemyHit);

            // X spends a shield once the spawn shield is gone.
            Until(game, () => (float)Field(ship, "mShieldTimer") <= 0);
            Press(game, "x");
            Assert.Equal(2, Field(world.GameLogic, "mShields"));

            // Speeding right, the ship bounces off the right border.
            Press(game, "right", frames: 60);
            // The X after 60 frames of pushing right is the reference; 120 frames later the ship
            // has come back left of it and lies inside the right border.
            float rightMost = ship.Position.X;
            Frames(game, 120);
            Assert.True(ship.Position.X < rightMost);
            Assert.True(ship.Position.X < world.GetBorderInfo(World.Border.Right));
        }

        [Fact]
        public void ClearedLevelShowsItsStatsAndGoesOn()
        {
            using Game1 game = StartPlaying();
            World world = World(game);
            Press(game, "a");
            // mWave reaching 2 marks the second wave, and shooting all of it leads to the level's
            // stats screen.
            ShootAllEnemies(world);
            Until(game, () => (int)Field(world.GameLogic, "mWave") == 2);
            ShootAllEnemies(world);
            Until(game, () => Strings(game).Any(line => line.StartsWith("Final Score")));
            string[] stats = Strings(game);
            // Each stats line is a label, four spaces, then a value. Skip(1) drops the heading, so
            // stats[2] is the Enemy Hit line, and 8 is the hits over both waves.
            Assert.Equal(new[] { "Shots Fired", "Enemy Hit", "Accuracy", "Bonus", "Final Score" },
                stats.Skip(1).Select(line => line.Substring(0, line.IndexOf("    "))));
            Assert.Equal("Enemy Hit    8", stats[2]);

            // The first A does not show Level  2 (two spaces) at once; after 120 more frames a
            // second A does.
            Press(game, "a");
            Assert.False(Shows(game, "Level  2"));
            Frames(game, 120);
            Press(game, "a");
            UntilShown(game, "Level  2");
        }

        [Fact]
        public void LastLifeLostEndsTheGameIntoTheHighscores()
        {
            // A fresh storage folder, so that highscores.sav can be read back from it below.
            string storage = NewStorage();
            using Game1 game = StartPlaying(storage);
            World world = World(game);
            UserShip ship = world.GetUserShip();
            // Four lives are lost in turn. Each round waits until the ship is back and enemies are
            // present, drops its shields and moves the first normal enemy onto it.
            for (int life = 0; life < 4; life++)
            {
                Until(game, () => !ship.IsExploding() && world.GetEntityCount(NormalEnemy._GetEntityType()) > 0);
                ship.DisableShields();
                world.FindEntity(NormalEnemy._GetEntityType()).Position = ship.Position;
                Until(game, () => ship.IsExploding());
            }
            UntilShown(game, "GameOver");
            Assert.Contains(Strings(game), line => line.StartsWith("Final Score"));
            // After the fourth loss the game ends and the score is saved in
            // GraphSpacer2KAAR/highscores.sav under the storage folder, with a name expected to
            // equal Environment.UserName.
            string saved = File.ReadAllText(Path.Combine(storage, "GraphSpacer2KAAR", "highscores.sav"));
            Assert.Contains(Environment.UserName, saved);

            Frames(game, 120);
            // A on GameOver opens the highscore list with this score ranked first, the name
            // followed by two spaces; A again returns to the title.
            Press(game, "a");
            UntilShown(game, "(A) Continue");
            Assert.Contains(Strings(game), line => line.StartsWith("1. " + Environment.UserName + "  "));
            Frames(game, 60);
            Press(game, "a");
            UntilShown(game, "Start");
        }

        [Fact]
        public void PauseResumesOpensOptionsAndExits()
        {
            using Game1 game = StartPlaying();
            World world = World(game);
            Press(game, "start");
            UntilShown(game, "Paused");
            // Skip(1) drops the first screen string. Pausing lists Resume, Options and Exit and
            // pauses the music, and A on Resume returns to LevelPlay with the music playing.
            Assert.Equal(new[] { "Paused", "Resume", "Options", "Exit" }, Strings(game).Skip(1));
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            Frames(game, 60);
            Press(game, "a");
            Until(game, () => world.GameLogic.State == GameLogic.GameState.LevelPlay);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // Disconnecting pad One raises the reconnect prompt for port one; once the pad is
            // connected again, start clears it and play resumes.
            GamePad.SetState(PlayerIndex.One, new GamePadState());
            UntilShown(game, "Please reconnect controller in port one.");
            GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true });
            Frames(game, 60);
            Press(game, "start");
            Until(game, () => world.GameLogic.State == GameLogic.GameState.LevelPlay);

            // From pause, one down and A open Options, whose Return To Pause row leads back; two
            // downs and A pick Exit, which ends the game at GameOver.
            Press(game, "start");
            Frames(game, 60);
            Press(game, "down");
            Press(game, "a");
            UntilShown(game, "Return To Pause");
            Frames(game, 60);
            Press(game, "a");
            UntilShown(game, "Paused");
            Frames(game, 60);
            Press(game, "down");
            Press(game, "down");
            Press(game, "a");
            UntilShown(game, "GameOver");
        }

        [Fact]
        public void OptionsChangeTheLevelsWithin0To100AndSaveThem()
        {
            string storage = NewStorage();
            using (Game1 game = StartAtMenu(storage))
            {
                // Options is the fourth title row, three downs from Start.
                Press(game, "down");
                Press(game, "down");
                Press(game, "down");
                Press(game, "a");
                UntilShown(game, "Return To MainMenu");
                Assert.Equal(new[] { "Options", "Return To MainMenu", "Music Level 100", "Sound Effects Level 100" }, Strings(game).Take(4));
                Frames(game, 60);
                Press(game, "down");
                // Right at 100 leaves the music level at 100. Eleven lefts in steps of 10 reach 0
                // after ten, and the eleventh stays there, shown as Music Off with volume 0.
                Press(game, "right");
                Assert.True(Shows(game, "Music Level 100"));
                for (int i = 0; i < 11; i++)
                {
                    Press(game, "left");
                }
                Assert.True(Shows(game, "Music Off"));
                Assert.Equal(0.0f, MediaPlayer.Volume);
                // One right brings music back to 10; on the next row one left takes sound from 100
                // to 90, and going back to the title with B writes savegame.sav.
                Press(game, "right");
                Press(game, "down");
                Press(game, "left");
                Assert.True(Shows(game, "Sound Effects Level 90"));
                Press(game, "b");
                UntilShown(game, "Start");
                Assert.True(File.Exists(Path.Combine(storage, "GraphSpacer2KAAR", "savegame.sav")));
            }

            using (Game1 game = StartAtMenu(storage))
            {
                // The second game on the same storage loads music 10 and sound 90; volume is the
                // level over 100, so 10 gives 0.1.
                Assert.Equal(10, World(game).MusicLevel);
                Assert.Equal(90, World(game).SoundLevel);
                // The loaded music level holds when the title song starts over and in play.
                Frames(game, 200);
                Assert.Equal(0.1f, MediaPlayer.Volume);
                Press(game, "a");
                Until(game, () => World(game).GameLogic.State == GameLogic.GameState.LevelInit);
                Assert.Equal(0.1f, MediaPlayer.Volume);
            }
        }

        [Fact]
        public void HighscoresListBestFirstScrollAndSwitchToLocal()
        {
            using Game1 game = StartAtMenu();
            string me = Environment.UserName;
            // Rival on pad Two joins the gamer already signed in on pad One, and the three scores
            // are set straight on the component.
            Gamer.SignedInGamers.Add(new SignedInGamer("Rival", PlayerIndex.Two, false));
            HighscoreComponentOf(game).SetNewScore(PlayerIndex.One, 12345, "");
            HighscoreComponentOf(game).SetNewScore(PlayerIndex.Two, 20000, "");
            HighscoreComponentOf(game).SetNewScore(PlayerIndex.One, 500, "");
            Press(game, "down");
            Press(game, "a");
            UntilShown(game, "(B) Back");
            // Skip(2) passes two leading strings. In trial the online list shows a notice and
            // ranks all three scores best first, with thousands separators.
            Assert.Equal(new[] { "Highscores", "Online Scores Not Availible in Trial Mode", "1. Rival  20,000", "2. " + me + "  12,345", "3. " + me + "  500", "(X) Local Scores" },
                Strings(game).Skip(2).Take(6));
            Frames(game, 60);
            // Strings(game)[4] is the top visible row of the list: down scrolls it to rank 2 and
            // up back to rank 1.
            Press(game, "down");
            Assert.Equal("2. " + me + "  12,345", Strings(game)[4]);
            Press(game, "up");
            Assert.Equal("1. Rival  20,000", Strings(game)[4]);

            // X switches to the local list, which holds only pad One's two scores, and its footer
            // then offers Online Scores.
            Press(game, "x");
            Frames(game, 60);
            Assert.Equal(new[] { "Highscores", "Local", "1. " + me + "  12,345", "2. " + me + "  500", "(X) Online Scores" }, Strings(game).Take(5));
            Press(game, "b");
            UntilShown(game, "Start");
        }

        /// <summary>
        /// Steers the ship along X to the target with the D-pad, one frame, braking in time.
        /// </summary>
        static void SteerTo(Game1 game, UserShip ship, float targetX)
        {
            float distance = targetX - ship.Position.X;
            // wanted is the speed that a braking rate of 800 per second squared would bring to
            // rest over the distance d: sqrt(1600·d), capped at 450 and signed toward the target.
            // At 100 units away it is 400; at 200 it would be about 566, so it becomes 450.
            float wanted = Math.Sign(distance) * Math.Min(450, (float)Math.Sqrt(1600 * Math.Abs(distance)));
            float speed = ((Vector2)Field(ship, "mSpeed")).X;
            GamePadState state = new GamePadState { IsConnected = true };
            // Within 10 of wanted, neither direction is held; only one tick runs, so callers call
            // this in a loop.
            state.DPad.Right = speed < wanted - 10 ? ButtonState.Pressed : ButtonState.Released;
            state.DPad.Left = speed > wanted + 10 ? ButtonState.Pressed : ButtonState.Released;
            GamePad.SetState(PlayerIndex.One, state);
            game.Tick();
        }

        [Fact]
        public void TutorialRunsItsStepsInOrder()
        {
            using Game1 game = StartAtMenu();
            Press(game, "down");
            Press(game, "down");
            Press(game, "a");
            UntilShown(game, "Move using the left thumbstick.");
            UserShip ship = World(game).GetUserShip();

            // The move step shows the box prompt with the laser-wall warning; one frame later two
            // tutorialBox entities and one TutorialLineShot exist.
            UntilShown(game, "Try moving from the left box to the right box quickly.");
            Assert.True(Shows(game, "Avoid the laser wall."));
            Frames(game, 1);
            Assert.Equal(2, World(game).GetEntityCount("tutorialBox"));
            Assert.Equal(1, World(game).GetEntityCount(TutorialLineShot._GetEntityType()));
            // 300 frames toward x=60 bring the ship into the left box, then up to 300 frames
            // toward x=680 run until Great Job appears.
            for (int i = 0; i < 300; i++)
            {
                SteerTo(game, ship, 60);
            }
            for (int i = 0; i < 300 && !Shows(game, "Great Job"); i++)
            {
                SteerTo(game, ship, 680);
            }
            Assert.True(Shows(game, "Great Job"));
            GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true });

            UntilShown(game, "(A)Button fires in the direction and speed the ship moves.");
            UntilShown(game, "Demonstration. While firing move the thumbstick down.");
            UntilShown(game, "Try It. While firing move the thumbstick down.");
            UntilShown(game, "(X) button activates time limited shields.");
            // X is held down until the completion message shows, and then released.
            GamePadState shields = new GamePadState { IsConnected = true };
            shields.Buttons.X = ButtonState.Pressed;
            GamePad.SetState(PlayerIndex.One, shields);
            UntilShown(game, "Tutorial is complete. Press (start) to exit.");
            GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true });

            // In the tutorial, Exit from the pause menu returns to the title, where in a game it
            // leads to GameOver.
            Press(game, "start");
            UntilShown(game, "Paused");
            Frames(game, 60);
            Press(game, "down");
            Press(game, "down");
            Press(game, "a");
            UntilShown(game, "Start");
        }

        /// <summary>
        /// Presses down row times on the given pad, then A; with row 0 it confirms the current row.
        /// </summary>
        static void Choose(Game1 game, int row, PlayerIndex pad = PlayerIndex.One)
        {
            for (int i = 0; i < row; i++)
            {
                Press(game, "down", pad);
            }
            Press(game, "a", pad);
        }

        [Fact]
        public void UnlockOffersTheMarketplaceOnlyToLivePlayers()
        {
            using Game1 game = StartAtMenu();
            // Row 5 opens the unlock offer; there row 1, Unlock Full Game, is refused for the pad
            // One gamer, who is not signed into Xbox LIVE.
            Choose(game, 5);
            UntilShown(game, "Unlock Full Game");
            Assert.Equal(new[] { "The full game unlocks all levels.", "Would you like to unlock the full game?", "Return to Menu", "Unlock Full Game" }, Strings(game));
            Frames(game, 60);
            Choose(game, 1);
            UntilShown(game, "Controller one is not signed into Xbox LIVE");
            Frames(game, 60);
            Press(game, "a");
            UntilShown(game, "Start");

            // With a LIVE gamer on pad One the same path goes on to the marketplace; 120 frames
            // later trial mode is still on and the offer screen is back unchanged, and up plus A
            // picks Return to Menu.
            Gamer.SignedInGamers.Clear();
            Gamer.SignedInGamers.Add(new SignedInGamer("LivePlayer", PlayerIndex.One, true));
            Frames(game, 60);
            Choose(game, 5);
            UntilShown(game, "Unlock Full Game");
            Frames(game, 60);
            Choose(game, 1);
            Frames(game, 120);
            Assert.True(Guide.IsTrialMode);
            Assert.Equal(new[] { "The full game unlocks all levels.", "Would you like to unlock the full game?", "Return to Menu", "Unlock Full Game" }, Strings(game));
            Press(game, "up");
            Press(game, "a");
            UntilShown(game, "Start");
        }

        [Fact]
        public void ExitEndsTheProgramThroughTheUnlockOfferInTrial()
        {
            using (Game1 game = StartAtMenu())
            {
                // In trial, Exit (row 4) leads to the unlock offer, whose third string is Exit; A
                // there ends the run, so Tick returns false.
                Choose(game, 4);
                UntilShown(game, "Unlock Full Game");
                Assert.Equal("Exit", Strings(game)[2]);
                Frames(game, 60);
                Press(game, "a");
                Assert.False(game.Tick());
            }

            using (Game1 game = Start())
            {
                // With trial mode off, the title menu has no Unlock row, and Exit ends the run
                // within 200 frames.
                Guide.SimulateTrialMode = false;
                Until(game, () => Gamer.SignedInGamers.Count > 0);
                Frames(game, 10);
                Assert.Equal(new[] { "Start", "Highscores", "Tutorial", "Options", "Exit" }, Strings(game));
                Choose(game, 4);
                Assert.False(Frames(game, 200));
            }
        }

        [Fact]
        public void TitleSongLoopsAndGameSongsFollowEachOther()
        {
            string[] gameSongs = { "anotherdrive", "sosy", "thoughts", "morsels" };
            using Game1 game = StartAtMenu();
            // After 200 frames on the title, morsels is still the song and still playing.
            Frames(game, 200);
            Assert.Equal("morsels", MediaPlayer.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            Press(game, "a");
            Until(game, () => World(game).GameLogic.State == GameLogic.GameState.LevelInit);
            // The game song is one of the four, at volume 1.0 for level 100. After 200 frames the
            // next song in the array plays, wrapping around: starting on morsels (index 3) gives
            // (3+1)%4 = 0, anotherdrive.
            int first = Array.IndexOf(gameSongs, MediaPlayer.ActiveSong.Name);
            Assert.True(first >= 0);
            Assert.Equal(1.0f, MediaPlayer.Volume);
            Frames(game, 200);
            Assert.Equal(gameSongs[(first + 1) % 4], MediaPlayer.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // Each of the four songs can be the one a game starts with.
            Assert.Equal(gameSongs.OrderBy(name => name), Enumerable.Range(0, 200)
                .Select(i => { World(game).PlayIGMusic(); return MediaPlayer.ActiveSong.Name; }).Distinct().OrderBy(name => name));
        }
    }
}
