using UnityEngine;
using Facebook;

/// <summary>
/// Starts the Facebook SDK, logs in on request and posts a feed share, hiding the settings panel
/// while the dialogs are open.
/// </summary>
public class FacebookHolder : MonoBehaviour
{
	TweenScale SettingPanel;
	void Awake()
	{
		// The settings panel is optional; every use checks it so scenes without one still work.
		if(GameObject.Find("SettingsPanel"))
		{
			SettingPanel = GameObject.Find("SettingsPanel").GetComponent<TweenScale>();
		}

		FB.Init(SetInit, onHideUnity);
	}
	// Init the FB SDK and set the delegates
	public void SetInit()
	{
		Debug.Log("Facebook SDK Initalization Done");
	}
	public void onHideUnity(bool isGameShow)
	{
	}

	//Hide the settings menu and log in
	public void LogInCheck()
	{
		if(SettingPanel)
		{
			SettingPanel.PlayReverse();
		}
		// Only the email permission is requested; the callback either shares or brings the
		// settings panel back.
		FB.Login("email",CheckLoginSystem);
	}

	//If user is logged in then go head with sharing and download the picture
	public void CheckLoginSystem(FBResult result)
	{
		if(FB.IsLoggedIn)
		{
			
			Share();
			// The profile picture request runs after the share is started and is not awaited by
			// it.
			FB.API(Util.GetPictureURL("me",128,128),Facebook.HttpMethod.GET,DealWithImage);
			
		}
		
		else
		{
			if(SettingPanel)
			{
				SettingPanel.PlayForward();
			}
		}
	}

	public void DealWithImage(FBResult result)
	{
	}

	// Share Link and picture
	public void Share()
	{
		FB.Feed(string.Empty,"https://play.google.com/store/apps/details?id=com.example.helistrike&hl=en","Play it","Check Out Guys!!!", string.Empty, "http://share.example/helistrike", string.Empty,string.Empty, string.Empty, string.Empty, null ,LogCallback);
	}

	//Activate menu once sharing is done
	private void LogCallback(FBResult response)
	{
		if(SettingPanel)
		{
			SettingPanel.PlayForward();
		}
	}
}
