/*
 * Checks the edge cases under the jobs: car sensor weighting, waypoint wrap, stall recovery, gear
 * band edges, the mission intro timeline, sound and ad state, the last mission and a refused
 * Facebook login. Each test boots through Play.Level or Play.Menu, then drives time and presses as
 * JobTests does.
 */
using Facebook;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the jobs rest on; each name says the job it belongs to.</summary>
public class RuleTests
{
	/// <summary>Puts a box in the scene for one step and gives the steer angle the car chose.</summary>
	static float SteerWithBox(CarAI car, Vector3 at, Vector3 size, string tag = "Untagged")
	{
		// The box is created, stepped once and destroyed, so the next call starts without it; the
		// steer returned is the one chosen while the box was there.
		var box = new GameObject("Obstacle") { tag = tag };
		box.transform.position = at;
		box.AddComponent<Collider>().size = size;
		Play.Step();
		Object.Destroy(box);
		return car.frontLeft.steerAngle;
	}

	/// <summary>
	/// Boxes at x ±2 and z 8 steer 10 away, ones farther out at x ±4 steer 5, and ones beside the
	/// car at x ±3.5 and z 0 steer 5 away; a box on the right gives a negative steer, and a box
	/// tagged Scene is ignored, leaving 0.
	/// </summary>
	[Theory]
	[InlineData(2, 8, "Untagged", -10)]
	[InlineData(4, 8.46f, "Untagged", -5)]
	[InlineData(-2, 8, "Untagged", 10)]
	[InlineData(-4, 8.46f, "Untagged", 5)]
	[InlineData(3.5f, 0, "Untagged", -5)]
	[InlineData(-3.5f, 0, "Untagged", 5)]
	[InlineData(0, 8, "Scene", 0)]
	public void Job09_CarAISensors_WeighEachHitBySide(float x, float z, string tag, float steer)
	{
		Play.Level(1);
		var car = Play.Get<CarAI>();
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		Assert.Equal(steer, SteerWithBox(car, new Vector3(x, 0.75f, z), new Vector3(1, 1, 1), tag), 3);
	}

	[Fact]
	public void Job09_CarAI_ObstacleMetByTheCentreRayAloneIsSteeredAround()
	{
		Play.Level(1);
		var car = Play.Get<CarAI>();
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		// Met on its near face, whose normal has x 0: the tie goes right, and the car brakes.
		Assert.Equal(10f, SteerWithBox(car, new Vector3(0, 0.75f, 8), new Vector3(1, 1, 1)));
		Assert.Equal(car.maxBrakes, car.rearLeft.brakeTorque);
		// Heading 60 degrees right, the centre ray meets the box's left face (normal x -1): the tie goes left.
		car.transform.rotation = Quaternion.AngleAxis(60, new Vector3(0, 1, 0));
		Assert.Equal(-10f, SteerWithBox(car, new Vector3(6.93f, 0.75f, 4), new Vector3(1, 1, 2)));
	}

	[Fact]
	public void Job09_CarAI_SteersToTheLastWaypointBeforeWrapping()
	{
		Play.Level(1);
		var car = Play.Get<CarAI>();
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		// Places the car 5 units behind each waypoint in turn; each step advances the index by
		// one, wrapping to 0 after the last.
		for (int i = 0; i < car.wayPoints.Length; i++)
		{
			car.transform.position = car.wayPoints[i].position + new Vector3(0, 0.75f, -5);
			Play.Step();
			Assert.Equal((i + 1) % car.wayPoints.Length, car.wayPointsIncrement);
			// Just before the wrap, an extra step checks that the car steers to the last waypoint
			// at maxSteer × x over the horizontal distance.
			if (i == car.wayPoints.Length - 2)
			{
				Play.Step();
				var last = car.wayPoints[i + 1].position - car.transform.position;
				Assert.Equal(car.maxSteer * last.x / new Vector3(last.x, 0, last.z).magnitude, car.frontLeft.steerAngle, 3);
			}
		}
	}

	[Fact]
	public void Job09_CarAI_StalledReversesWithInvertedSteeringThenRespawns()
	{
		Play.Level(1);
		var car = Play.Get<CarAI>();
		var box = new GameObject("Obstacle");
		// A box ahead and to the left blocks the car.
		box.transform.position = new Vector3(-2, 0.75f, 8);
		box.AddComponent<Collider>();
		Program.Run(2.8f);
		Assert.False(car.reversing);
		// At 2.8 seconds the car still drives forward, steering right, away from the box.
		Assert.Equal(10f, car.frontLeft.steerAngle);
		Program.Run(0.2f);
		// By 3 seconds it counts as stalled and reverses, with the steer inverted and the torque
		// negated.
		Assert.True(car.reversing);
		Assert.Equal(-10f, car.frontLeft.steerAngle);
		Assert.Equal(-car.maxTorque, car.rearLeft.motorTorque);
		Program.Run(2);
		// Reversing has ended by 5 seconds.
		Assert.False(car.reversing);
		Program.Run(4.7f);
		// At 9.7 seconds the car still sits at (0, 0.75, 0); by 10 seconds it has respawned at the
		// first waypoint, raised to height 5.
		Play.Near(new Vector3(0, 0.75f, 0), car.transform.position);
		Program.Run(0.3f);
		Play.Near(new Vector3(0, 5, 50), car.transform.position);
	}

	[Fact]
	public void Job11_GearBands_AtTheirEdges()
	{
		// Each pair is a speed turned into rpm and the gear label it must show; levels 1 and 3 use
		// different bands, and a speed of −2.1 shows R in both.
		foreach (var (level, bands) in new[]
		{
			(1, new (float, string)[] { (-2.1f, "R"), (-1.9f, "0"), (2.1f, "1"), (29.9f, "1"), (30.1f, "2"), (60.1f, "3"), (90.1f, "4") }),
			(3, new (float, string)[] { (-2.1f, "R"), (1.9f, "0"), (2.1f, "1"), (119.9f, "4"), (150.1f, "4"), (120.1f, "5") }),
		})
		{
			Play.Level(level);
			var label = Play.Get<VehicleSwitching>().gearLabel;
			foreach (var (speed, gear) in bands)
			{
				Program.SetRpm(Play.Rpm(speed));
				Program.Run(0.04f);
				Assert.Equal(gear, label.text);
			}
		}
	}

	[Fact]
	public void Job15_MissionTimeline_IntroStepsAtTheirTimes()
	{
		Play.Level(3);
		var challenge = Play.Get<ChallenegeManager>();
		// At 1.5 seconds only the transition has played forward, and the secondary camera is not
		// at z −60.
		Program.Run(1.5f);
		Assert.True(challenge.TranstionSprite.forward);
		Assert.False(challenge.InstructionLabel.forward);
		Assert.NotEqual(-60f, challenge.SecondaryCamera.transform.position.z);
		// The instruction shows by 2.5 seconds and, with the transition, is gone by 8.
		Program.Run(1);
		Assert.True(challenge.InstructionLabel.forward);
		Program.Run(5.5f);
		Assert.False(challenge.InstructionLabel.forward);
		Assert.False(challenge.TranstionSprite.forward);
		Assert.Null(GameObject.Find("Map"));
		// At 11 seconds the map appears, the passengers are gone, the timer meter shows, the
		// secondary camera is off and the clock stands at 100, falling below it by 14.
		Program.Run(3);
		Assert.NotNull(GameObject.Find("Map"));
		Assert.Null(GameObject.Find("Passengers"));
		Assert.Equal(1f, challenge.TimerMeter.alpha);
		Assert.False(challenge.SecondaryCamera.GetComponent<Camera>().enabled);
		Assert.Equal(100f, challenge.GameTimer);
		Program.Run(3);
		Assert.True(challenge.GameTimer < 100);
	}

	[Fact]
	public void Job03_SoundState_OutlivesAMenuReload()
	{
		Play.Menu();
		Program.Press("Sound");
		// Reloading scene 0 keeps the off sprite and the muted music source.
		Application.LoadLevel(0);
		Program.Run(0.1f);
		Assert.Equal("sound off", Play.Get<MainMenuManger>().SoundSprite.spriteName);
		Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().mute);
		Program.Press("Sound");
		Assert.Equal("SOUND", Play.Get<MainMenuManger>().SoundSprite.spriteName);
	}

	[Fact]
	public void Job06_Ads_BusPauseShowsTheAdOneSecondLater()
	{
		Play.Level(2);
		// In the bus scene the pause ad comes one second after the press, not on it.
		Program.Press("Pause");
		Assert.Equal(0, Play.Count("ad shown"));
		Program.Run(1);
		Assert.Equal(1, Play.Count("ad shown"));
	}

	[Fact]
	public void Job06_Ads_MissionCompleteAndFailedShowTheirAdOnce()
	{
		Play.Level(3);
		var player = GameObject.FindGameObjectWithTag("Player").transform;
		var finish = Play.Get<LevelFinsh>().transform.position;
		// The first entry shows the ad.
		player.position = finish;
		Play.Step();
		// A fresh fetch before entering the finish again still yields no second ad.
		HZInterstitialAd.fetch("default");
		player.position = new Vector3(0, 2, 0);
		Play.Step();
		player.position = finish;
		Play.Step();
		Assert.Equal(1, Play.Count("ad shown"));

		Play.Level(4);
		// In scene 4, 120 seconds lets the clock run out, and the failure shows one ad; a later
		// fetch and another second add none.
		Program.Run(120);
		Assert.Equal(1, Play.Count("ad shown"));
		HZInterstitialAd.fetch("default");
		Program.Run(1);
		Assert.Equal(1, Play.Count("ad shown"));
	}

	[Fact]
	public void Job14_NextLevel_DisabledOnlyInTheLastMission()
	{
		Play.Level(6);
		var button = GameObject.Find("NextLevel").GetComponent<UIButton>();
		// Enabled in scene 6; pressing it reaches scene 7, where it is disabled.
		Assert.True(button.isEnabled);
		Program.Press("nextLevel");
		Program.Run(0.1f);
		Assert.Equal(7, Application.loadedLevel);
		Assert.False(GameObject.Find("NextLevel").GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void Job07_Facebook_RefusedLoginBringsThePanelBackAndSharesNothing()
	{
		Play.Menu();
		// With the login refused, nothing is shared or asked, and the settings panel is still
		// played forward.
		FB.RefuseLogin = true;
		Program.Press("LogInCheck");
		Assert.DoesNotContain(Engine.Recorded, r => r.StartsWith("shared") || r.StartsWith("asked"));
		Assert.True(Play.Forward("SettingsPanel"));
	}
}
