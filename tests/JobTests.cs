using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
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
            Assert.Equal(new[] { "Start", "Highscores", "Tutorial", "Options", "Exit", "Unlock Fullgame" }, Strings(game));
            World world = World(game);
            Assert.Equal(3, ((System.Collections.IList)Field(Field(world.GameLogic, "mTitleObj"), "mGeomList")).Count);
            Assert.True(world.GetEntityCount(NormalEnemy._GetEntityType()) > 0);
            Assert.Equal("morsels", MediaPlayer.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal(100, world.MusicLevel);
            Assert.Equal(100, world.SoundLevel);
            Assert.Empty(Gamer.SignedInGamers);
            Frames(game, 70);
            Assert.Equal(PlayerIndex.One, Assert.Single(Gamer.SignedInGamers).PlayerIndex);
        }
    }
}
