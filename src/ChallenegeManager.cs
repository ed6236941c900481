/*
 * Drives a timed challenge from one countdown, timer, which starts at 2 in Awake and falls every
 * frame without limit. Update checks it against fixed windows to play the intro transition, pan
 * the secondary camera and hand over to gameplay. Once timer passes -12, a second countdown,
 * GameTimer, runs while the level is incomplete and UIManager is not paused. GameTimer going below
 * 0 hides the HUD and flags LevelFinsh, and going below -5 shows the game-over panel. LevelFinsh
 * stops the countdown by setting levelComplete.
 */
using UnityEngine;

public class ChallenegeManager : MonoBehaviour {

    /// <summary>
    /// Static, so it is shared by every instance; Introduction sets GameTimer to 100 only while
    /// this is 0.
    /// </summary>
    public static float ChallengeTimer =0;

    public GameObject Joystick,MainCamera,SecondaryCamera;


    public UIPanel SpeedoMeter,TimerMeter;

    public UISprite Pause;

    public TweenScale InstructionLabel;
    public UILabel TimerForGame;
    public TweenAlpha TranstionSprite;
    public Transform TargetPositionForSecondaryCamera;

    public GameObject Passengers;
    public GameObject Map;

    public float timer;
    public TweenAlpha BorderSprite;
    public float GameTimer;

    public UISprite SwitchCamera;

    public bool levelComplete;
    float speed;
    public GameObject SpeedoMeterNeedle;
    float timerNeedle;

    public UIPanel PausePanel;

    

	void Awake () {
        isFailedAdd = false;
        speed = 3;
        levelComplete = false;
        TimerForGame.text = "100";
        // The intro schedule counts from here: the instruction label plays 2 to 3 seconds after
        // Awake, and gameplay starts 10 seconds after Awake.
        timer = 2f;
        HideObjects();
        timerNeedle = 100;

    }
	void Start () {
        GameOverPanel = GameObject.Find("LevelUnScuessfullPanel").GetComponent<TweenScale>(); 
       
        Introduction();
	}
	
   
	void Update () {
        timer -= Time.deltaTime;
        
        // for transition
        
            if (timer > 0)
            {
                TranstionSprite.PlayForward();
            }
        

            if (timer < 0 && timer > -1)
            {
                InstructionLabel.PlayForward();

            }




            // From 1 second after Awake, each frame moves the camera a deltaTime fraction of the
            // remaining distance, so it eases toward the target.
            if (timer < 1)
            {
                SecondaryCamera.transform.position = Vector3.Lerp(SecondaryCamera.transform.position, TargetPositionForSecondaryCamera.position, Time.deltaTime);
            }

            if (timer < -5 && timer >= -8f)
            {
                TranstionSprite.PlayReverse();
                InstructionLabel.PlayReverse();

            }

            if (timer < -8 && timer >= -11)
            {
                TranstionSprite.PlayForward();
                // Called on every frame during the three seconds that timer spends between -8 and
                // -11.
                GamePlayEntrance();

            }
       

    
        
		if(timer < -12 && !levelComplete  && FindObjectOfType<UIManager>().isPaused == false){
               GameTimer -= Time.deltaTime;
               TimerForGame.text = string.Empty + Mathf.Round(GameTimer);
               // The needle angle is minus speed, rounded. Speed starts at 3 and falls 2.78 per
               // second, so after 10 seconds it is -24.8 and the needle sits at 25 degrees.
               SpeedoMeterNeedle.transform.localEulerAngles = new Vector3(0, 0, Mathf.Round(-speed));
               speed -= Time.deltaTime*2.78f;
              
        }
		
		
        // The countdown above keeps running, so this block repeats on each frame while GameTimer
        // is between 0 and -4. It does not set levelComplete.
        if ( GameTimer < 0 && GameTimer > -4) {
			FindObjectOfType<UIManager>().Switch = 3;
			FindObjectOfType<UIManager>().lerpToSteer = true;
			Camera.main.SendMessage("disableThisScript");
            TranstionSprite.delay = 0f;
            TranstionSprite.from = 0.9f;
            HideObjects();
			FindObjectOfType<LevelFinsh>().LevelCompleteFinshed = true;
		}
        
        
        //level fail
        
		if (GameTimer < -5) {
            // This block runs on every frame after GameTimer passes -5, and the flag keeps the ad
            // call to a single one.
            if (isFailedAdd == false)
            {
                isFailedAdd = true;
                FindObjectOfType<AddsCalling>().Adds();
            }
            TranstionSprite.PlayReverse();

            GameOverPanel.PlayForward();
		}

		
		
	}

    public void Introduction()
    {
      
        // When ChallengeTimer is not 0, GameTimer keeps the value it already has.
        if (ChallengeTimer == 0)
        {
            GameTimer = 100;

        }
  
    }

    //To hide the objects during the time of introduction and level complete
    public void HideObjects()
    {
        Joystick.GetComponent<TouchController>().enabled = false;
        Map.SetActive(false);
        SpeedoMeter.alpha = 0;
        TimerMeter.alpha = 0;
        Pause.enabled = false;
        TimerForGame.enabled = false;
        SwitchCamera.enabled = false;
    }

    //show the objects for the game play

    public  void GamePlayEntrance()
    {
        
        BorderSprite.PlayForward();
        MainCamera.GetComponent<Camera>().enabled = true;
        SecondaryCamera.GetComponent<Camera>().enabled = false;
        SpeedoMeter.alpha = 1;
        TimerMeter.alpha = 1;
        Pause.enabled = true;
        Map.SetActive(true);
        Joystick.GetComponent<TouchController>().enabled = true;
        Passengers.SetActive(false);
        TimerForGame.enabled = true;
        SwitchCamera.enabled = true;
        

    }

    private TweenScale GameOverPanel;
    bool isFailedAdd;
}
