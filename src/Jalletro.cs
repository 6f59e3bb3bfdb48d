/*
 * Owns the World and GameLogic pair, wires them to each other, and forwards the host's load,
 * update and draw calls, turning each frame's time into scaled seconds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Jalletro
{
    class Jalletro
    {
        World mWorld;
        GameLogic mGameLogic;

        Game1 mGame1;

        bool mSlowMotion;

        public Game1 Game1
        {
            get { return mGame1; }
            set { mGame1 = value; }
        }

        public Jalletro(Game1 game1,GraphicsDeviceManager graphicsMan)
        {
            mGame1 = game1;

            mWorld = new World(graphicsMan);

            // GameLogic receives the world, and the world is handed its GameLogic before Init
            // runs, so both references are set when initialisation starts.
            mGameLogic = new GameLogic(this,mWorld);
            mWorld.GameLogic = mGameLogic;
            
            mWorld.Init();


            mSlowMotion = false;
        }

        public void EnableSlowMotion(bool enable)
        {
            mSlowMotion = enable;
        }


        public void LoadContent(ContentManager content)
        {
            mGameLogic.LoadContent(content);
            mWorld.LoadContent(content);
        }

        public void Update(GameTime time)
        {
            // Whole milliseconds of the elapsed time, its whole seconds included.
            float elapsedTimeInMs = (float)System.Math.Floor(time.ElapsedGameTime.TotalMilliseconds);
            // For example, a 16.7 ms frame floors to 16 ms and becomes 0.016 s; slow motion then
            // halves it to 0.008 s.
            float elapsedTimeInSeconds = elapsedTimeInMs / 1000;            
            float elapsedTime = elapsedTimeInSeconds;

            if (mSlowMotion)
            {
                elapsedTime = elapsedTime / 2;
            }

            if (!mWorld.SettingsLoadedComplete)
            {
                // Until the world reports its settings loaded, a zero step keeps game logic and
                // the world frozen while they are still called each frame.
                elapsedTime = 0;
            }

            mGameLogic.Update(elapsedTime);
            mWorld.Update(elapsedTime);
        }

        public void Draw(GameTime time)
        {
            mWorld.Draw();
        }
    }
}
