// Stand-in for the Heyzap ad SDK (ads are not rebuilt): start records its publisher id and flags, fetch
// readies an ad for its tag, show records the shown ad and uses it up.
using System.Collections.Generic;
using UnityEngine;

public static class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;
	public static void start(string publisherId, int flags) => Engine.Record($"ads started {publisherId} {flags}");
}

public static class HZInterstitialAd
{
	internal static readonly HashSet<string> ready = new HashSet<string>();

	public static void fetch(string tag)
	{
		ready.Add(tag);
		Engine.Record("ad fetched " + tag);
	}

	public static bool isAvailable(string tag) => ready.Contains(tag);

	public static void show(string tag)
	{
		ready.Remove(tag);
		Engine.Record("ad shown " + tag);
	}
}
