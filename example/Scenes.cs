// The start's part of Unity: builds in code, for each scene index the scripts use, the objects, names,
// tags and field links that the scene's scripts read, and registers them with the engine stand-in.
// No scene files and no art: a blank object stands where a model or a sprite would.
using UnityEngine;

public static class Scenes
{
	/// <summary>0 main menu, 1 AI traffic, 2 free roam, 3 to 7 missions one to five.</summary>
	public static void Register()
	{
		// Engine.Load runs the builder for its index after destroying every object not kept, so
		// each load builds fresh objects; their Awake and Start wait for the next Engine.Step.
		Engine.Register(0, Menu);
		Engine.Register(1, Traffic);
		// Indexes 2 to 7 share one builder, so free roam and every mission start with the same
		// objects; Application.loadedLevel still tells them apart.
		for (int level = 2; level <= 7; level++) Engine.Register(level, Bus);
	}

	static void Menu()
	{
		// Every panel and sprite hangs under this root; it carries no UIPanel, so Program's alpha
		// product passes over it.
		var ui = Obj("UI Root");
		// MainCamera tags the object so Camera.main finds it; the target is a separate object, not
		// a child of the camera.
		MainCamera().AddComponent<MainMenuCam>().target = Obj("MenuCameraTarget", null, 0, 6, -12).transform;
		var menu = Obj("MainMenuManger").AddComponent<MainMenuManger>();
		menu.MainMenu = Add<TweenScale>("MainMenu", ui);
		menu.ModesMenu = Add<TweenScale>("ModesMenu", ui);
		menu.LevelsMenu = Add<TweenScale>("LevelsMenu", ui);
		menu.Quitpanel = Add<TweenScale>("QuitPanel", ui);
		menu.SettingPanels = Add<TweenScale>("SettingsPanel", ui);
		menu.SoundSprite = Sprite("SOUND", ui);
		Obj("Music").AddComponent<AudioSource>();
		menu.Xmin = -20; menu.Xmax = 20; menu.Ymin = 2; menu.Ymax = 12; menu.Zmin = -40; menu.Zmax = -20;
		var loading = Obj("Loading").AddComponent<LoadingScript>();
		// The loader gets the very TweenScale components the menu holds, so either script playing
		// one moves the same panel.
		loading.ModesMenu = menu.ModesMenu;
		loading.LevelsMenu = menu.LevelsMenu;
		loading.Progressbar = Obj("Progressbar", ui);
		loading.p1 = Sprite("progress", loading.Progressbar);
		// Starts transparent, from 0, and turns opaque when played forward; the game scenes' fades
		// run the other way, from 1 to 0.
		loading.transitionSprite = Fade("TransitionSprite", ui, 0, 1);
		Obj("FacebookHolder").AddComponent<FacebookHolder>();
		// Survives the next Engine.Load only if one of its scripts marks it with
		// DontDestroyOnLoad; otherwise it is destroyed like the rest.
		var persistent = Obj("Persistent");
		persistent.AddComponent<DontDestroy>();
		persistent.AddComponent<AddsCalling>();
		persistent.AddComponent<AudioSource>();
	}

	static void Traffic()
	{
		var ui = Obj("UI Root");
		Ground();
		var cars = Obj("TrafficCars");
		var path = Path(0);
		Car("Car1", cars, path, 0);
		// Both cars follow the same path; Car2 starts 40 units to the side of it.
		Car("Car2", cars, path, 40);
		var hud = Obj("AITrafficModeUI").AddComponent<AITrafficModeUI>();
		// GetChild(0) is Car1, since the parent setter appends each child in creation order; the
		// follow camera starts on it.
		hud.SpeedoMeter = Gauges(ui, cars, cars.transform.GetChild(0));
		hud.pausePanel = Add<TweenScale>("PausePanel", ui);
		hud.QuitPanel = Add<TweenScale>("QuitPanel", ui);
		hud.TransitionSprite = Fade("TransitionSprite", ui, 1, 0);
		hud.CamView = Sprite("CameraView", ui);
		hud.VehicleSwitch = Sprite("VehicleSwitch", ui);
		hud.PauseSprite = Sprite("Pause", ui);
	}

	/// <summary>Free roam and the five missions share one layout.</summary>
	static void Bus()
	{
		var ui = Obj("UI Root");
		Ground();
		// One traffic car, with its path moved 40 units left of the bus's start.
		Car("Car", Obj("TrafficCars"), Path(-40), -40);
		var bus = Obj("Bus", null, 0, 1, 0);
		bus.tag = "MainObject";
		// Wheels returns colliders and wheel objects in the same order, so index i pairs each
		// wheel with its own collider.
		var colliders = Wheels(bus, out var wheels);
		for (int i = 0; i < 4; i++)
		{
			wheels[i].AddComponent<WheelAI>().wheelCollider = colliders[i];
			wheels[i].AddComponent<WheelMoving>().collier = colliders[i];
		}
		// colliders[1] is the rear-left wheel in Wheels' order.
		bus.AddComponent<PlayerBusSpeed>().rearLeft = colliders[1];
		// PlayerBox sits two levels down, under Body; its box, 2.5 wide, 3 high and 10 long, is
		// what the finish trigger tests.
		var player = Obj("PlayerBox", Obj("Body", bus), 0, 2, 0);
		player.tag = "Player";
		player.AddComponent<Collider>().size = new Vector3(2.5f, 3, 10);
		bus.AddComponent<BusRange>();
		var speedo = Gauges(ui, bus, bus.transform);
		// Left untagged, so Camera.main keeps returning the camera Gauges made above, which the
		// challenge wiring below reads.
		var secondary = Obj("SecondaryCamera", null, 0, 40, -60);
		secondary.AddComponent<Camera>();

		var timer = Add<UIPanel>("TimerMeter", ui);
		// The timer label hangs under the TimerMeter panel, so its shown alpha is its own times
		// the panel's.
		var timerLabel = Add<UILabel>("GameTimer", timer.gameObject);
		var pause = Sprite("Pause", ui);
		var cameraSwitch = Sprite("CameraSwitchButton", ui);
		var instruction = Add<UILabel>("Instruction", ui);
		instruction.text = "Drive the bus to the finish";
		var fade = Fade("TransitionSprite", ui, 1, 0);
		var map = Obj("Map", ui);
		var viewport = Add<UIViewport>("MapCamera", map);
		viewport.gameObject.AddComponent<Camera>();
		viewport.topLeft = Obj("MapTopLeft", ui, 6, 4, 0).transform;
		viewport.bottomRight = Obj("MapBottomRight", ui, 9, 1, 0).transform;

		var joystick = Obj("Joystick");
		var touch = joystick.AddComponent<TouchController>();
		var challenge = joystick.AddComponent<ChallenegeManager>();
		challenge.Joystick = joystick;
		challenge.MainCamera = Camera.main.gameObject;
		challenge.SecondaryCamera = secondary;
		challenge.SpeedoMeter = speedo;
		challenge.TimerMeter = timer;
		challenge.Pause = pause;
		// The instruction object gets a TweenScale for the challenge script, while the finish
		// script is handed the UILabel on that same object.
		challenge.InstructionLabel = instruction.gameObject.AddComponent<TweenScale>();
		challenge.TimerForGame = timerLabel;
		challenge.TranstionSprite = fade;
		challenge.TargetPositionForSecondaryCamera = Obj("FlyoverTarget", null, 0, 20, 40).transform;
		challenge.Passengers = Obj("Passengers");
		challenge.Map = map;
		challenge.BorderSprite = Fade("Border", ui, 0, 1);
		challenge.SwitchCamera = cameraSwitch;
		// This needle hangs under the timer panel, apart from the Needle that Gauges puts under
		// the speedometer.
		challenge.SpeedoMeterNeedle = Obj("TimerNeedle", timer.gameObject);

		var manager = Obj("UIManager").AddComponent<UIManager>();
		// Obj sets world positions and the stub moves no child with its parent, so these points
		// are placed for the bus at (0, 1, 0).
		manager.SteerPosition = Obj("SteerPosition", bus, 0.8f, 2.5f, 4).transform;
		manager.BusFront = Obj("BusFront", bus, 0, 2, 6).transform;
		manager.Map = map;
		manager.TimeMeter = timer;
		manager.SpeedoMeter = speedo;
		manager.Joystick = touch;
		manager.PauseButton = pause;
		manager.CameraSwitchButton = cameraSwitch;
		// These objects get no field link here, so only a search by name or a message from another
		// script reaches them.
		Add<TweenScale>("GamePausedPanel", ui);
		Add<TweenScale>("GameQuitPanel", ui);
		Add<UIButton>("NextLevel", ui);
		Add<TweenScale>("LevelScuessfullPanel", ui);
		Add<TweenScale>("LevelUnScuessfullPanel", ui);

		// Trigger test, worked: with PlayerBox at (0, 2, z) the boxes overlap when |2.5 − 2| <
		// 3.5, |0| < 7.25 and |300 − z| < 7, so OnTriggerEnter fires once its centre passes z 293.
		// The ground, 3 below the finish centre against a half-height sum of 2.5, never touches
		// it.
		var finish = Obj("Finish", null, 0, 2.5f, 300);
		var box = finish.AddComponent<Collider>();
		box.size = new Vector3(12, 4, 4);
		box.isTrigger = true;
		var end = finish.AddComponent<LevelFinsh>();
		end.Joystick = joystick;
		end.SpeedoMeter = speedo;
		end.TimerMeter = timer;
		end.Pause = pause;
		end.Map = map;
		end.TranstionSprite = fade;
		end.GameTimerLabel = timerLabel;
		end.InstructionLabel = instruction;
	}

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		// The parent is set before the position; positions stay in world coordinates, since the
		// stub never offsets a child by its parent.
		g.transform.parent = parent?.transform;
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

	static UISprite Sprite(string name, GameObject parent)
	{
		var sprite = Add<UISprite>(name, parent);
		// The sprite name copies the object name, so Program.Shown lists it as, say, sprite Pause.
		sprite.spriteName = name;
		return sprite;
	}

	static TweenAlpha Fade(string name, GameObject parent, float from, float to)
	{
		var sprite = Sprite(name, parent);
		// Set at once, since TweenAlpha writes alpha only while playing: a Fade from 1 to 0 shows
		// opaque until played forward, then, with no delay and the default 1 s duration, reaches 0
		// after 50 steps of 1/50 s.
		sprite.alpha = from;
		var fade = sprite.gameObject.AddComponent<TweenAlpha>();
		fade.from = from;
		fade.to = to;
		return fade;
	}

	static GameObject MainCamera()
	{
		var camera = Obj("Main Camera", null, 0, 4, -10);
		// Camera.main returns the first enabled Camera on an object tagged MainCamera, so this tag
		// is what makes it the main camera.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	/// <summary>The main camera with the follow camera and VehicleSwitching, and the speedometer they drive.</summary>
	static UIPanel Gauges(GameObject ui, GameObject vehicles, Transform target)
	{
		var camera = MainCamera();
		camera.AddComponent<CameraFollow>().target = target;
		var speedo = Add<UIPanel>("SpeedoMeter", ui);
		var switching = camera.AddComponent<VehicleSwitching>();
		switching.VehiclesParent = vehicles;
		// The gear label hangs under the speedometer panel, so its shown alpha follows the
		// panel's.
		switching.gearLabel = Add<UILabel>("Gear", speedo.gameObject);
		switching.needle = Obj("Needle", speedo.gameObject);
		return speedo;
	}

	static void Ground()
	{
		var ground = Obj("Ground", null, 0, -0.5f, 0);
		ground.tag = "Scene";
		ground.AddComponent<Collider>().size = new Vector3(2000, 1, 2000);
	}

	/// <summary>The path object and its waypoints; CarAI takes the path's own transform as the first.</summary>
	static GameObject Path(float x)
	{
		// The path stands at (x, 0, 50); the waypoints go on 50 apart in z, the middle one swung
		// 50 to the right: for x = 0 they stand at z 100, (50, 0, 150) and z 200.
		var path = Obj("Path", null, x, 0, 50);
		Obj("Waypoint1", path, x, 0, 100);
		Obj("Waypoint2", path, x + 50, 0, 150);
		Obj("Waypoint3", path, x, 0, 200);
		return path;
	}

	static void Car(string name, GameObject parent, GameObject path, float x)
	{
		var car = Obj(name, parent, x, 0.75f, 0);
		car.tag = "Traffic";
		// The camera point stands 3 up and 8 behind a car starting at z 0, given as world
		// coordinates like every Obj position.
		Obj("CameraPoint", car, x, 3, -8);
		var ai = car.AddComponent<CarAI>();
		ai.path = path;
		ai.wayPoints = new Transform[0];
		ai.maxTorque = 100;
		ai.maxSpeed = 50;
		ai.maxBrakes = 200;
		var colliders = Wheels(car, out ai.FourWheels);
		ai.frontLeft = colliders[0];
		ai.rearLeft = colliders[1];
		ai.frontRight = colliders[2];
		ai.rearRight = colliders[3];
		car.AddComponent<Rigidbody>();
		// The box, 1.5 high at height 0.75, rests its bottom on y 0, the top face of the ground
		// box centred at −0.5 with height 1.
		car.AddComponent<Collider>().size = new Vector3(2, 1.5f, 4);
	}

	/// <summary>Wheel colliders and wheels, in CarAI's order: front left, rear left, front right, rear right.</summary>
	static WheelCollider[] Wheels(GameObject vehicle, out GameObject[] wheels)
	{
		var at = vehicle.transform.position;
		var colliders = new WheelCollider[4];
		wheels = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Worked: i 0 and 1 take x − 1, i 2 and 3 take x + 1; even i take z + 1.5, odd i z −
			// 1.5; so 0 front left, 1 rear left, 2 front right, 3 rear right. Heights 0.7 and 0.5
			// are absolute, not added to the vehicle's y.
			float x = at.x + (i < 2 ? -1 : 1), z = at.z + (i % 2 == 0 ? 1.5f : -1.5f);
			colliders[i] = Obj("WheelCollider" + i, vehicle, x, 0.7f, z).AddComponent<WheelCollider>();
			wheels[i] = Obj("Wheel" + i, vehicle, x, 0.5f, z);
		}
		return colliders;
	}
}
