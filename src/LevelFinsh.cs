/*
 * Ends a challenge when a collider tagged Player enters this trigger. It shows one ad, reverses
 * the transition fade, and sets levelComplete on the Joystick's ChallenegeManager, which stops
 * that manager's countdown. A coroutine waits one second, then hides the HUD and plays the success
 * panel. Start needs the two named objects and a Player-tagged object with two levels of parents.
 */
using UnityEngine;
using System.Collections;

public class LevelFinsh : MonoBehaviour {

    public GameObject Joystick;
    public UIPanel SpeedoMeter,TimerMeter;
    public UISprite Pause;
    public GameObject Map;
    public TweenAlpha TranstionSprite;
    public UILabel GameTimerLabel;

    public UILabel InstructionLabel;

    private TweenScale LevelComplete;

    private UISprite cameraSwitch;

    public bool LevelCompleteFinshed;

    GameObject Player;


    public GameObject DirectionSprite;


    /// <summary>
    /// Keeps the ad to a single call even if the player enters the trigger again.
    /// </summary>
    bool isCompleteAdd;
	// Use this for initialization
	void Start () {
        isCompleteAdd = false;

        LevelCompleteFinshed = false;
        LevelComplete = GameObject.Find("LevelScuessfullPanel").GetComponent<TweenScale>();
        cameraSwitch = GameObject.Find("CameraSwitchButton").GetComponent<UISprite> ();

        Player = GameObject.FindGameObjectWithTag("Player").transform.parent.parent.gameObject;

	}
	
	// Update is called once per frame
	void Update () {
	
	}


    void OnTriggerEnter(Collider collide)
    {
        if (collide.gameObject.tag == "Player")
        {
            if (isCompleteAdd == false)
            {
                isCompleteAdd = true;
                FindObjectOfType<AddsCalling>().Adds();
            }
            LevelCompleteFinshed = true;
            TranstionSprite.delay = 0f;
            TranstionSprite.from = 0.9f;
            TranstionSprite.PlayReverse();         
            StartCoroutine(MissionComplete());
            Joystick.GetComponent<ChallenegeManager>().levelComplete = true;
        }
    }



    IEnumerator MissionComplete()
    {
        // Each entry by the player starts its own coroutine, so these steps run again one second
        // after every entry.
        yield return new WaitForSeconds(1f);
        Map.SetActive(false);
        TimerMeter.alpha = 0;
        Pause.alpha = 0;
        cameraSwitch.enabled = false;
        LevelComplete.PlayForward();
        InstructionLabel.text = "Challenge Complete";
        InstructionLabel.GetComponent<TweenScale>().PlayForward();
        GameTimerLabel.alpha = 0;
        SpeedoMeter.alpha = 0;
        Joystick.GetComponent<TouchController>().enabled = false;
    }
}
