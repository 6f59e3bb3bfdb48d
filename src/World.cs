/*
 * Runs the game scene: it owns the entity list, plays sound effects and music, loads and saves the
 * volume settings, and tracks score and shot statistics. Entities queued through the deferred
 * lists join the main list at the start of Update, which then updates the entities from last to
 * first and drops those marked for deletion; Draw paints the background, the game logic, the
 * electric border and then the entities in list order. Init needs a registered HighscoreComponent,
 * and LoadContent must run before Update or Draw, because it creates the oscillator and sounds
 * they use. Score changes made through StatsAddPoints can grant lives through GameLogic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using System.IO;
using Highscores;
using Microsoft.Xna.Framework.Storage;

namespace Jalletro
{
	class World
	{
		/// <summary>
		/// Entities queued here wait until the next Update. mEntityListDeferred is appended to the
		/// end, while mEntityListDeferredFront is inserted at index 0 one entity at a time, so
		/// queueing A and then B for the front leaves the list starting B, A.
		/// </summary>
		List<Entity> mEntityListDeferred;
		List<Entity> mEntityListDeferredFront;
		SpriteBatch mSpriteBatch;
        Texture2D mBackgroundTex;
        private bool mSettingsLoaded;
        private bool mSettingsLoadedComplete;
        /// <summary>
        /// Points per extra life; StatsAddPoints grants one life each time the score crosses a
        /// multiple of this.
        /// </summary>
        private const int sExtraMan = 70000;


        public World(GraphicsDeviceManager graphicMan)
		{
            mGraphicsDeviceManager = graphicMan;
			mEntityList = new List<Entity>();
			mGfxMan = new GfxMan(mGraphicsDeviceManager);

			mPause = false;

			// Offset from boundary
			mBorderOffset = 30f;

			mWiggleTimer = 0;
			// Border bolts use seed 1 until Update's timer first draws a new one.
			mSeed = 1;

			mEntityListDeferred = new List<Entity>();
            mEntityListDeferredFront = new List<Entity>();

            // Both levels stay 0 until LoadOptions or OnStorageAborted sets them.
            mMusicLevel = 0;
            mSoundLevel = 0;

            mSettingsLoaded = false;
            mSettingsLoadedComplete = false;
		}

        public void Init()
        {
            // The as-cast gives null when no HighscoreComponent is registered, and the
            // subscription then throws, so the component must exist before Init.
            HighscoreComponent hsc = HighscoreComponent.Find<IGameComponent>(GameLogic.BaseGame.Game1.Components, FilterHighscore) as HighscoreComponent;
            hsc.StorageAborted += OnStorageAborted;
        }

        /// <summary>
        /// Runs when no storage is available: falls back to full volume and flags the settings as
        /// complete. Only the music volume is pushed here; effect volume is read in each PlaySound
        /// call.
        /// </summary>
        private void OnStorageAborted(HighscoreComponent hsc)
        {
            mSettingsLoadedComplete = true;
            mMusicLevel = 100;
            mSoundLevel = 100;
            UpdateSoundLevels();
        }

        public bool SettingsLoadedComplete
        {
            get { return mSettingsLoadedComplete; }
            set { mSettingsLoadedComplete = value; }
        }

        public int MusicLevel
        {
            get { return mMusicLevel; }
            set { mMusicLevel = value; }
        }

        public int SoundLevel
        {
            get { return mSoundLevel; }
            set { mSoundLevel = value; }
        }

        public void UpdateSoundLevels()
        {
            // Levels are percentages while MediaPlayer.Volume takes 0 to 1, so 50 becomes 0.5.
            MediaPlayer.Volume = mMusicLevel/100.0f;
        }

		public void LoadContent(ContentManager content)
		{
			mGfxMan.LoadContent(content);
			mSpriteBatch = new SpriteBatch(mGraphicsDeviceManager.GraphicsDevice);

			mBackgroundTex = content.Load<Texture2D>("background");

			mShotSound = content.Load<SoundEffect>("Audio\\Waves\\apshot");
            mLaserSound = content.Load<SoundEffect>("Audio\\Waves\\warmup");
            mSelectSound = content.Load<SoundEffect>("Audio\\Waves\\select");
            mExplosionSound = content.Load<SoundEffect>("Audio\\Waves\\megaexplosion");
            mBigExplosionSound = content.Load<SoundEffect>("Audio\\Waves\\bigexplosion");
            mChimeSound = content.Load<SoundEffect>("Audio\\Waves\\selectchime");
            mPlasmaShotSound = content.Load<SoundEffect>("Audio\\Waves\\plasmashot");
            mMetalClankSound = content.Load<SoundEffect>("Audio\\Waves\\metalclank");
            mShieldSound = content.Load<SoundEffect>("Audio\\Waves\\warning");
            mShieldDoneSound = content.Load<SoundEffect>("Audio\\Waves\\target");
            mExtraManSound = content.Load<SoundEffect>("Audio\\Waves\\extraman");
            mDodgeSound = content.Load<SoundEffect>("Audio\\Waves\\dodge");

            // The title track is the same asset as the fourth in-game song.
            mTitleMusic = content.Load<Song>("Audio\\Music\\morsels");

            mIGSongs = new List<Song>();
            Song aSong = content.Load<Song>("Audio\\Music\\anotherdrive");
            Song bSong = content.Load<Song>("Audio\\Music\\sosy");
            Song cSong = content.Load<Song>("Audio\\Music\\thoughts");
            Song dSong = content.Load<Song>("Audio\\Music\\morsels");

            mIGSongs.Add(aSong);
            mIGSongs.Add(bSong);
            mIGSongs.Add(cSong);
            mIGSongs.Add(dSong);
           
            // Lets MediaStateChanged chain tracks when one stops.
            MediaPlayer.MediaStateChanged += MediaStateChanged;

            mMusicState = MusicState.None;
            mCurrentTrack = 0;

            // Advanced in Update and read through GetTextOscValue.
            mTextOsc = new Osc(Osc.Type.Sine, 0.2f);
		}

        public float GetTextOscValue(float scale)
        {
            // Scales the oscillator's current value; it only changes when Update advances
            // mTextOsc.
            return mTextOsc.GetValue() * scale;
        }

        public void PlaySong(Song song)
        {
            MediaPlayer.Play(song);
        }

        public void PlayTitleMusic()
        {
            // Repeated calls while the title track is playing leave it running; it restarts only
            // when coming from another music state or after playback has stopped.
            if (mMusicState != MusicState.MainMenuMusic ||
                MediaPlayer.State == MediaState.Stopped)
            {
                PlaySong(mTitleMusic);
                UpdateSoundLevels();
                mMusicState = MusicState.MainMenuMusic;
            }
        }

        public void UnPauseMusic()
        {
            MediaPlayer.Resume();
        }

        public void PauseMusic()
        {
            MediaPlayer.Pause();
        }

        public void PlayIGMusic()
        {
            // Picks a random starting track; the upper bound is exclusive, so every index of the
            // list can be drawn.
            mCurrentTrack = GameSys.Instance.GetRandom(0,mIGSongs.Count);
            mMusicState = MusicState.IGMusic;
            PlaySong(mIGSongs[mCurrentTrack]);
            UpdateSoundLevels();
        }

         /// <summary>
         /// When playback stops, menu state replays the title track, so it loops. Any other state,
         /// None included, moves to the next in-game song and wraps: with four songs, index 3 is
         /// followed by index 0.
         /// </summary>
         private void MediaStateChanged(object sender,
            System.EventArgs e)
        {
            if (MediaPlayer.State == MediaState.Stopped)
            {
                if (mMusicState == MusicState.MainMenuMusic)
                {
                    PlayTitleMusic();
                }
                else
                {
                    mCurrentTrack++;
                    if (mCurrentTrack >= mIGSongs.Count)
                        mCurrentTrack = 0;

                    PlaySong(mIGSongs[mCurrentTrack]);
                }
            }
        }

        public enum Sound
        {
            Shot,
            Laser,
            Explosion,
            Select,
            Chime,
            PlasmaShot,
            MetalClank,
            BigExplosion,
            Shield,
            ShieldDone,
            ExtraMan,
            Dodge
        }

		public void PlaySound(Sound sound)
		{
			// A random pitch offset is drawn on every call, even for sounds that ignore it.
			// BigExplosion subtracts 0.3, so it plays lower than Explosion would with the same
			// draw.
			float variant = GameSys.Instance.GetRandomF() * 0.2f;
            // Converts the 0 to 100 level to the 0 to 1 volume the Play calls take.
            float vol = mSoundLevel / 100.0f;
            switch (sound)
            {
                case Sound.Shot:
                    mShotSound.Play(vol, 1.0f, 0.0f, false);
                    break;
                case Sound.Laser:
                    mLaserSound.Play(vol);
                    break;
                case Sound.BigExplosion:
                    mBigExplosionSound.Play(vol, variant - 0.3f, 0.0f, false);
                    break;
                case Sound.Explosion:
                    mExplosionSound.Play(vol, variant, 0.0f, false);
                    break;
                case Sound.Select:
                    mSelectSound.Play(vol);
                    break;
                case Sound.Chime:
                    mChimeSound.Play(vol);
                    break;
                case Sound.PlasmaShot:
                    mPlasmaShotSound.Play(vol);
                    break;
                case Sound.MetalClank:
                    mMetalClankSound.Play(vol, variant, 0.0f, false);
                    break;
                case Sound.Shield:
                    mShieldSound.Play(vol);
                    break;
                case Sound.ShieldDone:
                    mShieldDoneSound.Play(vol);
                    break;
                case Sound.ExtraMan:
                    mExtraManSound.Play(vol);
                    break;
                case Sound.Dodge:
                    mDodgeSound.Play(vol);
                    break;
            };
		}

        public enum Border
        {
            Left,
            Right,
            Top,
            Bottom
        }
				
		/// <summary>
		/// List order is draw order, and Update walks the list backwards, so an entity added to the
		/// end is drawn last and updated first.
		/// </summary>
		public void AddEntity(Entity entity)
		{
			mEntityList.Add(entity);
		}
        
        public void AddEntityBack(Entity entity)
        {
            // Index 0 is drawn first, so this entity appears behind the others and is updated
            // last.
            mEntityList.Insert(0, entity);
        }

		/// <summary>
		/// The entity joins the end of mEntityList on the next Update, so the list is not changed
		/// while it is being walked.
		/// </summary>
		public void AddEntityDeferred(Entity entity)
		{
			mEntityListDeferred.Add(entity);
		}

        public void AddEntityDeferredFront(Entity entity)
        {
            mEntityListDeferredFront.Add(entity);
        }
        
		/// <summary>
		/// Runs for every entity whether or not the world is paused.
		/// </summary>
		public void	UpdateControl(JoyPadState padState, float elaspedTime)
		{
			foreach (Entity entity in mEntityList)
			{
				entity.UpdateControl(padState, elaspedTime);
			}
		}

        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is HighscoreComponent;
        }

        public void Update(float elapsedTime)
        {
            mTextOsc.Update(elapsedTime);
            // Polled every frame until a storage device is available, then LoadOptions runs once
            // and the flag stops further polling.
            if (!mSettingsLoaded)
            {
                HighscoreComponent hsc = HighscoreComponent.Find<IGameComponent>(GameLogic.BaseGame.Game1.Components, FilterHighscore) as HighscoreComponent;
                StorageDevice device = hsc.GetStorageDevice();

                if (device != null)
                {
                    LoadOptions(device);
                    mSettingsLoaded = true;
                    UpdateSoundLevels();
                }
            }
            

            // Deferred entities are merged before the update pass, so they get their first Update
            // this frame.
            foreach (Entity entity in mEntityListDeferred)
            {
                mEntityList.Add(entity);
            }

            foreach (Entity entity in mEntityListDeferredFront)
            {
                mEntityList.Insert(0, entity);
            }

            mEntityListDeferred.Clear();
            mEntityListDeferredFront.Clear();

            // Walks backwards so removing the current entity does not shift the ones still to
            // visit. While paused, only exempt entities update, and an entity is removed only on a
            // frame when it updates, so a marked entity stays while paused unless it is exempt.
            for (int i = mEntityList.Count - 1; i > -1; i--)
            {
                Entity entity = mEntityList[i];
                if (!mPause || entity.IsExempt())
                {
                    entity.Update(elapsedTime);
                    if (entity.MarkForDelete)
                    {
                        mEntityList.Remove(entity);
                    }
                }
            }

            // Same timer as the ship wiggle: after more than 0.07 seconds it reseeds the shared
            // generator from the clock and draws the seed the border bolts use.
            mWiggleTimer += elapsedTime;
			if (mWiggleTimer > 0.07f)
			{
				mWiggleTimer = 0;
				GameSys.Instance.SeedRandom(DateTime.Now.Millisecond);
				mSeed = GameSys.Instance.GetRandom(0, 1000);
			}
            
        }

        public int GetEntityCount()
        {
            // Uses the LINQ Count(), which gives the same number as the list's Count.
            return mEntityList.Count();
        }

        public Entity GetEntity(int index)
        {
            return mEntityList[index];
        }

        public void ClearAllEntity()
        {
            mEntityList.Clear();
        }

        public int GetDestructableEnemyCount()
        {
            int destructableCount = 0;
            foreach (Entity entity in mEntityList)
            {
                if (entity.IsDestructableEnemy())
                {
                    destructableCount++;
                }
            }
            return destructableCount;
        }

        /// <summary>
        /// Compares type tags with string equality, so the count covers every entity whose tag
        /// matches exactly.
        /// </summary>
        public int GetEntityCount(string tag)
        {
            int matchCount = 0;
            foreach (Entity entity in mEntityList)
            {
                if (entity.GetEntityType() == tag)
                {
                    matchCount++;
                }
            }

            return matchCount;
        }

        /// <summary>
        /// Matches on findEntity's type tag, so findEntity itself is counted if it is in the list.
        /// </summary>
        public int GetEntityCount(Entity findEntity )
        {
            int matchCount = 0;
            foreach (Entity entity in mEntityList)
            {
                if (entity.GetEntityType() == findEntity.GetEntityType())
                {
                    matchCount++;
                }
            }

            return matchCount;
        }

        public void RemoveAllEntityType(Entity findEntity)
        {
            // Backwards for the same reason as in Update: removal does not skip the next entity.
            for (int i = mEntityList.Count-1; i > -1;i-- )
            {
                Entity ent = mEntityList[i];
                if (ent.GetEntityType() == findEntity.GetEntityType())
                {
                    mEntityList.Remove(ent);
                }
            }
        }

        public void RemoveAllEntityType(string tag)
        {
            for (int i = mEntityList.Count - 1; i > -1; i--)
            {
                Entity ent = mEntityList[i];
                if (ent.GetEntityType() == tag)
                {
                    mEntityList.Remove(ent);
                }
            }
        }

        /// <summary>
        /// Only flags the entities; Update removes them as each one next updates.
        /// </summary>
        public void MarkAllDelete(string tag)
        {
            foreach (Entity entity in mEntityList)
            {
                if (entity.GetEntityType() == tag)
                {
                    entity.MarkForDelete = true;
                }
            }
        }

        /// <summary>
        /// Returns the first match in list order, or null if there is none.
        /// </summary>
        public Entity FindEntity(string tag)
        {
            foreach (Entity entity in mEntityList)
            {
                if (entity.GetEntityType() == tag)
                {
                    return entity;
                }
            }

            return null;
        }

		public void Draw()
		{
			// The background texture is stretched to the current back-buffer size in its own
			// SpriteBatch pass, so it sits under everything drawn after it.
			int ScreenWidth = mGfxMan.GraphicsDeviceManager.GraphicsDevice.PresentationParameters.BackBufferWidth;
            int ScreenHeight = mGfxMan.GraphicsDeviceManager.GraphicsDevice.PresentationParameters.BackBufferHeight;
			Rectangle r = new Rectangle(0, 0, ScreenWidth, ScreenHeight);
			mSpriteBatch.Begin();
			mSpriteBatch.Draw(mBackgroundTex, r, Color.White);
			mSpriteBatch.End();

            // GameLogic must be set before Draw, or this call throws.
            this.GameLogic.Draw();

            // Draw border electricity
            float linespacing = 15;
            float randomLineRadius = 5;
            float borderLineWidth = 5;
            // All four border bolts are drawn after a single seeding with mSeed.
            GfxEffects.DrawLineBoltBegin(mSeed);
            Vector2 p1;
            Vector2 p2;
            GetBorderCoords(Border.Top, out p1, out p2);
            GfxEffects.DrawLineBolt(mGfxMan, p1, p2, borderLineWidth,Color.Black, linespacing, randomLineRadius);
			GetBorderCoords(Border.Left, out p1, out p2);
			GfxEffects.DrawLineBolt(mGfxMan, p1, p2, borderLineWidth, Color.Black, linespacing, randomLineRadius);
			GetBorderCoords(Border.Right, out p1, out p2);
			GfxEffects.DrawLineBolt(mGfxMan, p1, p2, borderLineWidth, Color.Black, linespacing, randomLineRadius);
			GetBorderCoords(Border.Bottom, out p1, out p2);
			GfxEffects.DrawLineBolt(mGfxMan, p1, p2, borderLineWidth, Color.Black, linespacing, randomLineRadius);

            // Draw entities
            foreach (Entity entity in mEntityList)
            {
                entity.Draw(mGfxMan);
            }

			// Entity draws go through GfxMan and are flushed once after all of them.
			mGfxMan.FlushBatchDrawing();
		}

		public void DoShieldCollision(Entity srcEntity,Vector2 shieldPosition, float shieldRadius)
		{
			// Every entity other than the source whose bounding circle overlaps the shield is
			// notified; the return value of OnCollision is ignored, so the loop does not stop at
			// the first hit.
			foreach (Entity entity in mEntityList)
			{
				if (entity != srcEntity)
				{
					Vector2 entPos = entity.Position;
					float entRadius = entity.GetBoundingBox().Radius;
					if (GameMath.CircleCircleCollision(shieldPosition, shieldRadius, entPos, entRadius))
					{
						entity.OnCollision(srcEntity, entPos,Entity.CollisionType.Shield);
					}
				}
			}
		}

        public bool CheckUserCollision(Entity srcEntity)
        {
            // Bounding boxes are held around each entity's origin, so new boxes are built and
            // offset by the positions to compare in screen space. SetUserShip must have been
            // called first.
            BoundingBox b1 = new BoundingBox(srcEntity.GetBoundingBox());
            BoundingBox b2 = new BoundingBox(mUserShip.GetBoundingBox());
            b1.Offset(srcEntity.Position);
            b2.Offset(mUserShip.Position);

            return GameMath.IsBBCollision(b1, b2);
        }


		/// <summary>
		/// Tests the shot segment against each entity's bounding circle, skipping the shooter and
		/// the user ship. It stops at the first entity whose OnCollision returns true, so entities
		/// earlier in the list are hit first; entities that return false let the shot continue.
		/// </summary>
		public bool DoShotCollision(Entity srcEntity,Vector2 startPos, Vector2 endPos)
		{
			foreach (Entity entity in mEntityList)
			{
				if ((entity != srcEntity) && (entity != GetUserShip()))
				{
					Vector2 entPos = entity.Position;
					float entRadius = entity.GetBoundingBox().Radius;
					if (GameMath.LineCircleCollision(startPos,endPos, entPos, entRadius))
					{
						if (entity.OnCollision(srcEntity, entPos, Entity.CollisionType.UserShot))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		
        public void SetUserShip(UserShip userShip)
        {
            mUserShip = userShip;
        }

        public UserShip GetUserShip()
        {
            return mUserShip;
        }

		public Vector2 GetBounds()
		{
			return mGfxMan.GetScreenResolution();
		}

        public Vector2 GetRandomBoundPosDet(float radius)
        {
            // Keeps a circle of the given radius inside the border. With 1280 by 720 bounds,
            // offset 30 and radius 10, X falls between 40 and 1240 and Y between 40 and 680.
            float randomX = GameSys.Instance.GetRandomDetF(mBorderOffset + radius, GetBounds().X - mBorderOffset - radius);
            float randomY = GameSys.Instance.GetRandomDetF(mBorderOffset + radius, GetBounds().Y - mBorderOffset - radius);
            return new Vector2(randomX, randomY);
        }

        public Vector2 GetRandomEdgeBoundPosDet()
        {
            // Values 0 to 3 map to left, right, top and bottom; any other value leaves both points
            // at zero, so the result is the origin.
            int edge = GameSys.Instance.GetRandomDet(0, 4);
            Vector2 p1 = new Vector2();
            Vector2 p2 = new Vector2();
            switch (edge)
            {
                case 0:
                    GetBorderCoords(Border.Left, out p1, out p2);
                    break;
                case 1:
                    GetBorderCoords(Border.Right, out p1, out p2);
                    break;
                case 2:
                    GetBorderCoords(Border.Top, out p1, out p2);
                    break;
                case 3:
                    GetBorderCoords(Border.Bottom, out p1, out p2);
                    break;
                default:
                    break;
            }

            float pt = GameSys.Instance.GetRandomDetF();

            // Interpolates along the chosen border line by the random fraction.
            return Vector2.Lerp(p1, p2, pt);
        }
		
        /// <summary>
        /// Border lines run between the inset corners. With 1280 by 720 bounds and offset 30, Top
        /// goes from (30, 30) to (1250, 30) and Right from (1250, 30) to (1250, 690).
        /// </summary>
        public void GetBorderCoords(Border border, out Vector2 p1, out Vector2 p2)
		{
			Vector2 bounds = GetBounds();

            switch (border)
            {
                case Border.Left:
                    p1 = new Vector2(mBorderOffset, mBorderOffset);
                    p2 = new Vector2(mBorderOffset, bounds.Y - mBorderOffset);
                    break;
                case Border.Right:
                    p1 = new Vector2(bounds.X - mBorderOffset, mBorderOffset);
                    p2 = new Vector2(bounds.X - mBorderOffset, bounds.Y - mBorderOffset);
                    break;
                case Border.Top:
                    p1 = new Vector2(mBorderOffset, mBorderOffset);
                    p2 = new Vector2(bounds.X - mBorderOffset, mBorderOffset);
                    break;
                case Border.Bottom:
                    p1 = new Vector2(mBorderOffset, bounds.Y - mBorderOffset);
                    p2 = new Vector2(bounds.X - mBorderOffset, bounds.Y - mBorderOffset);
                    break;
                default:
                    p1 = new Vector2();
                    p2 = new Vector2();
                    break;
            }
		}

        /// <summary>
        /// Gives the single coordinate of a border line: X for Left and Right, Y for Top and
        /// Bottom. With a width of 1280, Right returns 1250.
        /// </summary>
        public float GetBorderInfo(Border border)
        {
            Vector2 bounds = GetBounds();

            switch (border)
            {
                case Border.Left:
                    return mBorderOffset;
                case Border.Right:
                    return bounds.X - mBorderOffset;
                case Border.Top:
                    return mBorderOffset;
                case Border.Bottom:
                    return bounds.Y - mBorderOffset;
                default:
                    return 0; 
            }
        }
	
		/// <summary>
		/// Nudges each axis by at most one shift and does not clamp. With offset 30 and shift 20, X
		/// of 40 becomes 60, but X of 0 only becomes 20. On a screen narrower than the margins,
		/// both tests on an axis can pass and the two shifts cancel.
		/// </summary>
		public Vector2 MoveInsideBorder(Vector2 pos,float shift)
        {
            Vector2 bounds = GetBounds();
            Vector2 adjusted = pos;
            if (adjusted.X < mBorderOffset + shift)
            {
                adjusted.X += shift;

            }
            if (adjusted.X + shift > bounds.X - mBorderOffset)
            {
                adjusted.X -= shift;
            }
            if (adjusted.Y < mBorderOffset + shift)
            {
                adjusted.Y += shift;
            }
            if (adjusted.Y + shift > bounds.Y - mBorderOffset)
            {
                adjusted.Y -= shift;
            }

            return adjusted;
        }

        public GfxMan GfxMan
        {
            get { return mGfxMan; }
            set { mGfxMan = value; }
        }
		
		public void PauseWorld(bool pause)
		{
			mPause = pause;
		}

        public void SaveOptions(StorageDevice device)
        {
            SaveSettings settings = new SaveSettings();
            settings.mMusicLevel = mMusicLevel;
            settings.mSfxLevel = mSoundLevel;
            // Save and load use the same container and file name, so the two must change together.
            StorageContainer container = device.OpenContainer("GraphSpacer2KAAR");
            string filename = Path.Combine(container.Path, "savegame.sav");

            // The old file is deleted and a fresh one opened before the XML is written.
            File.Delete(filename);

            Stream stream = File.Open(filename, FileMode.OpenOrCreate);

            XmlSerializer serializer = new XmlSerializer(typeof(SaveSettings));
            serializer.Serialize(stream,settings);
            stream.Close();

            container.Dispose();
        }

        public void LoadOptions(StorageDevice device)
        {
            // Defaults and the completion flag are set first, so a missing file or a failed
            // deserialize leaves both levels at 100.
            mMusicLevel = 100;
            mSoundLevel = 100;
            mSettingsLoadedComplete = true;

            StorageContainer container = device.OpenContainer("GraphSpacer2KAAR");
            string filename = Path.Combine(container.Path, "savegame.sav");
            
            if (!File.Exists(filename))
            {
                container.Dispose();
                return;
            }
            
            Stream stream = File.Open(filename, FileMode.OpenOrCreate,FileAccess.Read);

            XmlSerializer serializer = new XmlSerializer(typeof (SaveSettings));
            try
            {
                SaveSettings settings = (SaveSettings)serializer.Deserialize(stream);
                stream.Close();
                container.Dispose();
                mMusicLevel = settings.mMusicLevel;
                mSoundLevel = settings.mSfxLevel;
            }
            catch
            {
                stream.Close();
                container.Dispose();
            }

        }

        public int ShotsFired
        {
            get { return mShotsFired; }
            set { mShotsFired = value; }
        }

        public int EnemyHit
        {
            get { return mEnemyHit; }
            set { mEnemyHit = value; }
        }

        /// <summary>
        /// Clears only the score; StatsReset clears the shot and hit counters.
        /// </summary>
        public void Reset()
        {
            mScore = 0;
        }

        public void StatsReset()
        {
            mEnemyHit = 0;
            mShotsFired = 0;
        }

        public void StatsAddShot()
        {
            mShotsFired++;
        }

        public void StatsAddHit()
        {
            mEnemyHit++;
        }

        /// <summary>
        /// Counts how many multiples of 70000 the score crosses. From 65000, adding 10000 gives
        /// floor 0 then floor 1, so one life; adding 80000 reaches 145000, floor 2, so two lives.
        /// GameLogic must be set when a threshold is crossed.
        /// </summary>
        public void StatsAddPoints(int points)
        {
            int scoreThresholdBefore = (int) Math.Floor(mScore/(float) sExtraMan);
            mScore += points;
            int scoreThresholdAfter = (int)Math.Floor(mScore / (float)sExtraMan);
            int extraLivesEarned = scoreThresholdAfter - scoreThresholdBefore;

            if (extraLivesEarned > 0)
            {
                mGameLogic.AddLives(extraLivesEarned);
            }
        }

        /// <summary>
        /// Setting Score directly grants no lives.
        /// </summary>
        public int Score
        {
            get { return mScore; }
            set { mScore = value; }
        }

        private enum MusicState
        {
            None,
            MainMenuMusic,
            IGMusic
        };

        public GameLogic GameLogic
        {
            get { return mGameLogic; }
            set { mGameLogic = value; }
        }        

        List<Entity> mEntityList;

        GfxMan mGfxMan;
        
        UserShip mUserShip;
        bool		mPause;

        GraphicsDeviceManager mGraphicsDeviceManager;

        // Border position offset from edge of screen
        float mBorderOffset;

        SoundEffect mMetalClankSound;
        SoundEffect mPlasmaShotSound;
        SoundEffect mChimeSound;
		SoundEffect mShotSound;
        SoundEffect mLaserSound;
        SoundEffect mExplosionSound;
        SoundEffect mBigExplosionSound;
        SoundEffect mSelectSound;
        SoundEffect mShieldSound;
        SoundEffect mShieldDoneSound;
        SoundEffect mExtraManSound;
        SoundEffect mDodgeSound;

        /// <summary>
        /// Static, so every World shares it; each LoadContent call reassigns it.
        /// </summary>
        static Song mTitleMusic;
        List<Song> mIGSongs;

        /// <summary>
        /// Read by MediaStateChanged to choose between looping the title track and advancing the
        /// in-game playlist.
        /// </summary>
        MusicState mMusicState;
        int mCurrentTrack;

        int mMusicLevel;
        int mSoundLevel;
        /// <summary>
        /// Timer and seed for the border bolts, re-rolled in Update.
        /// </summary>
        float mWiggleTimer;
        int mSeed;
        int mShotsFired;
        int mEnemyHit;
        int mScore;

        GameLogic mGameLogic;

        /// <summary>
        /// Created in LoadContent; Update and GetTextOscValue use it.
        /// </summary>
        Osc mTextOsc;
	}
}
