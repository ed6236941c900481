using System.Linq;
using Facebook;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, numbered as in the jobs list.</summary>
public class JobTests
{
	[Fact]
	public void Job01_MenuStartAndCamera_StartsInTheRangesThenEases()
	{
		// Built by hand instead of through Play.Menu, so only one frame has run when the camera is
		// read and its Awake position can be worked back.
		Engine.Reset();
		Scenes.Register();
		Engine.Load(0);
		Play.Step();
		var menu = Play.Get<MainMenuManger>();
		var camera = Camera.main.transform;
		var target = Play.Get<MainMenuCam>().target.position;
		// The first step's Update has already moved the camera 2% of the way from where Awake put it.
		var start = (camera.position - target * 0.02f) / 0.98f;
		// The recovered start must fall inside the menu's limits on every axis.
		Assert.InRange(start.x, menu.Xmin, menu.Xmax);
		Assert.InRange(start.y, menu.Ymin, menu.Ymax);
		Assert.InRange(start.z, menu.Zmin, menu.Zmax);
		// Each step closes 2% of the remaining gap: a gap of 10 becomes 9.8 after the next step,
		// compared to 3 decimals.
		float distance = (target - camera.position).magnitude;
		Play.Step();
		Assert.Equal(distance * 0.98f, (target - camera.position).magnitude, 3);
	}

	[Fact]
	public void Job02_MenuNavigationAndQuit_PlaysThePanelsAndQuits()
	{
		Play.Menu();
		// Pairs of a button to press and the panels the shown text must end with; an empty entry
		// means the text ends right after "played forward: ".
		string[] pressesAndPanels =
		{
			"Play", "MainMenu, ModesMenu", "Missions", "MainMenu, LevelsMenu", "Levelsback", "MainMenu, ModesMenu",
			"ModesBack", "", "SettingPanel", "MainMenu, SettingsPanel", "SettingBack", "", "Escape", "MainMenu, QuitPanel", "No", "",
		};
		// Steps by two so i is always a button and i + 1 its expected panels.
		for (int i = 0; i < pressesAndPanels.Length; i += 2)
		{
			Program.Press(pressesAndPanels[i]);
			Assert.EndsWith("played forward: " + pressesAndPanels[i + 1], Program.Shown());
		}
		// Yes on the quit panel, opened by Escape and closed by No, must record a quit.
		Program.Press("Yes");
		Assert.Contains("quit", Engine.Recorded);
	}

	[Fact]
	public void Job03_SoundOnOff_MutesEverySourceAndSwapsTheSprite()
	{
		Play.Menu();
		var sprite = Play.Get<MainMenuManger>().SoundSprite;
		// Each press of Sound flips the mute on the audio source and swaps the sprite between its
		// off and on names.
		Program.Press("Sound");
		Assert.True(Play.Get<AudioSource>().mute);
		Assert.Equal("sound off", sprite.spriteName);
		Program.Press("Sound");
		Assert.False(Play.Get<AudioSource>().mute);
		Assert.Equal("SOUND", sprite.spriteName);
	}

	[Fact]
	public void Job04_LoadAMission_TransitionThenTheBarFillsThenTheSceneLoads()
	{
		Play.Menu();
		var loading = Play.Get<LoadingScript>();
		Program.Press("One");
		// Pressing a mission plays the transition forward and the levels menu back before anything
		// loads.
		Assert.True(loading.transitionSprite.forward);
		Assert.False(loading.LevelsMenu.forward);
		// The progress bar must appear between 1.9 and 2.1 seconds after the press.
		Program.Run(1.9f);
		Assert.Null(GameObject.Find("Progressbar"));
		Program.Run(0.2f);
		Assert.NotNull(GameObject.Find("Progressbar"));
		var fills = new System.Collections.Generic.List<float>();
		// Records the fill each frame until scene 0 is left; the 100-frame cap ends the loop if
		// the load never happens.
		for (int i = 0; i < 100 && Application.loadedLevel == 0; i++)
		{
			fills.Add(loading.p1.fillAmount);
			Play.Step();
		}
		// At least one partial fill means the bar rises over several frames, and the last fill
		// seen before the load must be full.
		Assert.Contains(fills, f => f > 0 && f < 0.9f);
		Assert.Equal(1f, fills.Last());
		// Mission One loads scene 3.
		Assert.Equal(3, Application.loadedLevel);
	}

	[Theory]
	[InlineData("AITrafficeMode", 1)]
	[InlineData("FreeRoam", 2)]
	[InlineData("Two", 4)]
	[InlineData("Three", 5)]
	[InlineData("Four", 6)]
	[InlineData("Five", 7)]
	public void Job04_LoadAModeOrMission_EachButtonLoadsItsScene(string button, int level)
	{
		Play.Menu();
		Program.Press(button);
		// Three seconds covers the two-second wait seen in the single-mission test plus the load.
		Program.Run(3);
		Assert.Equal(level, Application.loadedLevel);
	}

	[Fact]
	public void Job05_OnePersistentObject_SurvivesAndTheMenusCopyGoes()
	{
		Play.Menu();
		// The copy made in scene 0 at start-up.
		var kept = Play.Get<DontDestroy>();
		Application.LoadLevel(1);
		Program.Run(0.1f);
		// It must survive the load into scene 1 as the same instance.
		Assert.Same(kept, Play.Get<DontDestroy>());
		Program.Press("MainMenu");
		Program.Run(0.1f);
		Assert.Equal(0, Application.loadedLevel);
		// Back in scene 0 the menu's new copy goes, so the first one remains the only one.
		Assert.Same(kept, Assert.Single(Object.FindObjectsOfType<DontDestroy>()));
	}

	[Fact]
	public void Job06_InterstitialAds_StartedOnceAndShownOnPause()
	{
		Play.Level(1);
		Program.Press("Pause");
		// Count matches by prefix, so this counts shows of the default placement.
		Assert.Equal(1, Play.Count("ad shown default"));
		Program.Press("MainMenu");
		Program.Run(0.1f);
		// Returning to the menu must not start the ad service or fetch again: each stays at one.
		Assert.Equal(1, Play.Count("ads started YOUR_HEYZAP_PUBLISHER_ID"));
		Assert.Equal(1, Play.Count("ad fetched default"));
	}

	[Fact]
	public void Job07_FacebookLoginAndShare_SharesTheStoreLinkAndAsksForThePicture()
	{
		Play.Menu();
		// One press logs in, shares the store page, asks for a 128-pixel profile picture and
		// leaves the settings panel played forward.
		Program.Press("LogInCheck");
		Assert.Contains("shared https://play.google.com/store/apps/details?id=com.example.helistrike&hl=en \"Play it\" \"Check Out Guys!!!\" http://share.example/helistrike", Engine.Recorded);
		Assert.Contains("asked /me/picture?width=128&height=128", Engine.Recorded);
		Assert.True(Play.Forward("SettingsPanel"));
	}

	[Fact]
	public void Job08_StoreLinks_OpenTheNamedStorePages()
	{
		Play.Menu();
		// The first open comes from the menu's developer page button.
		Program.Press("MoreGames");
		string[] games = { "BirdHunter", "TankGame", "AirSpace", "Heligame" }, ids = { "birdhunter", "tankwar", "airjets", "helistrike" };
		// Scenes 1 and 2 each carry the four game buttons.
		foreach (int level in new[] { 1, 2 })
		{
			Application.LoadLevel(level);
			Program.Run(0.1f);
			foreach (var game in games) Program.Press(game);
		}
		var opened = Engine.Recorded.Where(r => r.StartsWith("opened ")).ToList();
		Assert.Equal("opened https://play.google.com/store/apps/developer?id=Example+Studio", opened[0]);
		// Eight opens follow, the four games twice in press order; i % 4 picks the id, so i = 5 is
		// the second game pressed in scene 2.
		for (int i = 0; i < 8; i++)
			Assert.Equal($"opened https://play.google.com/store/apps/details?id=com.example.{ids[i % 4]}&hl=en", opened[i + 1]);
	}

	[Fact]
	public void Job09_TrafficCarDriving_SteersToItsWaypointDrivesAndTakesTheNext()
	{
		Play.Level(1);
		var car = Play.Get<CarAI>();
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		car.transform.position = new Vector3(-20, 0.75f, 20);
		Play.Step();
		// The path's first point, (0, 0, 50), lies 20 right and 30 ahead.
		Assert.Equal(20f * 20 / new Vector3(20, 0, 30).magnitude, car.frontLeft.steerAngle, 3);
		// Below top speed the rear wheels get the full torque.
		Assert.Equal(car.maxTorque, car.rearLeft.motorTorque);
		Assert.Equal(0, car.wayPointsIncrement);
		// Moved 15 units short of the waypoint, the car counts it as reached and takes the next
		// one.
		car.transform.position = new Vector3(0, 0.75f, 35);
		// Wheel rpm worth one unit over maxSpeed cuts the motor torque to zero.
		Program.SetRpm(Play.Rpm(car.maxSpeed + 1));
		Play.Step();
		Assert.Equal(1, car.wayPointsIncrement);
		Assert.Equal(0f, car.rearLeft.motorTorque);
		// NotInRange brakes the rear wheels with 500 and takes their torque away.
		car.NotInRange();
		Assert.Equal(500f, car.rearRight.brakeTorque);
		Assert.Equal(0f, car.rearRight.motorTorque);
	}

	[Fact]
	public void Job10_WheelVisuals_SitOnTheGroundSpinAndSteer()
	{
		Play.Level(2);
		var wheel = Play.Get<WheelAI>();
		// At start the wheel visual sits at height 0.5.
		Assert.Equal(0.5f, wheel.transform.position.y, 3);
		// Raising the collider 5 units and spinning it at 60 rpm must move and turn the visual on
		// the next step.
		wheel.wheelCollider.transform.position += new Vector3(0, 5, 0);
		wheel.wheelCollider.rpm = 60;
		Play.Step();
		Assert.Equal(5.7f - 0.3f, wheel.transform.position.y, 3);
		// 60 rpm is 360 degrees a second, so 7.2 degrees is one fiftieth of a second of spin.
		Assert.Equal(7.2f, wheel.transform.localEulerAngles.x, 2);
		var car = Play.Get<CarAI>();
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		// Placed well left of the path so the front wheels take a non-zero steer.
		car.transform.position = new Vector3(-60, 0.75f, 20);
		Play.Step();
		Assert.NotEqual(0f, car.frontLeft.steerAngle);
		// The front visual yaws by the steer angle while the rear one keeps a yaw of 0.
		Assert.Equal(car.frontLeft.steerAngle, car.FourWheels[0].transform.localEulerAngles.y, 2);
		Assert.Equal(0f, car.FourWheels[1].transform.localEulerAngles.y, 2);
	}

	[Fact]
	public void Job11_SpeedGearAndNeedle_FollowTheWheelRpm()
	{
		// Level 1 turns the needle 2 degrees per unit of speed, level 3 turns it 1.2.
		foreach (var (level, degreesPerUnit) in new[] { (1, 2f), (3, 1.2f) })
		{
			Play.Level(level);
			Program.SetRpm(300);
			Program.Run(0.04f);
			var switching = Play.Get<VehicleSwitching>();
			Assert.Equal("2", switching.gearLabel.text);
			// 300 rpm gives 300 × 2π × 0.5 × 60 / 1000 ≈ 56.55 in speed, inside gear 2; the needle
			// then reads 360 − 113.1 ≈ 246.9 in level 1 and 360 − 67.86 ≈ 292.1 in level 3.
			Assert.Equal(360 - 300 * 2 * Mathf.PI * 0.5f * 60 / 1000 * degreesPerUnit, switching.needle.transform.localEulerAngles.z, 2);
		}
	}

	[Fact]
	public void Job12_SwitchVehicleAndView_HandsTheCarsToTheFollowCamera()
	{
		Play.Level(1);
		var follow = Play.Get<CameraFollow>();
		var cars = GameObject.Find("TrafficCars").transform;
		// SwitchVehicle moves the follow target along the TrafficCars children; the second press
		// comes back to the first.
		Program.Press("SwitchVehicle");
		Assert.Same(cars.GetChild(1), follow.target);
		Program.Press("SwitchVehicle");
		Assert.Same(cars.GetChild(0), follow.target);
		// CameraSwitching disables the follow camera and puts the camera on the current car's
		// first child; the next press re-enables it.
		Program.Press("CameraSwitching");
		Assert.False(follow.enabled);
		Play.Near(cars.GetChild(0).GetChild(0).position, Camera.main.transform.position);
		Program.Press("CameraSwitching");
		Assert.True(follow.enabled);
		// Switching vehicle while in the car view must leave the follow camera enabled.
		Program.Press("CameraSwitching");
		Program.Press("SwitchVehicle");
		Assert.True(follow.enabled);
	}

	[Fact]
	public void Job13_TrafficHud_ShowsAfterASecondPausesResumesAndQuits()
	{
		Play.Menu();
		Application.LoadLevel(1);
		// The HUD stays hidden for about a second after the load: hidden at 0.9 seconds, shown at
		// 1.1.
		Program.Run(0.9f);
		var hud = Play.Get<AITrafficModeUI>();
		Assert.Equal(0f, hud.SpeedoMeter.alpha);
		Assert.False(hud.PauseSprite.enabled);
		Program.Run(0.2f);
		Assert.Equal(1f, hud.SpeedoMeter.alpha);
		Assert.True(hud.PauseSprite.enabled);
		// Pause opens the pause panel and hides the speedometer.
		Program.Press("Pause");
		Assert.True(hud.pausePanel.forward);
		Assert.Equal(0f, hud.SpeedoMeter.alpha);
		// Escape is ignored while paused.
		Program.Press("Escape");
		Assert.False(hud.QuitPanel.forward);
		Program.Press("Resume");
		Assert.False(hud.pausePanel.forward);
		Assert.Equal(1f, hud.SpeedoMeter.alpha);
		Program.Press("Escape");
		Assert.True(hud.QuitPanel.forward);
		Program.Press("No");
		Assert.False(hud.QuitPanel.forward);
		Program.Press("Yes");
		Assert.Contains("quit", Engine.Recorded);
		// Restart reloads scene 1 with a new HUD instance.
		Program.Press("Restart");
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotSame(hud, Play.Get<AITrafficModeUI>());
		Program.Press("MainMenu");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void Job14_BusHud_CamerasPauseQuitLevelsAndRespawn()
	{
		Play.Level(2);
		var ui = Play.Get<UIManager>();
		var follow = Play.Get<CameraFollow>();
		var camera = Camera.main.transform;
		// The first CameraSwitch moves the camera to the steering seat, the second to the bus
		// front.
		Program.Press("CameraSwitch");
		Assert.False(follow.enabled);
		Play.Near(ui.SteerPosition.position, camera.position);
		Program.Press("CameraSwitch");
		Play.Near(ui.BusFront.position, camera.position);
		float distance = (ui.SteerPosition.position - camera.position).magnitude;
		// The third press eases back toward the steering seat, leaving 98% of the gap.
		Program.Press("CameraSwitch");
		Assert.Equal(distance * 0.98f, (ui.SteerPosition.position - camera.position).magnitude, 3);
		// The fourth wraps Switch back to 0 and hands the camera back to the follow script.
		Program.Press("CameraSwitch");
		Assert.Equal(0, ui.Switch);
		Assert.True(follow.enabled);

		Program.Press("Pause");
		Assert.True(Play.Forward("GamePausedPanel"));
		// Pause also disables the joystick, and Resume turns it back on.
		Assert.False(ui.Joystick.enabled);
		Program.Press("Resume");
		Assert.False(Play.Forward("GamePausedPanel"));
		Assert.True(ui.Joystick.enabled);
		Program.Press("Escape");
		Assert.True(Play.Forward("GameQuitPanel"));
		Program.Press("No");
		Assert.False(Play.Forward("GameQuitPanel"));
		Program.Press("Yes");
		Assert.Contains("quit", Engine.Recorded);

		var bus = GameObject.FindGameObjectWithTag("MainObject").transform;
		// A tilted bus at yaw 90 and roll 30.
		bus.localEulerAngles = new Vector3(0, 90, 30);
		Program.Press("Respawn");
		// Respawn lifts the bus to height 6 and clears the tilt: (0, 90, 30) becomes (0, 95, 0).
		Assert.Equal(6f, bus.position.y, 3);
		Play.Near(new Vector3(0, 95, 0), bus.localEulerAngles);
		// From scene 2, nextLevel goes to scene 3, and Restart reloads that same scene.
		Program.Press("nextLevel");
		Assert.Equal(3, Application.loadedLevel);
		Program.Press("Restart");
		Assert.Equal(3, Application.loadedLevel);
		Program.Press("MainMenu");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void Job15_MissionCountdown_RunsFrom100StopsWhilePausedAndFails()
	{
		Play.Level(3);
		var challenge = Play.Get<ChallenegeManager>();
		Program.Run(14.5f);
		// 14.5 seconds in, the countdown label reads 99.
		Assert.Equal("99", challenge.TimerForGame.text);
		Program.Press("Pause");
		// GameTimer must not change while paused.
		float frozen = challenge.GameTimer;
		Program.Run(1);
		Assert.Equal(frozen, challenge.GameTimer);
		Program.Press("Resume");
		// Running the remaining time plus half a second runs out the clock: Switch goes to 3, the
		// follow camera stops and the timer meter hides.
		Program.Run(frozen + 0.5f);
		Assert.Equal(3, Play.Get<UIManager>().Switch);
		Assert.False(Play.Get<CameraFollow>().enabled);
		Assert.Equal(0f, challenge.TimerMeter.alpha);
		// The failure panel waits: not forward yet, forward 5 seconds later.
		Assert.False(Play.Forward("LevelUnScuessfullPanel"));
		Program.Run(5);
		Assert.True(Play.Forward("LevelUnScuessfullPanel"));
	}

	[Fact]
	public void Job16_MissionComplete_WhenTheBusEntersTheFinish()
	{
		Play.Level(3);
		// Fifteen seconds puts the mission past its intro so the countdown is running.
		Program.Run(15);
		var finish = Play.Get<LevelFinsh>();
		var challenge = Play.Get<ChallenegeManager>();
		GameObject.FindGameObjectWithTag("Player").transform.position = finish.transform.position;
		// Entering the finish shows an ad on that same step.
		Play.Step();
		Assert.Equal(1, Play.Count("ad shown default"));
		float time = challenge.GameTimer;
		Assert.False(Play.Forward("LevelScuessfullPanel"));
		// The timer stays frozen at the entry value, and the success panel plays forward only
		// about a second later.
		Program.Run(1.1f);
		Assert.Equal(time, challenge.GameTimer);
		Assert.True(Play.Forward("LevelScuessfullPanel"));
		Assert.Equal("Challenge Complete", finish.InstructionLabel.text);
		Assert.Equal(0f, challenge.TimerMeter.alpha);
		// Completion also hides the timer meter and disables touch control.
		Assert.False(Play.Get<TouchController>().enabled);
		// After completion, Escape no longer opens the quit panel.
		Program.Press("Escape");
		Assert.False(Play.Forward("GameQuitPanel"));
	}

	[Fact]
	public void Job17_MinimapViewport_CoversTheCornerPoints()
	{
		Play.Level(2);
		Program.Run(11);
		var camera = Play.Get<UIViewport>().GetComponent<Camera>();
		// The corners lie 3 units apart each way, 72 pixels a unit on a 1280 by 720 screen.
		Assert.Equal(3 * 72 / 1280f, camera.rect.width, 4);
		// Height is 3 × 72 / 720 = 0.3 of the screen; width is 216 / 1280 ≈ 0.169.
		Assert.Equal(0.3f, camera.rect.height, 4);
		Assert.Equal(0.3f, camera.orthographicSize, 4);
	}

	[Fact]
	public void Job18_TrafficList_HoldsTheTrafficCarsAtStart()
	{
		Play.Level(2);
		// Traffic must hold exactly the one object named Car.
		Assert.Equal(new[] { GameObject.Find("Car") }, Play.Get<BusRange>().Traffic);
	}
}
