// The host's part, done with the engine's stand-in: builds a scene as its scene file would, runs
// its frames, sends the events that a player's play would cause, and prints the log as it goes.
// Usage: dotnet run --project example -- [Level|Editor|MainMenu]
using System;
using System.IO;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Parents the new object first and then sets its position, so the position given is in world
	/// space even for a child; the tag defaults to "Untagged".
	/// </summary>
	static Transform Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.parent = parent;
		go.transform.position = position;
		return go.transform;
	}

	static T Add<T>(Transform t) where T : Component => t.gameObject.AddComponent<T>();

	/// <summary>
	/// Logs the event with its frame, then delivers it through SendMessage to the scripts on the
	/// target's object.
	/// </summary>
	static void Send(Component to, string message, object value, int frame)
	{
		Console.WriteLine("[host] frame " + frame + ": " + message + " on " + to.name);
		to.gameObject.SendMessage(message, value);
	}

	/// <summary>
	/// Builds the chosen scene, then runs the scene's scripted events and one engine frame in turn
	/// until 400 frames pass, the game quits or another level is loaded; an unknown scene name
	/// exits with 2.
	/// </summary>
	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Level";
		// The cell files and materials lie beside the program, under Assets/Resources/.
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		// This order sets the indices that LoadLevel(int) uses: Level is 0 and MainMenu is 1.
		// Editor has no index, so for it loadedLevel below becomes -1.
		Application.levels.AddRange(new[] { "Level", "MainMenu" });
		// LoadLevel only records a name; this hook rebuilds that level when the load is carried
		// out.
		Application.buildLevel = Build;
		Action<int> events;
		if (scene == "Level")
			events = Level();
		else if (scene == "Editor")
			events = Editor();
		else if (scene == "MainMenu")
			events = MainMenuScene();
		else
		{
			Console.Error.WriteLine("No scene " + scene + "; the scenes are Level, Editor and MainMenu");
			return 2;
		}
		// The starting name is kept in level so that the loop can see when a load replaces it.
		string level = Application.loadedLevelName = scene;
		Application.loadedLevel = Application.levels.IndexOf(scene);
		int frame = 0;
		while (frame < 400 && !Application.quitting && Application.loadedLevelName == level)
		{
			events(frame);
			Host.Frame();
			frame++;
		}
		Console.WriteLine("[host] stopped after " + frame + " frames in " + Application.loadedLevelName + (Application.quitting ? ", quit" : ""));
		Console.WriteLine("[host] GUI of the last frame:");
		// GUI.drawn holds only what the last frame's OnGUI calls drew, so this lists the screen as
		// it was left.
		foreach ((string kind, Rect rect, string text) in GUI.drawn)
			Console.WriteLine("  " + kind + " (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") " + text);
		return 0;
	}

	/// <summary>
	/// Any name other than Level builds the main menu. The event action each builder returns is
	/// dropped, so a level loaded this way gets no scripted input.
	/// </summary>
	static void Build(string level)
	{
		Console.WriteLine("[host] loading " + level);
		if (level == "Level")
			Level();
		else
			MainMenuScene();
	}

	static Action<int> MainMenuScene()
	{
		Add<MainMenu>(Make("Main Menu", Vector3.zero));
		Add<Camera>(Make("Main Camera", new Vector3(0, 5, -10), null, "MainCamera"));
		return frame => { };
	}

	static Action<int> Level()
	{
		Transform main = Make("_Main", Vector3.zero);
		MissionControl mission = Add<MissionControl>(main);
		Add<AdsManager>(main);
		Add<Camera>(Make("Main Camera", new Vector3(0, 5, -10), null, "MainCamera"));

		Transform car = Make("Player Car", new Vector3(0, 1.5f, 0), null, "Player");
		Collider carBody = Add<Collider>(car);
		Add<CarDiving>(car).Sound = new AudioClip { name = "Splash" };
		Add<Rigidbody>(car);
		// The wheels sit at heights 0.6 and 0.7, one higher than the other, and both within the
		// 0.8 that a WheelCollider's default radius of 0.5 plus suspension of 0.3 reaches.
		AntiRollBar bar = Add<AntiRollBar>(car);
		bar.wheelL = Add<WheelCollider>(Make("Wheel L", new Vector3(-1, 0.6f, 0), car));
		bar.wheelR = Add<WheelCollider>(Make("Wheel R", new Vector3(1, 0.7f, 0), car));
		Add<Gravity>(car);
		// MissionControl copies this transform's position into PlayerPos on every Update.
		mission.Player = car;

		Transform track = Make("Track", Vector3.zero);
		// Three nodes at z 10, 14 and 25 become children of Track, which the criminals' AIDriver
		// is given below.
		foreach (float z in new[] { 10f, 14f, 25f })
			Make("TrackNode(" + z + ")", new Vector3(0, 0, z), track);
		Transform criminals = Make("Criminals", new Vector3(0, 0, 5), null, "Enemy");
		Collider criminalsBody = Add<Collider>(criminals);
		Add<AIDriver>(criminals).Track = track;
		Add<EnemyDamage>(criminals);

		AreaEnter checkpoint = Add<AreaEnter>(Make("Checkpoint", new Vector3(0, 0, 20)));
		checkpoint.Step = 1;
		checkpoint.Text = "Follow the criminals over the bridge";
		AreaEnter finish = Add<AreaEnter>(Make("Finish", new Vector3(0, 0, 200)));
		finish.Step = 0;
		AreaEnter destination = Add<AreaEnter>(Make("Criminals' destination", new Vector3(0, 0, 300)));
		destination.Step = 9;

		BeverageBox box = Add<BeverageBox>(Make("Beverage Box", new Vector3(0, 0, 40)));
		box.Sound = new AudioClip { name = "Pling" };
		Transform avatar = Make("Avatar", new Vector3(20, 0, 60));
		Add<CharacterController>(avatar);
		Add<Avatar>(avatar);
		Transform truck = Make("Truck", new Vector3(10, 0, 80));
		Make("Load", new Vector3(10, 2, 80), truck, "Load").gameObject.AddComponent<LoadTrigger>();
		Transform house = Make("House", new Vector3(0, 0, 500));
		Add<MeshFilter>(house);
		Add<LevelOfDetail>(house);

		BezierSpline spline = Add<BezierSpline>(Make("Spline", new Vector3(-20, 0, 0)));
		spline.points = new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(10, 0, 10), new Vector3(10, 0, 20) };
		SplineWalker walker = Add<SplineWalker>(Make("Bird", Vector3.zero));
		walker.spline = spline;
		walker.duration = 2f;
		walker.mode = SplineWalkerMode.PingPong;
		Transform lamps = Make("Lamps", Vector3.zero);
		// Lamps stays inactive while the decorator is added, and becomes active again only once
		// spline, frequency and items are all set.
		lamps.gameObject.SetActive(false);
		SplineDecorator decorator = Add<SplineDecorator>(lamps);
		decorator.spline = spline;
		decorator.frequency = 3;
		decorator.items = new[] { Make("Lamp", new Vector3(0, -100, 0)) };
		lamps.gameObject.SetActive(true);

		MeshFilter houseMesh = house.GetComponent<MeshFilter>();
		Rigidbody carRigidbody = car.GetComponent<Rigidbody>();
		Transform bird = walker.transform;
		return frame =>
		{
			// At frame 110, after every scripted event, prints where the moving objects are,
			// whether the house still has its mesh, and what the rigidbody, gravity and ad log
			// hold.
			if (frame == 110)
				Console.WriteLine("[host] frame " + frame + ": criminals at " + criminals.position + ", avatar at " + avatar.position + ", bird at " + bird.position
					+ ", lamps " + lamps.GetComponentsInChildren<Transform>().Length + ", house mesh " + (houseMesh.sharedMesh ? "shown" : "dropped")
					+ ", anti-roll torque " + carRigidbody.torque + ", gravity " + Physics.gravity + ", ads " + AdsManager.HeyZapLog);
			// The device is tilted a little; the player drives along z and, at frame 120, off the
			// bridge into the water.
			Input.acceleration = new Vector3(0.1f, -1f, 0f);
			// The car moves 0.2 along z each frame. It reaches z 6 at frame 30 and z 24 at frame
			// 120, where its height drops from 1.5 to 0.5.
			car.position = new Vector3(0, frame < 120 ? 1.5f : 0.5f, frame * 0.2f);
			// Events are sent by frame number, not by position: at frame 30 the car is at z 6,
			// well short of the checkpoint at z 20.
			if (frame == 30)
				Send(checkpoint, "OnTriggerEnter", carBody, frame);
			if (frame == 60)
				Send(box, "OnCollisionEnter", new Collision { gameObject = car.gameObject }, frame);
			// The hit names both colliders in its contact and gives a closing speed of 4 along z.
			if (frame == 90)
				Send(criminals, "OnCollisionEnter", new Collision
				{
					gameObject = car.gameObject,
					relativeVelocity = new Vector3(0, 0, 4),
					contacts = new[] { new ContactPoint { thisCollider = criminalsBody, otherCollider = carBody } }
				}, frame);
		};
	}

	static Action<int> Editor()
	{
		WorldGenerator world = Add<WorldGenerator>(Make("_Scene", Vector3.zero));
		Transform camera = Make("Main Camera", new Vector3(100, 200, 100), null, "MainCamera");
		// Euler(90, 0, 0) turns the camera's forward axis straight down. The ray through the
		// middle of the screen therefore meets the ground at (100, 0, 100), which lies in cell (5,
		// 5) because cells are 20 units wide.
		camera.rotation = Quaternion.Euler(90, 0, 0);
		Add<Camera>(camera);
		EditorCamera editor = Add<EditorCamera>(camera);
		editor.target = Make("Cam Target", new Vector3(100, 0, 100));
		editor.markerObject = Make("Marker", Vector3.zero);
		editor.markerObj = editor.markerObject.gameObject;
		Add<MeshFilter>(editor.markerObject);
		return frame =>
		{
			// The mouse rests over the middle of the view, on cell (5, 5).
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			if (frame == 5)
			{
				Console.WriteLine("[host] frame " + frame + ": key E (a 5 by 10 template)");
				Input.keysUp.Add(KeyCode.E);
			}
			if (frame == 10)
			{
				Console.WriteLine("[host] frame " + frame + ": click on the tab _Houses");
				// GUI measures y from the top, so this click lands 45 pixels below the top of the
				// screen and 150 from the left.
				Input.mousePosition = new Vector3(150, Screen.height - 45, 0);
				// buttonsUp marks a release in this frame only, and that release is what
				// GUI.Button counts as a click.
				Input.buttonsUp[0] = true;
			}
			// The mouse line at the top of this action has moved the pointer back to the middle,
			// so this click lands on cell (5, 5).
			if (frame == 40)
			{
				Console.WriteLine("[host] frame " + frame + ": click on the map");
				Input.buttonsUp[0] = true;
			}
			// One frame after the click, shows the code that cell (5, 5) now holds.
			if (frame == 41)
				Console.WriteLine("[host] cell (5, 5) holds " + world.GetCell(5, 5));
		};
	}
}
