using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace Highscores
{
    /// <summary>
    /// One recorded score and the name of the gamer who made it.
    /// </summary>
    public class Highscore
    {
        public string Gamer;
        public int Score;
    }

    /// <summary>
    /// Keeps the highscores best first in the title's container on the storage device. The device
    /// is asked for once, on the first update; the scores are loaded when it is had.
    /// </summary>
    public class HighscoreComponent : GameComponent
    {
        private const string sFileName = "highscores.sav";

        private string mTitleName;
        private bool mDeviceAsked;
        private StorageDevice mDevice;
        private List<Highscore> mScores;

        public event HighscoresChanged HighscoresChanged;
        public event StorageAborted StorageAborted;

        /// <summary>
        /// There is no LIVE session here to trade scores with, so the game passes null for it.
        /// </summary>
        public HighscoreComponent(Game game, object session, string titleName)
            : base(game)
        {
            mTitleName = titleName;
            mScores = new List<Highscore>();
        }

        public static T Find<T>(IEnumerable<T> components, Predicate<T> filter)
        {
            return components.FirstOrDefault(component => filter(component));
        }

        /// <summary>
        /// The name of the gamer signed in on the pad; throws when nobody is.
        /// </summary>
        public static string NameFromPlayer(PlayerIndex playerIndex)
        {
            return Gamer.SignedInGamers.First(gamer => gamer.PlayerIndex == playerIndex).Gamertag;
        }

        public override void Update(GameTime gameTime)
        {
            if (!mDeviceAsked)
            {
                mDeviceAsked = true;
                Guide.BeginShowStorageDeviceSelector(OnDeviceSelected, null);
            }
        }

        private void OnDeviceSelected(IAsyncResult result)
        {
            mDevice = Guide.EndShowStorageDeviceSelector(result);
            if (mDevice == null)
            {
                if (StorageAborted != null)
                {
                    StorageAborted(this);
                }
                return;
            }

            using (StorageContainer container = mDevice.OpenContainer(mTitleName))
            {
                string filename = Path.Combine(container.Path, sFileName);
                if (File.Exists(filename))
                {
                    using (Stream stream = File.OpenRead(filename))
                    {
                        mScores = (List<Highscore>)new XmlSerializer(typeof(List<Highscore>)).Deserialize(stream);
                    }
                }
            }
        }

        /// <summary>
        /// The storage device, or null while none has been had.
        /// </summary>
        public StorageDevice GetStorageDevice()
        {
            return mDevice;
        }

        public void SetNewScore(PlayerIndex playerIndex, int score, string comment)
        {
            Highscore highscore = new Highscore();
            highscore.Gamer = NameFromPlayer(playerIndex);
            highscore.Score = score;
            mScores.Add(highscore);
            mScores = mScores.OrderByDescending(h => h.Score).ToList();

            if (mDevice != null)
            {
                using (StorageContainer container = mDevice.OpenContainer(mTitleName))
                using (Stream stream = File.Create(Path.Combine(container.Path, sFileName)))
                {
                    new XmlSerializer(typeof(List<Highscore>)).Serialize(stream, mScores);
                }
            }

            if (HighscoresChanged != null)
            {
                HighscoresChanged(this, mScores[0]);
            }
        }

        public int GetHighscores(Highscore[] buffer)
        {
            return Fill(buffer, mScores);
        }

        public int GetHighscores(Highscore[] buffer, PlayerIndex playerIndex)
        {
            string name = NameFromPlayer(playerIndex);
            return Fill(buffer, mScores.Where(h => h.Gamer == name));
        }

        private static int Fill(Highscore[] buffer, IEnumerable<Highscore> scores)
        {
            int count = 0;
            foreach (Highscore highscore in scores.Take(buffer.Length))
            {
                buffer[count++] = highscore;
            }
            return count;
        }
    }
}
