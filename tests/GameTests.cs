/*
 * Drives the host's level scene through GameControllerScript's public calls and frame waits, then
 * checks the state, the shown objects, prefs and logged output. Each test sends Console to its own
 * StringWriter, so log lines such as "plays" messages can be asserted. level() drops the previous
 * scene and clears prefs first. Tests run one at a time because the scene, prefs, time and Console
 * are all static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior ( DisableTestParallelization = true )]

// Each test plays the level scene that the host builds, through the controller's own calls.
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test gets its own empty writer and output
	/// holds only that test's log lines.
	/// </summary>
	StringWriter output = new StringWriter ();

	public GameTests ()
	{
		Console.SetOut ( output );
	}

	/// <summary>
	/// Starts from an empty scene and empty prefs, so nothing carries over from the last test; the
	/// single frame lets Awake and Start run on the new controller.
	/// </summary>
	static GameControllerScript level ( int index, int vehicle = 0, int cash = 0 )
	{
		Engine.dropScene ();
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ( "SelectedVehicle", vehicle );
		PlayerPrefs.SetInt ( "Cash", cash );
		GameControllerScript c = Program.buildScene ( index );
		Program.wait ( 1f / 60 );
		return c;
	}

	// Controls chosen and the engine started.
	static GameControllerScript playing ( int index, int cash = 0 )
	{
		GameControllerScript c = level ( index, 0, cash );
		Program.wait ( 1.1f );
		c.selectControls ( 0 );
		c.toggleEngine ();
		return c;
	}

	static Transform truck ( GameControllerScript c )
	{
		return c.cameraObj.GetComponent<RCC_Camera> ().playerCar;
	}

	static int controlsShown ( GameControllerScript c )
	{
		return c.controls.Count ( control => control.activeSelf );
	}

	[Fact]
	public void levelStartSpawnsTheChosenTruck ()
	{
		GameControllerScript c = level ( 3, 1, 500 );
		Transform player = truck ( c );
		// Vehicle 1 picks the second prefab, and the (Clone) name and NotSame show the player is a
		// copy, not the prefab.
		Assert.Equal ( "Truck2(Clone)", player.gameObject.name );
		Assert.NotSame ( c.truckArray [ 1 ].transform, player );
		Assert.Equal ( c.instPoint.position, player.position );
		Assert.True ( player.GetComponent<Rigidbody> ().isKinematic );
		// The Cash pref given to level shows up as Score after the first frame.
		Assert.Equal ( 500, PlayerPrefs.GetInt ( "Score" ) );
		Program.wait ( 1.1f );
		// The truck is held kinematic at spawn and is let go within 1.1 s.
		Assert.False ( player.GetComponent<Rigidbody> ().isKinematic );
	}

	[Fact]
	public void controlSelectionThenEngineStart ()
	{
		GameControllerScript c = level ( 1 );
		Program.wait ( 1.1f );
		Assert.Equal ( GameControllerScript.GameState.isControlSelection, c.currentState );
		Assert.True ( c.controlDialogue.activeSelf );
		c.selectControls ( 1 );
		RCC_CarControllerV3 car = truck ( c ).GetComponent<RCC_CarControllerV3> ();
		Assert.True ( car.RCCSettingsInstance.useSteeringWheelForSteering );
		Assert.False ( car.RCCSettingsInstance.useAccelerometerForSteering );
		Assert.Equal ( GameControllerScript.GameState.isWaitForStart, c.currentState );
		// All six controls, engine button included, show before the engine starts.
		Assert.Equal ( 6, controlsShown ( c ) );
		Program.wait ( 2.3f );
		Assert.Contains ( "CountdownSound plays Countdown", output.ToString () );
		c.toggleEngine ();
		Assert.Equal ( GameControllerScript.GameState.isGamePlay, c.currentState );
		// Starting the engine hides its own button.
		Assert.False ( c.controls [ c.engineButton ].activeSelf );
		Program.wait ( 1.1f );
		// The car's StartEngineDelayed waits one scaled second before engineRunning goes true, so
		// 1.1 s covers it.
		Assert.True ( car.engineRunning );
	}

	[Fact]
	public void controlSelectionIsTakenOnceAndPauseWaitsForTheEngine ()
	{
		GameControllerScript c = level ( 1 );
		Program.wait ( 1.1f );
		c.selectControls ( 2 );
		// The second choice is ignored: the settings still reflect option 2, accelerometer
		// steering.
		c.selectControls ( 0 );
		RCC_Settings settings = truck ( c ).GetComponent<RCC_CarControllerV3> ().RCCSettingsInstance;
		Assert.True ( settings.useAccelerometerForSteering );
		Assert.False ( settings.useSteeringWheelForSteering );
		// Pausing before the engine runs changes neither the state nor the dialogue.
		c.pauseGame ();
		Assert.Equal ( GameControllerScript.GameState.isWaitForStart, c.currentState );
		Assert.False ( c.pauseDialogue.activeSelf );
	}

	[Fact]
	public void timerCountsDownByLevelAndEndsInGameOver ()
	{
		GameControllerScript c = playing ( 3 );
		Program.wait ( 1f / 60 );
		// Level 3 starts its clock at 1:40; 10.5 s later it reads 1:30, and 91 s more takes it
		// past zero.
		Assert.StartsWith ( "01:40", c.gameTime.text );
		Program.wait ( 10.5f );
		Assert.StartsWith ( "01:30", c.gameTime.text );
		Program.wait ( 91f );
		Assert.Equal ( GameControllerScript.GameState.isGameOver, c.currentState );
		Assert.True ( c.gameOverDialogue.activeSelf );
		Assert.Equal ( 0, controlsShown ( c ) );
	}

	[Fact]
	public void pauseAndResumeByButtonAndEscape ()
	{
		GameControllerScript c = playing ( 1 );
		Program.wait ( 0.5f );
		c.pauseGame ();
		Assert.Equal ( GameControllerScript.GameState.isPause, c.currentState );
		Assert.True ( c.pauseDialogue.activeSelf );
		Assert.Equal ( 0, controlsShown ( c ) );
		// With timeScale 0, runFrame's deltaTime is 0, so the 3 s of frames below leave the clock
		// text as it was.
		Assert.Equal ( 0f, Time.timeScale );
		Assert.Equal ( 0f, AudioListener.volume );
		string frozen = c.gameTime.text;
		Program.wait ( 3f );
		Assert.Equal ( frozen, c.gameTime.text );
		// Option 2 of the pause menu resumes, restoring timeScale and volume.
		c.pauseElements ( 2 );
		Assert.Equal ( GameControllerScript.GameState.isGamePlay, c.currentState );
		Assert.Equal ( 1f, Time.timeScale );
		Assert.Equal ( 1f, AudioListener.volume );
		// Each Escape lasts one frame and toggles pause, first on, then off.
		Input.keysDown.Add ( KeyCode.Escape );
		Program.wait ( 1f / 60 );
		Assert.Equal ( GameControllerScript.GameState.isPause, c.currentState );
		Input.keysDown.Add ( KeyCode.Escape );
		Program.wait ( 1f / 60 );
		Assert.Equal ( GameControllerScript.GameState.isGamePlay, c.currentState );
		// Only one Game_Analytics_Script exists after these pauses and resumes, since
		// Singleton.Instance returns the one in the scene rather than adding another.
		Assert.Single ( UnityEngine.Object.FindObjectsOfType<Game_Analytics_Script> () );
	}

	[Fact]
	public void resumeKeepsTheEngineButtonHiddenAndMusicDecidesTheVolume ()
	{
		GameControllerScript c = playing ( 1 );
		c.pauseGame ();
		// Sound 1 with Music left at 0 resumes at volume 1; in the second round, Music 1 with
		// Sound 0 resumes at 0.
		PlayerPrefs.SetInt ( "Sound", 1 );
		c.pauseElements ( 2 );
		// Resuming brings back five controls and leaves the engine button hidden, since the engine
		// already runs.
		Assert.Equal ( 5, controlsShown ( c ) );
		Assert.False ( c.controls [ c.engineButton ].activeSelf );
		Assert.Equal ( 1f, AudioListener.volume );
		c.pauseGame ();
		PlayerPrefs.SetInt ( "Music", 1 );
		PlayerPrefs.SetInt ( "Sound", 0 );
		c.pauseElements ( 2 );
		Assert.Equal ( 0f, AudioListener.volume );
	}

	[Fact]
	public void levelClearPaysTheReward ()
	{
		GameControllerScript c = playing ( 4, 100 );
		// Cleared at once on level 4 with first 60 and second 30; the 1600 below is the starting
		// 100 plus Cash1 (1500).
		c.LevelClear ();
		Assert.Equal ( GameControllerScript.GameState.isLevelClear, c.currentState );
		Assert.True ( c.winningText.activeSelf );
		Assert.Equal ( 0, controlsShown ( c ) );
		// Clearing level 4 records 5 cleared levels.
		Assert.Equal ( 5, PlayerPrefs.GetInt ( "LevelsCleared" ) );
		Assert.Contains ( "Music plays Winning", output.ToString () );
		// The winning text shows for about 2 s, and then the clear dialogue appears with the new
		// cash.
		Program.wait ( 2.1f );
		Assert.False ( c.winningText.activeSelf );
		Assert.True ( c.levelClearDialogue.activeSelf );
		Assert.Equal ( 1600, PlayerPrefs.GetInt ( "Cash" ) );
		Assert.Equal ( "1600", c.levelClearScore.text );
	}

	/// <summary>
	/// Level 3 is cleared with about 1:40 left: thresholds 200/50 pay Cash2 (100 + 1000 = 1100),
	/// 200/150 pay Cash3 (100 + 500 = 600), and cash already at 2099998000 with the default
	/// thresholds stays there.
	/// </summary>
	[Theory]
	[InlineData ( 200, 50, 100, 1100 )]
	[InlineData ( 200, 150, 100, 600 )]
	[InlineData ( 60, 30, 2099998000, 2099998000 )]
	public void rewardFollowsTimeLeftUnderTheCashCap ( int first, int second, int cash, int paid )
	{
		GameControllerScript c = playing ( 3, cash );
		c.first = first;
		c.second = second;
		c.LevelClear ();
		Program.wait ( 2.1f );
		Assert.Equal ( paid, PlayerPrefs.GetInt ( "Cash" ) );
		Assert.Equal ( paid.ToString (), c.levelClearScore.text );
	}

	[Fact]
	public void levelsClearedIsOnlyRaised ()
	{
		GameControllerScript c = playing ( 3 );
		// A count already above what clearing level 3 would record is kept.
		PlayerPrefs.SetInt ( "LevelsCleared", 10 );
		c.LevelClear ();
		Assert.Equal ( 10, PlayerPrefs.GetInt ( "LevelsCleared" ) );
	}

	[Fact]
	public void menusLoadTheirScenesBehindTheLoadingBar ()
	{
		GameControllerScript c = playing ( 3 );
		c.pauseGame ();
		// Option 1 of the pause menu starts a load, which the host completes after 60 frames.
		c.pauseElements ( 1 );
		Assert.Equal ( GameControllerScript.GameState.isLoading, c.currentState );
		Program.wait ( 0.5f );
		Assert.True ( c.loadingBG.activeSelf );
		Rect fill = GUI.drawn.Single ( drawing => drawing.image == c.blueBG ).rect;
		// After 30 of those frames, the blue fill covers 10 to 20 percent of the screen width.
		Assert.InRange ( fill.width / Screen.width, 0.1f, 0.2f );
		Program.wait ( 0.6f );
		// 66 frames in all, so the load is done, level 3 was rebuilt, and a new controller has
		// replaced the old one.
		Assert.NotSame ( c, Program.controller );
		Assert.Equal ( 3, Application.loadedLevel );
		c = Program.controller;
		c.LevelClear ();
		// From the clear dialogue, option 2 loads level 4; from game over, option 0 loads the
		// menu, and wait then returns false.
		c.levelClearMenu ( 2 );
		Program.wait ( 1.1f );
		Assert.Equal ( 4, Application.loadedLevel );
		Program.controller.gameOver ();
		Program.controller.gameOverMenu ( 0 );
		Assert.False ( Program.wait ( 1.1f ) );
	}

	[Fact]
	public void lightsAndSoundsWorkOnTheSpawnedTruck ()
	{
		GameControllerScript c = playing ( 1 );
		LightController lights = truck ( c ).GetComponent<LightController> ();
		// The clone's references point into the clone, so the indicators are children of the
		// spawned truck.
		Assert.Same ( truck ( c ), lights.leftIndicator.transform.parent );
		c.leftInd ();
		Assert.True ( lights.leftIndicator.activeSelf );
		// Each side turns the other off, and pressing the same side twice turns it off.
		c.rightInd ();
		Assert.True ( lights.rightIndicator.activeSelf );
		Assert.False ( lights.leftIndicator.activeSelf );
		c.leftInd ();
		Assert.False ( lights.rightIndicator.activeSelf );
		c.leftInd ();
		Assert.False ( lights.leftIndicator.activeSelf );
		c.doubleInd ();
		Assert.True ( lights.leftIndicator.activeSelf && lights.rightIndicator.activeSelf );
		c.frontLights ();
		Assert.True ( lights.frontLights.activeSelf );
		// The prefab's lights stay off, since the toggle reached only the copy.
		Assert.False ( c.truckArray [ 0 ].GetComponent<LightController> ().frontLights.activeSelf );
		// Each of the indexes 0 to 4 plays one of the five clips once, through the clone's
		// AudioSource.
		for ( int sound = 0; sound < 5; sound++ )
			c.playSound ( sound );
		foreach ( string clip in new[] { "Reverse", "Brake", "Wiper", "Horn", "RadioChatter" } )
			Assert.Contains ( "Truck1(Clone) plays " + clip + " once", output.ToString () );
	}

	[Fact]
	public void trailerShadowFollowsTheTrailerOnly ()
	{
		GameControllerScript c = playing ( 1 );
		truck ( c ).GetComponent<Rigidbody> ().velocity = new Vector3 ( 0, 0, 10 );
		// 2 s at 10 units a second; the shadow takes the point's position in Update, before
		// runFrame moves the truck, so it trails by one frame's move, 10 / 60 ≈ 0.17, within 0.2.
		Program.wait ( 2f );
		Vector3 point = truck ( c ).FindChild ( "Cargo_Box" ).FindChild ( "TrailerShadowPoint" ).position;
		Assert.InRange ( point.z - c.trailerShadow.transform.position.z, 0f, 0.2f );
		Engine.dropScene ();
		c = Program.buildScene ( 1 );
		// With isTrailer false, set before the first frame runs Start, the shadow is given no
		// target.
		c.isTrailer = false;
		Program.wait ( 1f / 60 );
		Assert.Null ( c.trailerShadow.GetComponent<FollowScript> ().followTransform );
	}

	[Fact]
	public void repairIsClearedByTheCar ()
	{
		GameControllerScript c = level ( 1 );
		// The flag is set at once, and the car's Update clears it on the next frame.
		c.repaircardamage ();
		RCC_CarControllerV3 car = truck ( c ).GetComponent<RCC_CarControllerV3> ();
		Assert.True ( car.repairNow );
		Program.wait ( 1f / 60 );
		Assert.False ( car.repairNow );
	}

	[Fact]
	public void rewindTakesTheTruckBackAndGivesTimeBack ()
	{
		GameControllerScript c = playing ( 1 );
		Transform player = truck ( c );
		player.GetComponent<Rigidbody> ().velocity = new Vector3 ( 0, 0, 10 );
		// 3 s at 10 a second moves the truck about 30 units forward; one second of rewind below
		// must take it back more than 5.
		Program.wait ( 3f );
		float reached = player.position.z;
		string time = c.gameTime.text;
		c.rewindcanvas ();
		Assert.True ( c.rewindCanvas.activeSelf );
		// The rewind offer slows time to 0.3 and hides the controls.
		Assert.Equal ( 0.3f, Time.timeScale );
		Assert.Equal ( 0, controlsShown ( c ) );
		c.rewindManagerStart ();
		Assert.False ( c.rewindCanvas.activeSelf );
		// Starting a rewind spends one of the two.
		Assert.Equal ( "1", c.remainingRewindTxt.text );
		Assert.Contains ( "RewindSound plays Rewind", output.ToString () );
		Program.wait ( 1f );
		Assert.True ( player.position.z < reached - 5 );
		// The clock text compares greater after the rewind, so time was given back.
		Assert.True ( string.CompareOrdinal ( c.gameTime.text, time ) > 0 );
		// Ending brings back five controls with the engine button hidden, full speed and zero
		// velocity on every body, so the truck then stays where the rewind left it.
		c.rewindManagerEnd ();
		Assert.Equal ( 5, controlsShown ( c ) );
		Assert.False ( c.controls [ 5 ].activeSelf );
		Assert.Equal ( 1f, Time.timeScale );
		Assert.All ( UnityEngine.Object.FindObjectsOfType<Rigidbody> (), body => Assert.Equal ( new Vector3 ( 0, 0, 0 ), body.velocity ) );
		float rewound = player.position.z;
		Program.wait ( 0.5f );
		Assert.Equal ( rewound, player.position.z );
	}

	[Fact]
	public void rewindWithNoBalanceAsksAgainAndSkipEndsTheGame ()
	{
		GameControllerScript c = playing ( 1 );
		// Two full rewinds use up the balance of 2.
		for ( int rewind = 0; rewind < 2; rewind++ )
		{
			c.rewindManagerStart ();
			c.rewindManagerEnd ();
		}
		c.rewindcanvas ();
		// With none left, the offer stays open and time stays slowed.
		c.rewindManagerStart ();
		Assert.True ( c.rewindCanvas.activeSelf );
		Assert.Equal ( 0.3f, Time.timeScale );
		Assert.Equal ( "0", c.remainingRewindTxt.text );
		// Skipping closes the offer and ends the game.
		c.skipbutn ();
		Assert.False ( c.rewindCanvas.activeSelf );
		Assert.Equal ( GameControllerScript.GameState.isGameOver, c.currentState );
	}

	[Fact]
	public void rewardedAdRefillsTheRewindsAndFailuresShowForTwoSeconds ()
	{
		GameControllerScript c = playing ( 1 );
		// FGLEnhance.ShowRewardedAd calls its reward callback at once, inside this call.
		c.WatchAds ();
		Assert.Equal ( "2", c.remainingRewindTxt.text );
		Program.wait ( 1f / 60 );
		Assert.Equal ( "1", c.remainingRewindTxt.text );
		// Both messages show together and hide after two seconds.
		c.RewardFailed ();
		c.RewardUnAvailable ();
		Assert.True ( c.VideoFailed.activeSelf && c.VideoUnavailable.activeSelf );
		Program.wait ( 2.1f );
		Assert.False ( c.VideoFailed.activeSelf || c.VideoUnavailable.activeSelf );
	}
}
