/*
 * Holds the menu, loading, HUD, camera and ad behaviours for the game's scenes. The main menu
 * (MainMenuManger, MainMenuCam) opens panels through tweens, and LoadingScript loads the chosen
 * scene in the background and shows its progress. In-game, AITrafficModeUI and UIManager hide and
 * show the HUD around pause and quit panels and call AddsCalling to show an interstitial ad.
 * MainMenuManger.soundState is static, so the mute choice is kept across scene loads, and
 * DontDestroy keeps a single instance of its object alive between scenes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Recomputes a speed reading every frame from the rear-left wheel, using the same formula as the
/// AI cars.
/// </summary>
public class PlayerBusSpeed : MonoBehaviour 
{
	//public data
	public WheelCollider rearLeft;

	public float CurrentSpeed;
	
	private void Start()
	{

	}
	//called every frame
	private void Update()
	{
		CurrentSpeed = 2 * Mathf.PI * rearLeft.radius * rearLeft.rpm * 60 / 1000;
	}
}

/// <summary>
/// HUD controller for the traffic mode. The HUD is hidden in Awake, shown once one second after
/// Start, and hidden again behind the pause or quit panel.
/// </summary>
public class AITrafficModeUI : MonoBehaviour 
{
	public TweenScale pausePanel;
	public TweenAlpha TransitionSprite;
	public TweenScale QuitPanel;
	public UISprite CamView;
	public UISprite VehicleSwitch;
	public UISprite PauseSprite;
	public UIPanel SpeedoMeter;
	/// <summary>
	/// Ensures the delayed ShowObjects call in Update happens only once.
	/// </summary>
	bool timerRunOnce;
	float timer;
	public GameObject Map;
	public TouchController Joystick;
	bool isPaused;
	private void Awake()
	{
		isPaused = false;
		HideObjects ();
	}

	private void Start () 
	{
		timerRunOnce = false;
		timer = 1f;
		TransitionSprite.PlayForward ();



	}
	private void Update()
	{
		timer -= Time.deltaTime;
		if(timer < 0 && !timerRunOnce)
		{
			ShowObjects ();
			timerRunOnce = true;
		}

		// The quit panel only opens when the game is not paused; Escape itself does not set
		// isPaused.
		if(Input.GetKeyDown(KeyCode.Escape) && !isPaused)
		{
			HideObjects ();
			// Reversing the tween moves the alpha toward its from value, so the transition sprite
			// settles at 0.9 as a dim backdrop behind the panel.
			TransitionSprite.from = 0.9f;
			TransitionSprite.delay = 0f;
			TransitionSprite.PlayReverse ();
			QuitPanel.PlayForward ();
		}
	}

	private void HideObjects()
	{
		SpeedoMeter.alpha = 0;
		PauseSprite.enabled = false;
		VehicleSwitch.enabled = false;
		CamView.enabled = false;
		if(Map)
		{
			Map.SetActive(false);
		}
		if(Joystick)
		{
			Joystick.enabled = false;
		}
	}

	private void ShowObjects()
	{
		if(Map)
		{
			Map.SetActive(true);
		}
		if(Joystick)
		{
			Joystick.enabled = true;
		}
		SpeedoMeter.alpha = 1;
		PauseSprite.enabled = true;
		VehicleSwitch.enabled = true;
		CamView.enabled = true;
	}

	public void Pause()
	{
		// Expects an AddsCalling instance in the scene before the pause panel is shown.
		FindObjectOfType<AddsCalling> ().Adds ();
		isPaused = true;
		HideObjects ();
		TransitionSprite.from = 0.9f;
		TransitionSprite.delay = 0f;
		TransitionSprite.PlayReverse ();
		pausePanel.PlayForward ();
	}
	public void Restart()
	{
		Application.LoadLevel (Application.loadedLevel);	
	}
	
	public void Resume()
	{
		isPaused = false;
		ShowObjects ();
		TransitionSprite.from = 0.9f;
		TransitionSprite.delay = 0f;
		TransitionSprite.PlayForward ();
		pausePanel.PlayReverse ();
	}
	
	public void MainMenu()
	{
		Application.LoadLevel (0);	
	}

	/// <summary>
	/// Closes the quit panel and brings the HUD and backdrop back, without touching isPaused.
	/// </summary>
	public void No()
	{
		ShowObjects ();
		TransitionSprite.from = 0.9f;
		TransitionSprite.delay = 0f;
		TransitionSprite.PlayForward ();
		QuitPanel.PlayReverse ();
	}

	public void Yes()
	{
		Application.Quit ();	
	}




	public void BirdHunter()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.birdhunter&hl=en");
	}
	public void TankGame()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tankwar&hl=en");
	}
	public void AirSpace()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.airjets&hl=en");
	}
	public void Heligame()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.helistrike&hl=en");
	}
}

/// <summary>
/// Starts the ad SDK and fetches an interstitial for the "default" placement at Start; Adds only
/// shows it once the fetch has made it available.
/// </summary>
public class AddsCalling : MonoBehaviour
{
	void Start () 
	{
		HeyzapAds.start( "YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS ); // Full startup configuration

		HZInterstitialAd.fetch("default");
	}

	void Update () 
	{

	}

	public void Adds()
	{
		if (HZInterstitialAd.isAvailable("default")) 
		{
			HZInterstitialAd.show("default"); 
		}
	}

}

/// <summary>
/// The first instance survives scene loads. Any later copy sees more than one DontDestroy (itself
/// included) and destroys its own object.
/// </summary>
public class DontDestroy : MonoBehaviour 
{
	private void Awake()
	{
		//Dont Destroy this object
		DontDestroyOnLoad(gameObject);
		
		//If another object with the DontDestroy script already exists, this one destroys itself
		if(FindObjectsOfType<DontDestroy>().Length > 1)
		{
			Destroy(gameObject);
		}
	}

	private void Update () 
	{

	}
}

/// <summary>
/// The menu buttons set a build index and fade the screen, then wait() waits 2 s, shows the
/// progress bar and starts an async load with activation held back. Update copies progress into the
/// bar until load_done lets the scene activate.
/// </summary>
public class LoadingScript : MonoBehaviour 
{
	AsyncOperation async;
	public UISprite p1;
	public GameObject Progressbar;

	public TweenScale ModesMenu;
	public TweenAlpha transitionSprite;
	public TweenScale LevelsMenu;
	int levelIndex;


	void Awake()
	{
		levelIndex = 0;
		transitionSprite.GetComponent<UISprite> ().alpha = 0;
		Progressbar.SetActive (false);
	}
	// Update is called once per frame
	void Update () 
	{
		if(async !=null && p1 !=null)
		{
			// With scene activation disabled, the load's progress stops at 0.9, so 0.9 is treated
			// as the point where loading is finished.
			if(async.progress >= 0.9f)
			{
				// This runs every frame while progress is at least 0.9, so several load_done
				// coroutines can run; each one only sets the fill to 1 and allows activation.
				StartCoroutine(load_done());
			}
			else
			{
				
				p1.fillAmount = async.progress;
			}
		}
	}

	IEnumerator load_done()
	{
		// The short waits let the full bar show before the scene switches.
		yield return new WaitForSeconds (0.1f);
		p1.fillAmount = 1;	
		yield return new WaitForSeconds (0.4f);
		if(async !=null)
		{
			async.allowSceneActivation = true;
		}
	}
	IEnumerator LoadLevel()
	{
		async = Application.LoadLevelAsync (levelIndex);
		async.allowSceneActivation = false;
		yield return async;
	}


	IEnumerator wait()
	{	
		yield return new WaitForSeconds (2f);
		Progressbar.SetActive (true);
		StartCoroutine (LoadLevel ());
	}


	public void AITrafficeMode()
	{
		// Build indices: 1 is the traffic mode, 2 is free roam, and 3 to 7 are missions One to
		// Five.
		levelIndex = 1;
		transitionSprite.PlayForward ();
		ModesMenu.PlayReverse ();
		StartCoroutine (wait ());
	}

	public void One()
	{
		levelIndex = 3;
		transitionSprite.PlayForward ();
		LevelsMenu.PlayReverse ();
		StartCoroutine (wait ());

	}

	public void Two()
	{
		levelIndex = 4;
		transitionSprite.PlayForward ();
		LevelsMenu.PlayReverse ();
		StartCoroutine (wait ());
		
	}

	public void Three()
	{
		levelIndex = 5;
		transitionSprite.PlayForward ();
		LevelsMenu.PlayReverse ();
		StartCoroutine (wait ());
		
	}

	public void Four()
	{
		levelIndex = 6;
		transitionSprite.PlayForward ();
		LevelsMenu.PlayReverse ();
		StartCoroutine (wait ());
		
	}

	public void Five()
	{
		levelIndex = 7;
		transitionSprite.PlayForward ();
		LevelsMenu.PlayReverse ();
		StartCoroutine (wait ());
		
	}

	public void FreeRoam()
	{
		levelIndex = 2;
		transitionSprite.PlayForward ();
		ModesMenu.PlayReverse ();
		StartCoroutine (wait ());
	}

}

public class MainMenuCam : MonoBehaviour 
{
	public Transform target;
	private void Start () 
	{

	}
	private void Update () 
	{
		// A Lerp factor of deltaTime covers a fixed share of the remaining gap each frame, about
		// 1/60 at 60 fps, so the camera eases toward the target.
		transform.position = Vector3.Lerp (transform.position, target.position, Time.deltaTime);
		transform.rotation = Quaternion.Lerp (transform.rotation, target.rotation, Time.deltaTime);
	}
}

public class MainMenuManger : MonoBehaviour 
{
	public TweenScale MainMenu;
	public TweenScale ModesMenu;
	public TweenScale LevelsMenu;
	public TweenScale Quitpanel;
	public TweenScale SettingPanels;
	AudioSource[]source;
	public UISprite SoundSprite;
	public float Xmin;
	public float Xmax;
	public float Ymin;
	public float Ymax;
	public float Zmin;
	public float Zmax;
	/// <summary>
	/// 0 means sound on and 1 means muted; as a static field it keeps its value when another scene
	/// loads.
	/// </summary>
	public static int soundState = 0;
	void Awake()
	{
		// Places the menu camera at a random point inside the inspector-set box.
		Camera.main.transform.position = new Vector3(Random.Range(Xmin, Xmax),Random.Range(Ymin, Ymax),Random.Range(Zmin, Zmax));
	}
	void Start () 
	{
		// The sources of a newly loaded menu take the shared sound state.
		source = FindObjectsOfType<AudioSource>();
		for(int a = 0; a < source.Length; a++)
		{
			source[a].mute = soundState == 1;
		}
	}
	void Update () 
	{
		if(soundState == 1)
		{
			SoundSprite.spriteName = "sound off";
		}
		else if(soundState == 0)
		{
			SoundSprite.spriteName = "SOUND";
		}

		// GetKey is true on every frame the key is held, so the panels keep being told to play
		// forward while Escape is down.
		if(Input.GetKey(KeyCode.Escape))
		{
			Quitpanel.PlayForward();
			// Playing MainMenu forward goes with opening another panel, and playing it in reverse
			// goes with closing that panel.
			MainMenu.PlayForward();
		}
	}
	public void Play()
	{
		MainMenu.PlayForward();
		ModesMenu.PlayForward();
	}

	public void Missions()
	{
		ModesMenu.PlayReverse();
		LevelsMenu.PlayForward();
	}

	public void Yes()
	{
		Application.Quit ();
	}

	public void No()
	{
		Quitpanel.PlayReverse();
		MainMenu.PlayReverse();
	}

	public void SettingPanel()
	{
		MainMenu.PlayForward();
		SettingPanels.PlayForward();
	}

	public void ModesBack()
	{
		MainMenu.PlayReverse();
		ModesMenu.PlayReverse();
	}

	public void Levelsback()
	{
		ModesMenu.PlayForward();
		LevelsMenu.PlayReverse();
	}

	public void SettingBack()
	{
		MainMenu.PlayReverse();
		SettingPanels.PlayReverse();
	}

	public void Sound()
	{
		// The sources are looked up again on each click so that ones created since Start are
		// included.
		source = FindObjectsOfType<AudioSource>();
		if(soundState == 0)
		{
			for(int a = 0; a < source.Length; a++)
			{
				source[a].mute = true;
			}
			soundState = 1;
		}
		else if(soundState == 1)
		{
			for(int a = 0; a < source.Length; a++)
			{
				source[a].mute = false;
			}
			soundState = 0;
		}
	
	}

	public void MoreGames()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
}

/// <summary>
/// In-mission HUD controller. Start looks up the pause, transition and quit objects by name and the
/// player by the "MainObject" tag, so these must exist in the scene.
/// </summary>
public class UIManager : MonoBehaviour 
{
	public bool lerpToSteer;
	public int Switch;
	private TweenScale pausePanel;
	private TweenAlpha TransitionSprite;
	private TweenScale QuitPanel;
	public Transform SteerPosition;
	public Transform BusFront;

	public GameObject Map;
	public UIPanel TimeMeter;
	public UIPanel SpeedoMeter;
	public TouchController Joystick;
	public UISprite PauseButton;
	public UISprite CameraSwitchButton;
	public bool isPaused;

	private GameObject Player;

	private AddsCalling Adds;

	private void Start () 
	{
		Adds = FindObjectOfType<AddsCalling>();
		Player = GameObject.FindGameObjectWithTag("MainObject");	
		isPaused = false;
		Switch = 0;
		lerpToSteer = false;
		pausePanel = GameObject.Find("GamePausedPanel").GetComponent<TweenScale>();
		TransitionSprite = GameObject.Find("TransitionSprite").GetComponent<TweenAlpha>();
		QuitPanel = GameObject.Find("GameQuitPanel").GetComponent<TweenScale>();
	}

	private void Update () 
	{
		// Build index 7 is the fifth and last mission, so its next-level button is turned off.
		if( Application.loadedLevel == 7)
		{
			GameObject.Find("NextLevel").GetComponent<UIButton>().isEnabled = false;
		}

		// Switch values: 0 leaves the camera's own script in charge, 1 and 3 move it to
		// SteerPosition, and 2 moves it to BusFront. A factor of deltaTime*100 is about 1.67 at 60
		// fps, which Lerp clamps to 1, so modes 1 and 2 snap to the target while mode 3 eases
		// toward it.
		if(lerpToSteer && Switch == 1)
		{
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, SteerPosition.position, Time.deltaTime*100);
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, SteerPosition.rotation, Time.deltaTime*100);
		}

		if(lerpToSteer && Switch ==2)
		{
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, BusFront.position, Time.deltaTime*100);
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, BusFront.rotation, Time.deltaTime*100);
		
		}

		if(lerpToSteer && Switch ==3)
		{
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, SteerPosition.position, Time.deltaTime);
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, SteerPosition.rotation, Time.deltaTime);
		}

		// Needs a LevelFinsh in the scene; once the level-complete flag is set, Escape no longer
		// opens the quit panel.
		if(Input.GetKeyDown(KeyCode.Escape) && !isPaused && !FindObjectOfType<LevelFinsh>().LevelCompleteFinshed)
		{
			isPaused = true;
			HideObjects();
			QuitPanel.PlayForward();
		}
	}
	public void Restart()
	{
		Application.LoadLevel (Application.loadedLevel);	
	}

	/// <summary>
	/// Cycles 0, 1, 2, 3 and back to 0, sending disableThisScript to the main camera when leaving
	/// mode 0 and EnableThisScript when returning to it.
	/// </summary>
	public void CameraSwitch()
	{
		if(Switch == 0)
		{
			Switch = 1;
			lerpToSteer = true;
			Camera.main.SendMessage("disableThisScript");
		}
        else if(Switch == 1)
		{
			Switch = 2;
			lerpToSteer = true;
			Camera.main.SendMessage("disableThisScript");
		}
        else if(Switch == 2)
		{
			Switch = 3;
			lerpToSteer = true;
			Camera.main.SendMessage("disableThisScript");
		}
		else if(Switch == 3)
		{
			Switch = 0;
			lerpToSteer = false;
			Camera.main.SendMessage("EnableThisScript");
		}
	}
	public void Pause()
	{
		pausePanel.PlayForward();
		HideObjects ();
		isPaused = true;
		StartCoroutine (waitForAdds ());
	}

	/// <summary>
	/// The ad is shown one second after the pause panel starts opening.
	/// </summary>
	IEnumerator waitForAdds()
	{	
		yield return new WaitForSeconds (1f);
		Adds.Adds();
	}
	
	public void Resume()
	{
		pausePanel.PlayReverse ();
		ShowObjects ();
		isPaused = false;
	}

	private void HideObjects()
	{
		// The short delay and duration make the backdrop dim within one second; ShowObjects sets a
		// longer delay and duration after it starts the forward fade.
		TransitionSprite.delay = 0f;
		TransitionSprite.duration = 1f;
		TransitionSprite.from = 0.9f;
		TransitionSprite.PlayReverse ();
		Map.SetActive(false);
		SpeedoMeter.alpha = 0;
		TimeMeter.alpha = 0;
		Joystick.enabled = false;
		PauseButton.enabled = false;
		CameraSwitchButton.enabled = false;
	}

	private void ShowObjects()
	{
		TransitionSprite.PlayForward ();
		TransitionSprite.delay = 1f;
		TransitionSprite.duration = 2f;
		TransitionSprite.from = 1f;
		Map.SetActive(true);
		SpeedoMeter.alpha = 1;
		TimeMeter.alpha = 1;
		Joystick.enabled = true;
		PauseButton.enabled = true;
		CameraSwitchButton.enabled = true;
	}

	
	public void MainMenu()
	{
		Application.LoadLevel (0);	
	}

	public void Yes()
	{
		Application.Quit ();	
	}
	
	public void No()
	{
		QuitPanel.PlayReverse ();
		ShowObjects ();
		isPaused = false;
	}

	public void nextLevel()
	{
		// Loads the next build index; the button that calls this is turned off on index 7.
		Application.LoadLevel(Application.loadedLevel + 1);
	}
	
	public void Respawn()
	{
		// Lifts the player 5 units, turns its heading 5 degrees and zeroes its roll so it lands
		// upright.
		Player.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y + 5f ,Player.transform.position.z);
		Player.transform.localEulerAngles = new Vector3(Player.transform.localEulerAngles.x, Player.transform.localEulerAngles.y+5f, 0f); 
	}

	/// <summary>
	/// Each of these buttons opens a store page in the platform's browser or store app.
	/// </summary>
	public void BirdHunter()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.birdhunter&hl=en");
	}
	public void TankGame()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tankwar&hl=en");
	}
	public void AirSpace()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.airjets&hl=en");
	}
	public void Heligame()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.helistrike&hl=en");
	}
}
