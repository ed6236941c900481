// Stand-in for the Facebook SDK (sign-in is not rebuilt): Init calls its init delegate, Login logs the
// player in unless a test has set RefuseLogin, Feed records the share, API calls back for its query.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET }

	public class FBResult
	{
		public readonly string Text;
		public FBResult(string text) { Text = text; }
	}

	public static class FB
	{
		public static bool IsLoggedIn { get; internal set; }
		/// <summary>Set only by a test's own call: the next logins are refused.</summary>
		public static bool RefuseLogin;

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) => onInitComplete();

		public static void Login(string scope, FacebookDelegate callback)
		{
			IsLoggedIn = !RefuseLogin;
			callback(new FBResult(IsLoggedIn ? "logged in" : "refused"));
		}

		public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
			string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
		{
			Engine.Record($"shared {link} \"{linkName}\" \"{linkCaption}\" {picture}");
			callback(new FBResult(link));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			Engine.Record("asked " + query);
			callback(new FBResult(query));
		}
	}

	public static class Util
	{
		public static string GetPictureURL(string facebookID, int? width, int? height) => $"/{facebookID}/picture?width={width}&height={height}";
	}
}
