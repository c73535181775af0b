// Stand-in for the ad / in-app purchase / store / message box plug-in (namespace Reign), not the
// plug-in: no network, no store, no native dialog. It prints what the plug-in would show as
// "[ad] ...", "[message] ...", "[store] ..." lines on standard output (Console.Out looked up at each
// call, so a test may redirect it). Only what the game's scripts call. This file: ads, message box,
// store review. In-app purchase: InAppPurchase.cs.
// Callbacks run synchronously, inside the call that reports them (the callers are fine with that).
using System;
using UnityEngine;

namespace Reign
{
	public enum AdAPIs { EditorTestAd, AdMob_Banner }
	public enum AdGravity { Bottom_Left }
	public enum Android_AdMob_AdSize { Banner }
	public enum AdEvents { Refreshed, Clicked, ErrorFailedToLoad }

	public delegate void AdCreatedCallbackMethod(bool succeeded);
	public delegate void AdEventCallbackMethod(AdEvents adEvent, string eventMessage);

	public class AdDesc
	{
		public bool Testing;
		/// <summary>Whether the banner is shown as soon as it is created.</summary>
		public bool Visible;
		/// <summary>Kept, never called: without a network no ad event happens.</summary>
		public AdEventCallbackMethod EventCallback;

		public AdAPIs Editor_AdAPI;
		public AdGravity Editor_AdGravity;
		public int Editor_AdWidth, Editor_AdHeight;

		public AdAPIs Android_AdAPI;
		public string Android_AdMob_UnitID;
		public AdGravity Android_AdMob_AdGravity;
		public Android_AdMob_AdSize Android_AdMob_AdSize;
	}

	/// <summary>A banner. Showing or hiding it prints a line; a disposed banner stays hidden.</summary>
	public class Ad
	{
		private bool visible;
		private bool disposed;

		public bool Visible
		{
			get { return visible; }
			set
			{
				if (disposed || value == visible) return;
				visible = value;
				Console.Out.WriteLine(visible ? "[ad] banner shown" : "[ad] banner hidden");
			}
		}

		/// <summary>False if it was disposed already.</summary>
		internal bool Dispose()
		{
			if (disposed) return false;
			disposed = true;
			visible = false;
			return true;
		}
	}

	public static class AdManager
	{
		/// <summary>Creates the banner (shown at once if desc.Visible) and reports success.</summary>
		public static Ad CreateAd(AdDesc desc, AdCreatedCallbackMethod createdCallback)
		{
			Ad ad = new Ad();
			ad.Visible = desc.Visible;
			if (createdCallback != null) createdCallback(true);
			return ad;
		}

		/// <summary>Removes the banner; disposing it again does nothing.</summary>
		public static void DisposeAd(Ad ad)
		{
			if (ad == null || !ad.Dispose()) return;
			Console.Out.WriteLine("[ad] banner disposed");
		}
	}

	public static class MessageBoxManager
	{
		public static void Show(string title, string message)
		{
			Console.Out.WriteLine("[message] " + title + ": " + message);
		}
	}

	public enum MarketingStores { GooglePlay }

	public class MarketingDesc
	{
		public string Editor_URL;
		public MarketingStores Android_MarketingStore;
		public string Android_GooglePlay_BundleID;
		public string Android_Amazon_BundleID;
		public string Win8_PackageFamilyName;
		public string BB10_AppID;
		public string iOS_AppID;
	}

	public static class MarketingManager
	{
		/// <summary>Opens the review page of the app in the store desc names for this platform: on
		/// Android the Google Play page of Android_GooglePlay_BundleID (GooglePlay is the only store
		/// the game names), elsewhere the editor URL.</summary>
		public static void OpenStoreForReview(MarketingDesc desc)
		{
			string id = Application.platform == RuntimePlatform.Android
				? desc.Android_GooglePlay_BundleID
				: desc.Editor_URL;
			Console.Out.WriteLine("[store] review " + id);
		}
	}
}
