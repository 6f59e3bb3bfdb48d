/*
 * Lazily creates one shared instance that wraps two static Random generators. mRandDet is only
 * ever built unseeded in the constructor. mRand can be replaced by SeedRandom, so its sequence
 * repeats for a given seed. Both fields are set in the private constructor, so Instance must be
 * read before either is used.
 */
using System;

namespace Jalletro
{
    class GameSys
    {
        // Singleton stuff
        static GameSys sGameSys;
        private GameSys()
        {
            mRandDet = new Random();
            mRand = new Random();
        }
        public static GameSys Instance
        {
            get
            {
                // The null check is not locked, so two threads reading Instance at the same time
                // could each build a GameSys.
                if (sGameSys == null)
                {
                    sGameSys = new GameSys();
                }
                return sGameSys;
            }
        }

        //---------------------------------------------------
        //	Random Numbers
        //---------------------------------------------------
        static Random mRandDet;
        public int GetRandomDet(int min, int max)
        {
            return mRandDet.Next(min, max);
        }
        public float GetRandomDetF(float min, float max)
        {
            // Scales a value in [0,1) onto [min,max); for example, 0.25 with min 2 and max 6 gives
            // 3.
            return (float)(mRandDet.NextDouble() * (max - min)) + min;
        }
        public float GetRandomDetF()
        {
            return (float)mRandDet.NextDouble();
        }
        static Random mRand;
        /// <summary>
        /// Replaces the generator, so the sequence of later GetRandom and GetRandomF calls is fixed
        /// by the seed.
        /// </summary>
        public void SeedRandom(int seed)
        {
            mRand = new Random(seed);
        }
        /// <summary>
        /// As with Random.Next, max is exclusive, so (0, 3) yields 0, 1 or 2.
        /// </summary>
        public int GetRandom(int min, int max)
        {
            return mRand.Next(min, max);
        }
        public float GetRandomF()
        {
            return (float)mRand.NextDouble();
        }
    }
}
