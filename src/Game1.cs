using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Highscores;

namespace Jalletro
{
	/// <summary>
	/// Game host: sets the back buffer, registers gamer services and the high-score component, and
	/// hands update and draw to Jalletro.
	/// </summary>
	public class Game1 : Microsoft.Xna.Framework.Game
	{
		Jalletro mJalletro;
		GraphicsDeviceManager mGraphicsMan;

		public Game1()
		{
			mGraphicsMan = new GraphicsDeviceManager( this );

			// If 1920x1080 cannot be applied, the catch falls back to 852x480.
			try
			{
				mGraphicsMan.PreferredBackBufferWidth = 1920;
				mGraphicsMan.PreferredBackBufferHeight = 1080;
				mGraphicsMan.ApplyChanges();
			}
			catch
			{
				mGraphicsMan.PreferredBackBufferWidth = 852;
				mGraphicsMan.PreferredBackBufferHeight = 480;
				mGraphicsMan.ApplyChanges();
			}

			Content.RootDirectory = "Content";
			// Gamer services is added before the high-score component, which is added right after
			// it.
			Components.Add( new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent( this ) );
			HighscoreComponent highscoreComponent = new HighscoreComponent( this, null, "GraphSpacer2KAAR" );
			Components.Add( highscoreComponent );
		}

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
			// The game object is built in LoadContent, so Update checks for null in case it runs
			// first.
			mJalletro = new Jalletro( this, mGraphicsMan );
			mJalletro.LoadContent( Content );
		}

		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent()
		{
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update( GameTime gameTime )
		{
			if (mJalletro != null)
			{
				mJalletro.Update( gameTime );
			}

			base.Update( gameTime );
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw( GameTime gameTime )
		{
			GraphicsDevice.Clear( Color.CornflowerBlue );
			mJalletro.Draw( gameTime );

			base.Draw( gameTime );
		}
	}
}
