// Stand-in for XNA 3.1's Xbox LIVE gamer services (Microsoft.Xna.Framework.GamerServices). The
// sign-in guide signs one local profile, named after the computer's user and not on LIVE, in at
// once on the first connected pad that has nobody signed in. The store answers unpaid: the game
// is a trial, and the marketplace buys nothing. Only a test's own call sets SimulateTrialMode or
// adds a gamer (a LIVE one among them) to Gamer.SignedInGamers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game) : base(game)
		{
		}
	}

	public class GameDefaults
	{
		public bool MoveWithRightThumbStick { get; set; }
	}

	public class SignedInGamerCollection : List<SignedInGamer>
	{
	}

	public class Gamer
	{
		public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

		public string Gamertag { get; protected set; }
	}

	public class SignedInGamer : Gamer
	{
		public SignedInGamer(string gamertag, PlayerIndex playerIndex, bool isSignedInToLive)
		{
			Gamertag = gamertag;
			PlayerIndex = playerIndex;
			IsSignedInToLive = isSignedInToLive;
		}

		public PlayerIndex PlayerIndex { get; }
		public bool IsSignedInToLive { get; }
		public GameDefaults GameDefaults { get; } = new GameDefaults();
	}

	public static class Guide
	{
		/// <summary>
		/// True, as the store stand-in has sold nothing; only a test sets it.
		/// </summary>
		public static bool SimulateTrialMode { get; set; } = true;

		public static bool IsTrialMode
		{
			get { return SimulateTrialMode; }
		}

		/// <summary>
		/// Nothing stays on screen: the sign-in and the marketplace finish at once.
		/// </summary>
		public static bool IsVisible
		{
			get { return false; }
		}

		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
			if (onlineOnly)
			{
				return;
			}
			foreach (PlayerIndex playerIndex in Enum.GetValues<PlayerIndex>())
			{
				if (GamePad.GetState(playerIndex).IsConnected && !Gamer.SignedInGamers.Exists(g => g.PlayerIndex == playerIndex))
				{
					Gamer.SignedInGamers.Add(new SignedInGamer(Environment.UserName, playerIndex, false));
					return;
				}
			}
		}

		public static void ShowMarketplace(PlayerIndex player)
		{
		}

		/// <summary>
		/// Answers at once with the storage device, or with null when none can be had.
		/// </summary>
		public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
		{
			Task<StorageDevice> result = Task.FromResult(StorageDevice.Open());
			if (callback != null)
			{
				callback(result);
			}
			return result;
		}

		public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
		{
			return ((Task<StorageDevice>)result).Result;
		}
	}
}

namespace Microsoft.Xna.Framework.Net
{
	/// <summary>
	/// The game names this namespace in using lines only; nothing in it is called.
	/// </summary>
	internal static class NetNamespace
	{
	}
}
