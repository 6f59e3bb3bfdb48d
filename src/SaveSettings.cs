/*
 * Value struct holding the music and sound-effect levels as integers.
 */
namespace Jalletro
{
    public struct SaveSettings
    {
        public int mMusicLevel;
        public int mSfxLevel;
    }
}
