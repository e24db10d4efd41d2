// The host: plays the engine's part for one level scene. It builds the scene, runs frames, hands
// on the commands typed on stdin and prints what the screen holds after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Program
{
	/// <summary>
	/// The scene's current controller; buildScene replaces it, so after a load an old reference
	/// still holds the dropped scene's controller and callers must read this field again.
	/// </summary>
	public static GameControllerScript controller;
	/// <summary>
	/// Every object made by shown, in making order; status lists the active ones by name.
	/// </summary>
	static List<GameObject> screen = new List<GameObject> ();
	/// <summary>
	/// Every Text made by text; status prints the non-empty ones as name=value.
	/// </summary>
	static List<Text> texts = new List<Text> ();
	/// <summary>
	/// Frames run in a row while Application.loading was set; wait resets it to 0 on any frame with
	/// no load pending.
	/// </summary>
	static int loadFrames;

	static GameObject child ( GameObject parent, string name )
	{
		GameObject go = new GameObject ( name );
		go.transform.parent = parent.transform;
		return go;
	}

	static GameObject shown ( string name, bool active )
	{
		GameObject go = new GameObject ( name );
		go.SetActive ( active );
		screen.Add ( go );
		return go;
	}

	static Text text ( string name, string value )
	{
		Text t = new GameObject ( name ).AddComponent<Text> ();
		t.text = value;
		texts.Add ( t );
		return t;
	}

	static AudioSource source ( string name, AudioClip clip )
	{
		AudioSource s = new GameObject ( name ).AddComponent<AudioSource> ();
		s.clip = clip;
		return s;
	}

	/// <summary>
	/// Builds a truck with the parts the level needs, then makeAsset takes it and its children out
	/// of the scene, so no frame updates or finds it until Instantiate copies it in.
	/// </summary>
	static GameObject truckPrefab ( string name )
	{
		GameObject truck = new GameObject ( name );
		truck.AddComponent<Rigidbody> ();
		truck.AddComponent<RCC_CarControllerV3> ();
		truck.AddComponent<AudioSource> ();
		// Children are made at the origin, under a truck at the origin, so these positions are
		// offsets from the truck: StockPoint sits 2 up and 3 behind, TrailerShadowPoint 8 behind.
		child ( truck, "StockPoint" ).transform.position = new Vector3 ( 0, 2, -3 );
		child ( child ( truck, "Cargo_Box" ), "TrailerShadowPoint" ).transform.position = new Vector3 ( 0, 0, -8 );
		LightController lights = truck.AddComponent<LightController> ();
		lights.leftIndicator = child ( truck, "LeftIndicator" );
		lights.rightIndicator = child ( truck, "RightIndicator" );
		lights.frontLights = child ( truck, "FrontLights" );
		// All lights start off, so the first toggle on a spawned copy turns one on while the
		// prefab's lights stay off.
		lights.leftIndicator.SetActive ( false );
		lights.rightIndicator.SetActive ( false );
		lights.frontLights.SetActive ( false );
		lights.reverseSound = new AudioClip { name = "Reverse" };
		lights.brakeSound = new AudioClip { name = "Brake" };
		lights.wiperSound = new AudioClip { name = "Wiper" };
		lights.hornSound = new AudioClip { name = "Horn" };
		lights.radioChatter = new AudioClip { name = "RadioChatter" };
		Engine.makeAsset ( truck );
		return truck;
	}

	// The level scene with every inspector field of the controller set.
	public static GameControllerScript buildScene ( int index )
	{
		// Set before anything is built, so loadedLevel names the scene being made, also when wait
		// calls this for a finished load.
		Application.loadedLevel = index;
		// Cleared so that status reports only the new scene's objects, not those of the dropped
		// one.
		screen.Clear ();
		texts.Clear ();
		GameControllerScript c = controller = new GameObject ( "GameController" ).AddComponent<GameControllerScript> ();
		c.level = "Level" + index;
		c.truckArray = new GameObject[] { truckPrefab ( "Truck1" ), truckPrefab ( "Truck2" ) };
		c.isTrailer = true;
		c.woodenStock = new GameObject ( "WoodenStock" );
		for ( int i = 0; i < 8; i++ )
			child ( c.woodenStock, "Log" + i ).AddComponent<Rigidbody> ().transform.position = new Vector3 ( 0, i / 4, i % 4 );
		Engine.makeAsset ( c.woodenStock );
		c.instPoint = new GameObject ( "InstPoint" ).transform;
		c.instPoint.position = new Vector3 ( 10, 0, 20 );
		c.DestinationPoint = new GameObject ( "DestinationPoint" ).transform;
		c.cameraObj = new GameObject ( "Camera" );
		c.cameraObj.AddComponent<RCC_Camera> ();
		c.cameraObj.SetActive ( false );
		c.trailerShadow = new GameObject ( "TrailerShadow" );
		c.trailerShadow.AddComponent<FollowScript> ();
		c.AdsMobfox = new GameObject ( "AdsMobfox" ).AddComponent<MobFox> ();
		new GameObject ( "RewindManager" ).AddComponent<RewindManager> ();

		string[] controlNames = { "Steering", "Accelerator", "Brake", "Lights", "Rewind", "Engine ON/OFF" };
		// Order matters: engineButton is index 5 and rewindbutn index 4, and all six start hidden.
		c.controls = controlNames.Select ( name => new GameObject ( name ) ).ToArray ();
		foreach ( GameObject control in c.controls )
			control.SetActive ( false );
		c.engineButton = 5;
		c.rewindbutn = c.controls [ 4 ];
		// shown records each object for status; of these, only StartPanel starts active.
		c.objectiveElements = new GameObject[] { shown ( "Objective", false ) };
		c.panel = shown ( "StartPanel", true );
		c.controlDialogue = shown ( "ControlDialogue", false );
		c.pauseDialogue = shown ( "PauseDialogue", false );
		c.levelClearDialogue = shown ( "LevelClearDialogue", false );
		c.gameOverDialogue = shown ( "GameOverDialogue", false );
		c.winningText = shown ( "WinningText", false );
		c.rewindCanvas = shown ( "RewindCanvas", false );
		c.rewindStopButn = shown ( "RewindStopButton", false );
		c.VideoFailed = shown ( "VideoFailed", false );
		c.VideoUnavailable = shown ( "VideoUnavailable", false );
		c.loadingBG = shown ( "LoadingBG", false );

		c.gameTime = text ( "GameTime", "" );
		c.pauseGameTime = text ( "PauseGameTime", "" );
		c.levelClearTime = text ( "LevelClearTime", "" );
		c.gameOverTime = text ( "GameOverTime", "" );
		c.pauseScore = text ( "PauseScore", "" );
		c.levelClearScore = text ( "LevelClearScore", "" );
		c.gameOverScore = text ( "GameOverScore", "" );
		// Both rewind counters start at 2, the balance that the rewind tests use up.
		c.remainingRewindTxt = text ( "Rewinds", "2" );
		c.remainingRewindTxt2 = text ( "Rewinds2", "2" );
		c.cutSceneSubsTime = 5;

		c.first = 60;
		c.second = 30;
		c.third = 0;
		c.Cash1 = 1500;
		c.Cash2 = 1000;
		c.Cash3 = 500;

		c.bgMusic = source ( "Music", new AudioClip { name = "Theme" } );
		c.winningSound = new AudioClip { name = "Winning" };
		c.click = new AudioClip { name = "Click" };
		c.clickSource = source ( "ClickSource", null );
		c.rewindSound = source ( "RewindSound", new AudioClip { name = "Rewind" } );
		c.countdownSound = source ( "CountdownSound", new AudioClip { name = "Countdown" } );
		// blueBG is also the texture that status looks for among this frame's drawings to report
		// the loading bar.
		c.truck = new Texture { name = "TruckIcon" };
		c.blackBG = new Texture { name = "BlackBG" };
		c.blueBG = new Texture { name = "BlueBG" };
		return c;
	}

	// Runs frames of 1/60 s. A scene load comes due after one second of frames; false once the
	// menu scene opens.
	public static bool wait ( float seconds )
	{
		// The frame count is seconds × 60, rounded: wait(1.1f) runs 66 frames, wait(1f/60) runs
		// one and wait(0.5f) runs 30.
		for ( int i = 0; i < Math.Round ( seconds * 60 ); i++ )
		{
			Engine.runFrame ( 1f / 60 );
			// Counting frames rather than Time.time makes a load finish after 60 frames even when
			// timeScale is 0 or 0.3.
			loadFrames = Application.loading == null ? 0 : loadFrames + 1;
			if ( loadFrames < 60 )
				continue;
			// The level is read before loading is cleared; dropScene then empties the whole scene,
			// the old controller included.
			int index = Application.loading.level;
			Application.loading.isDone = true;
			Application.loading = null;
			Engine.dropScene ();
			// Index 0 is the menu scene, which this host does not build; the false return ends
			// Main and is what the tests check.
			if ( index == 0 )
			{
				Console.WriteLine ( "The menu scene opens." );
				return false;
			}
			// The remaining frames of this wait run in the new scene.
			buildScene ( index );
		}
		return true;
	}

	/// <summary>
	/// Builds one line: the state, the non-empty texts, the active shown objects, how many controls
	/// are active, volume and timeScale, Cash and LevelsCleared, the truck's position, and the
	/// loading bar's width as a share of the screen, e.g. a 192-wide fill on 1280 prints 15%.
	/// </summary>
	static string status ()
	{
		GameControllerScript c = controller;
		// playerCar is null until the controller sets it, and a null prints as "-".
		Transform truck = c.cameraObj.GetComponent<RCC_Camera> ().playerCar;
		string line = c.currentState + " |";
		foreach ( Text t in texts.Where ( t => !string.IsNullOrEmpty ( t.text ) ) )
			line += " " + t.gameObject.name + "=" + t.text;
		line += " | shown: " + string.Join ( ", ", screen.Where ( go => go.activeSelf ).Select ( go => go.name ) );
		line += " | controls " + c.controls.Count ( go => go.activeSelf );
		// Invariant culture keeps the decimal point a dot whatever the machine's locale.
		line += string.Format ( CultureInfo.InvariantCulture, " | volume {0} timeScale {1}", AudioListener.volume, Time.timeScale );
		line += " | Cash " + PlayerPrefs.GetInt ( "Cash" ) + " LevelsCleared " + PlayerPrefs.GetInt ( "LevelsCleared" );
		line += " | truck " + ( truck == null ? "-" : truck.position.ToString () );
		foreach ( var drawing in GUI.drawn.Where ( drawing => drawing.image == c.blueBG ) )
			line += " | loading " + Math.Round ( drawing.rect.width * 100 / Screen.width ) + "%";
		return line;
	}

	static void Main ( string[] args )
	{
		// The first argument picks the level index, default 1; a non-number throws before the loop
		// starts.
		buildScene ( args.Length > 0 ? int.Parse ( args [ 0 ] ) : 1 );
		string input;
		while ( ( input = Console.ReadLine () ) != null )
		{
			// Runs of spaces collapse, and blank lines are skipped without printing a status.
			string[] word = input.Split ( ' ', StringSplitOptions.RemoveEmptyEntries );
			if ( word.Length == 0 )
				continue;
			try
			{
				switch ( word [ 0 ] )
				{
					case "pref":
						PlayerPrefs.SetInt ( word [ 1 ], int.Parse ( word [ 2 ] ) );
						break;
					case "press":
						object[] argument = word.Length > 2 ? new object[] { int.Parse ( word [ 2 ] ) } : null;
						// GetMethod finds a public method by name; an unknown name gives null and
						// Invoke then throws, and exceptions thrown inside the method arrive
						// wrapped, which the catch unwraps.
						typeof ( GameControllerScript ).GetMethod ( word [ 1 ] ).Invoke ( controller, argument );
						break;
					case "key":
						// runFrame clears keysDown at its end, so the key counts as pressed for
						// exactly this one frame.
						Input.keysDown.Add ( Enum.Parse<KeyCode> ( word [ 1 ] ) );
						if ( !wait ( 1f / 60 ) )
							return;
						break;
					case "drive":
						// Only the z speed is set; runFrame moves the truck by it each frame while
						// its Rigidbody is not kinematic.
						controller.cameraObj.GetComponent<RCC_Camera> ().playerCar.GetComponent<Rigidbody> ().velocity = new Vector3 ( 0, 0, float.Parse ( word [ 1 ], CultureInfo.InvariantCulture ) );
						break;
					case "wait":
						if ( !wait ( float.Parse ( word [ 1 ], CultureInfo.InvariantCulture ) ) )
							return;
						break;
					default:
						Console.WriteLine ( "Commands: pref KEY VALUE, press METHOD [INT], key Escape, drive SPEED, wait SECONDS" );
						break;
				}
			}
			catch ( Exception e )
			{
				// Reflection wraps the method's own exception, so its InnerException carries the
				// real message; missing words or bad numbers land here too, and the loop goes on.
				Console.WriteLine ( "Error: " + ( e.InnerException ?? e ).Message );
			}
			// Printed after every command, the failed ones too.
			Console.WriteLine ( status () );
		}
	}
}
