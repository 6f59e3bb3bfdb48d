/*
 * Produces a value that changes over time, either a sine wave or a random value held for a fixed
 * interval, with Update advancing its clock.
 */
using System;

namespace Jalletro
{
    internal class Osc
    {
        public enum Type
        {
            Sine,
            Random
        }

        private Type mType;
        private float mTime;
        private float mRndValue;
        private float mHz;

        public Osc(Type type, float hz)
        {
            mType = type;
            mHz = hz;
        }

        public float GetValue()
        {
            if (mType == Type.Sine)
            {
                // mHz acts as a half period: the output swings between 0.5 and 1.5 over 2 * mHz
                // seconds.
                float value = (float)(Math.Sin(mTime / mHz * Math.PI) / 2);
                value += 1;
                return value;
            }
            if (mType == Type.Random)
            {
                // The interval is subtracted rather than reset, so leftover time carries over;
                // before the first draw the unset field returns zero.
                if (mTime > mHz)
                {
                    mRndValue = GameSys.Instance.GetRandomF();
                    mTime = mTime - mHz;
                }
                return mRndValue;
            }

            return 0;
        }

        public void Update(float elapsedTime)
        {
            mTime = mTime + elapsedTime;
        }
    }
}
