/*
 * Tests the highscore component on its own and the no-storage start of the game. The storage root
 * is passed through the XNA_STORAGE environment variable. Open sets that variable before it builds
 * the component and runs one Update, so a second Open on the same folder reads back what the first
 * one saved.
 */
using System;
using System.IO;
using Highscores;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static Jalletro.Tests.Driver;

namespace Jalletro.Tests
{
    public class HighscoreComponentTests
    {
        static HighscoreComponent Open(string storage)
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE", storage);
            HighscoreComponent component = new HighscoreComponent(null, null, "GraphSpacer2KAAR");
            component.Update(null);
            return component;
        }

        [Fact]
        public void ScoresAreKeptBestFirstAndSurviveANewComponent()
        {
            string storage = NewStorage();
            Gamer.SignedInGamers.Clear();
            Gamer.SignedInGamers.Add(new SignedInGamer("Ann", PlayerIndex.One, false));
            Gamer.SignedInGamers.Add(new SignedInGamer("Bob", PlayerIndex.Two, false));
            HighscoreComponent component = Open(storage);
            Highscore best = null;
            component.HighscoresChanged += (sender, highest) => best = highest;
            component.SetNewScore(PlayerIndex.One, 300, "");
            component.SetNewScore(PlayerIndex.Two, 900, "");
            component.SetNewScore(PlayerIndex.One, 600, "");
            Assert.Equal("Bob", best.Gamer);

            Highscore[] buffer = new Highscore[2];
            HighscoreComponent reopened = Open(storage);
            Assert.Equal(2, reopened.GetHighscores(buffer));
            Assert.Equal(new[] { 900, 600 }, new[] { buffer[0].Score, buffer[1].Score });
            // A buffer of two caps the count: three scores were set, but only 900 and 600 come
            // back, best first. With the filter for pad One and room for ten, pad One's 300 and
            // 600 are found.
            Assert.Equal(2, reopened.GetHighscores(new Highscore[10], PlayerIndex.One));
            // No gamer is signed in on pad Three, and the component throws instead of returning
            // zero.
            Assert.Throws<InvalidOperationException>(() => reopened.GetHighscores(buffer, PlayerIndex.Three));
        }

        [Fact]
        public void NoStorageDeviceAbortsAndTheGameTakesFullVolume()
        {
            // GetTempFileName creates a file, so a storage path beneath it cannot be a folder. The
            // test expects no storage device, yet settings still marked as loaded at levels of
            // 100.
            string file = Path.GetTempFileName();
            using Game1 game = Start(Path.Combine(file, "storage"));
            Frames(game, 3);
            World world = World(game);
            Assert.Null(HighscoreComponentOf(game).GetStorageDevice());
            Assert.True(world.SettingsLoadedComplete);
            Assert.Equal(100, world.MusicLevel);
            Assert.Equal(100, world.SoundLevel);
        }
    }
}
