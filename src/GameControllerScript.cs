/*
 * Runs one driving level from spawn to exit. Awake loads the level scene named by `level`
 * additively, and Start spawns the chosen truck, starts a once-per-second countdown timer and arms
 * the first state change. The shared currentState field gates every step: isObjective moves to
 * isControlSelection, selectControls moves to isWaitForStart, toggleEngine moves to isGamePlay,
 * and from there the flow goes to pause, level clear, game over or isLoading. Cash, score,
 * settings and progress are kept in PlayerPrefs keys such as "Cash", "Score", "Music" and
 * "LevelsCleared". A rewind feature spends a small balance of rewinds and runs the timer backwards
 * while active, and a rewarded video refills that balance through the "finished" key, which Update
 * polls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameControllerScript : MonoBehaviour {

	public enum GameState
	{
		isObjective,
		isControlSelection,
		isWaitForStart,
		isGamePlay,
		isPause,
		isLevelClear,
		isGameOver,
		isLoading
	}
	[HideInInspector]
	public GameState currentState = GameState.isObjective;

	GameObject playerRef;
	LightController playerLights;
	/// <summary>
	/// True from rewindManagerStart until rewindManagerEnd. While it is set, UpdateTime adds
	/// seconds instead of removing them, and rewindcanvas will not reopen the prompt.
	/// </summary>
	private bool rewindInProgress;
	public Text remainingRewindTxt;
	public Text remainingRewindTxt2;
	public GameObject rewindbutn;
	public GameObject rewindStopButn; 
	public GameObject rewindCanvas;
	public string level;
	public GameObject VideoFailed;
	public GameObject VideoUnavailable; 

	[Header ("Player Vehicles")]
	public GameObject[] truckArray;
	public bool isTrailer = false;

	[Header ("Gameobject to instantiate at back of truck or else leave empty ")]
	public GameObject woodenStock;
	GameObject woodenStockPrefab;

	[Header ("Level Elements")]
	public Transform instPoint;
	public Transform DestinationPoint;
	public GameObject cameraObj ; 
	public GameObject trailerShadow;

	[Header ("ADS")]
	public MobFox AdsMobfox;

	[Header ("Canvas Elements")]
	public GameObject[] controls; 
	public GameObject[] objectiveElements; 
	public GameObject pauseDialogue; 
	public GameObject controlDialogue; 
	public GameObject levelClearDialogue; 
	public GameObject gameOverDialogue; 	
	public Text gameTime;
	public Text pauseGameTime;
	public Text levelClearTime;
	public Text gameOverTime;
	public Text pauseScore;
	public Text levelClearScore;
	public Text gameOverScore;
	public int cutSceneSubsTime;
	public GameObject winningText;

	[Header ("Button Index")]
	public int engineButton;
	private int typeOfControl;

	/// <summary>
	/// Remaining rewind balance. It starts at 2, each rewind spends one, and a granted rewarded
	/// video sets it back to 1 rather than adding to it.
	/// </summary>
	int count= 2;
	/// <summary>
	/// Thresholds in seconds still left on the timer when the level is cleared; clearScreen
	/// compares them with presentLevelTimer to pick Cash1, Cash2 or Cash3.
	/// </summary>
	[Header ("winning position")]
	public int first;
	public int second;
	public int third;

	[Header ("winning cash")]
	public int Cash1;
	public int Cash2;
	public int Cash3;

	[Header ("Sound/Music")]
	public AudioSource bgMusic;
	public AudioClip winningSound;
	AudioClip tempClip;
	public AudioClip click;
	public AudioSource clickSource;
	public AudioSource rewindSound;
	public AudioSource countdownSound;

	[Header ("Loading")]
	public GameObject loadingBG;
	public Texture truck;
	public Texture blackBG;
	public Texture blueBG;
	/// <summary>
	/// Must be assigned before showProgress starts, because that coroutine polls isDone on it every
	/// frame.
	/// </summary>
	AsyncOperation loadingProgress = null;
	/// <summary>
	/// Progress percentage from 0 to 100 that OnGUI draws as the loading bar.
	/// </summary>
	float counter = 0.0f;
	int countMilliSecond;
	public static float gameScore;

	/// <summary>
	/// Seconds left in the level. Start reads it from gameTimer, UpdateTime moves it, and Update
	/// formats it into levelTime.
	/// </summary>
	float presentLevelTimer;
	float tempLevelTimer;
	int mins;
	int secs;
	int millisecs;
	string levelTime;
	RCC_CarControllerV3 rcc_CarControllerV3;
	public GameObject panel;
	/// <summary>
	/// Indexed by the loaded scene's build index, so every level scene index must fall within these
	/// 21 entries. For example, scene 3 gets 100 seconds.
	/// </summary>
	int[] gameTimer = new int[] { 999, 120, 120, 100, 120, 120, 130, 130, 130, 135, 180, 250, 220, 200, 200, 210, 300, 250, 220, 200, 420 };

	/// <summary>
	/// Simulated progress rather than real load progress. At 0.5 per frame it reaches 60 in 120
	/// frames, then 0.05 per frame up to 80 takes 400 frames, then it creeps by 0.01. It snaps to
	/// 100 once the load reports done. Yielding null runs the loop every frame even when timeScale
	/// is 0, as it is when loading from the pause menu.
	/// </summary>
	IEnumerator showProgress()
	{
		loadingBG.SetActive(true);
		while(!loadingProgress.isDone)
		{
			if(counter <60) 
			{
				counter += 0.5f;
			}
			else if(counter < 80)
			{
				counter += 0.05f;
			}
			else if(counter < 100)
			{
				counter += 0.01f;
			}
			yield return null;
		}

		counter = 100f;

	}


void Awake()
{
	// Additive loading adds the level's contents without unloading this scene, so the controller
	// and its UI stay alive.
	Application.LoadLevelAdditive(level);
	blMiniMap = FindObjectOfType(typeof(bl_MiniMap)) as bl_MiniMap;

	print  ( "IM AWAKE" );

}

	void buttonClick()
	{
		clickSource.PlayOneShot (click);
	}

	//Pause handling based on buttons
	public void pauseGame()
	{
		buttonClick ();
		// Ignored while waiting for the engine start. Escape only calls this during isGamePlay,
		// but UI buttons can reach it in other states.
		if ( currentState != GameState.isWaitForStart )
		{
			Singleton<Game_Analytics_Script>.Instance.IntAdsCalled("Pause");
			FGLEnhance.ShowInterstitialAd ("default");
			pauseDialogue.SetActive ( true );
			currentState = GameState.isPause;
			foreach ( GameObject control in controls )
				control.SetActive ( false );
			// A timeScale of 0 also freezes scaled Invoke timers, so the once-per-second
			// UpdateTime stops and the countdown holds still while paused.
			Time.timeScale = 0f;
			AudioListener.volume = 0f;
			pauseGameTime.text= levelTime;
			// "Score" is the cash total that Start copied at level start, so the pause screen
			// shows cash before this level's reward.
			pauseScore.text= PlayerPrefs.GetInt("Score").ToString();
		}
	}

	//Pause dialogue handling
	public void pauseElements ( int action )
	{
		buttonClick ();
		// Action 0 loads scene 0, action 1 reloads the current level, and action 2 resumes. Resume
		// leaves the control named "Engine ON/OFF" hidden because the engine was already started.
		switch ( action )
		{
			case 0:
				currentState = GameState.isLoading;
				Singleton<Game_Analytics_Script>.Instance.LevelLoading();
				loadingProgress = Application.LoadLevelAsync(0);
				StartCoroutine(showProgress());
				break;
			case 1:
				currentState = GameState.isLoading;
				Singleton<Game_Analytics_Script>.Instance.LevelLoading();
				loadingProgress = Application.LoadLevelAsync(Application.loadedLevel);
				StartCoroutine(showProgress());


				break;
			case 2:
				Time.timeScale = 1f;
				currentState = GameState.isGamePlay;
				pauseDialogue.SetActive ( false );
				foreach ( GameObject control in controls )
					if ( control.name != "Engine ON/OFF" )
						control.SetActive ( true );

				// Volume is restored from the Music preference, as Start sets it; a Music
				// preference of 1 keeps it muted after resume.
				if ( PlayerPrefs.GetInt ( "Music" ) != 1 )
					AudioListener.volume = 1f;
				break;
			
		}
	}

	public void repaircardamage()
	{
		playerRef.GetComponent<RCC_CarControllerV3> ().repairNow = true;
	}


	//Level clear dialogue handling
	public void levelClearMenu ( int action )
	{
		buttonClick ();
		switch ( action )
		{
			case 0:
				currentState = GameState.isLoading;
				Singleton<Game_Analytics_Script>.Instance.LevelLoading();
				loadingProgress = Application.LoadLevelAsync(0);
				StartCoroutine(showProgress());

				break;
			case 1:
				currentState = GameState.isLoading;
				Singleton<Game_Analytics_Script>.Instance.LevelLoading();
				loadingProgress = Application.LoadLevelAsync(Application.loadedLevel);
				StartCoroutine(showProgress());


				break;
			case 2:

			currentState = GameState.isLoading;
			Singleton<Game_Analytics_Script>.Instance.LevelLoading();

			// Moves on by loading the scene that follows the current one in build order.
			loadingProgress = Application.LoadLevelAsync(Application.loadedLevel+ 1);
			StartCoroutine(showProgress());
				break;
			
		}
	}

	//Game over dialogue handling
	public void gameOverMenu ( int action )
	{
		buttonClick ();
		switch ( action )
		{
			case 0:
				currentState = GameState.isLoading;
				Singleton<Game_Analytics_Script>.Instance.LevelLoading();

			loadingProgress = Application.LoadLevelAsync(0);
			StartCoroutine(showProgress());
			break;
			case 1:
				currentState = GameState.isLoading;
				Singleton<Game_Analytics_Script>.Instance.LevelLoading();

			loadingProgress = Application.LoadLevelAsync(Application.loadedLevel);
			StartCoroutine(showProgress());
			break;
		}
	}

	//Called when Game Over
	public void gameOver ()
	{
		Singleton<Game_Analytics_Script>.Instance.IntAdsCalled("GameOver");
		FGLEnhance.ShowInterstitialAd ("default");
		currentState = GameState.isGameOver;
		bgMusic.clip = null;
		foreach ( GameObject control in controls )
			control.SetActive ( false );
		gameOverDialogue.SetActive ( true );

		gameOverTime.text = levelTime;
		// Game over shows the stored "Cash" total directly, because no reward is added on this
		// path.
		gameOverScore.text = PlayerPrefs.GetInt("Cash").ToString();
	}

	//Skip Cut Scene
	public void skipCutScene()
	{
		buttonClick ();
		controlSelectionFunction ();

	}

	public void startPanel()
	{
		panel.SetActive ( false );
	}

	//Advance Controls
	public void leftInd()
	{
		buttonClick ();
		playerLights.leftIndOn ();

	}
	public void rightInd()
	{
		buttonClick ();
		playerLights.rightIndOn ();

	}
	public void doubleInd()
	{
		buttonClick ();
		playerLights.doubleIndicators ();

	}
	public void frontLights()
	{
		buttonClick ();
		playerLights.frontLightsToggle ();

	}
	public void playSound( int soundToPlay )
	{
		switch ( soundToPlay )
		{
			case 0:
				playerLights.playReverseSound();
				break;
			case 1:
				playerLights.playBrakeSound();
				break;
			case 2:
				playerLights.playWiperSound();
				break;
			case 3:
				playerLights.playHornSound();
				break;
			case 4:
				playerLights.playRadioChatter();
				break;
			default:
				Debug.Log ("Wrong entry in playSound");
				break;
			

		}
	}

	void clearScreen()
	{		
		winningText.SetActive(false);			
		levelClearDialogue.SetActive(true);
		levelClearTime.text = levelTime;

		// Awards only when the total plus 2500 stays at or below 2,100,000,000, which keeps the
		// stored int under its maximum of 2,147,483,647. Otherwise the unchanged total is shown.
		if(PlayerPrefs.GetInt("Cash") + 2500 <= 2100000000)
		{
			// Example: with first=60 and second=30, 75 seconds left pays Cash1, 45 pays Cash2 and
			// 10 pays Cash3.
			if( presentLevelTimer >= first)
			{
				PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash")+ Cash1);
				levelClearScore.text = PlayerPrefs.GetInt("Cash").ToString();
			}
			else if(presentLevelTimer >= second && presentLevelTimer < first)
			{
				PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash")+ Cash2);
				levelClearScore.text = PlayerPrefs.GetInt("Cash").ToString();
			}
			else if(presentLevelTimer < second)
				{
				PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash")+ Cash3);
				levelClearScore.text = PlayerPrefs.GetInt("Cash").ToString();
				}
		}
		else
		{
			levelClearScore.text = PlayerPrefs.GetInt("Cash").ToString();
		}
	}

	//Level Clear
	public void LevelClear ()
	{
		// The state is set first so that UpdateTime stops counting down while the result plays
		// out.
		currentState = GameState.isLevelClear;

		Singleton<Game_Analytics_Script>.Instance.IntAdsCalled("LevelClear");
		FGLEnhance.ShowInterstitialAd ("default");
		// A "Music" value of 0 means music is on, so the win jingle replaces the looping track.
		if ( PlayerPrefs.GetInt ( "Music" ) == 0 )
		{
			bgMusic.clip = winningSound;
			bgMusic.loop = false;
			bgMusic.Play ();
		}
		winningText.SetActive(true);

		// Raises "LevelsCleared" to the current index plus 1 when the stored value is not already
		// higher, so replaying an earlier level never lowers progress.
		if(PlayerPrefs.GetInt("LevelsCleared") <= Application.loadedLevel + 1 )
		{
			PlayerPrefs.SetInt("LevelsCleared",Application.loadedLevel + 1);

		}

		// The winning text stays on screen for 2 scaled seconds before clearScreen swaps it for
		// the result dialog.
		Invoke("clearScreen",2f);


		foreach ( GameObject control in controls )
			control.SetActive ( false );

	}
	/// <summary>
	/// Choose your control for game
	/// 
	/// </summary>
	/// <param name="controlsType">
	/// Controls type.
	/// 0=TOUCH CONTROLS
	/// 1=STEERING WHEEL CONTROLS
	/// 2=PHONE TILT CONTROLS
	/// </param>
	public void selectControls ( int controlsType )
	{
		buttonClick ();
		typeOfControl = controlsType;
		switchToPlayMode();
	}

	/// <summary>
	/// While loading, draws a black strip over the bottom 10% of the screen, a blue fill counter
	/// percent wide, and a truck icon at the fill's edge. Example: at counter 50 on a
	/// 1000-pixel-wide screen, the fill is 500 pixels wide and the truck sits at x=500.
	/// </summary>
	void OnGUI()
	{
		switch(currentState)
		{
		case GameState.isLoading:

			GUI.DrawTexture (new Rect (0, (Screen.height * 0.9f), Screen.width, (Screen.height * 0.1f)), blackBG);
			GUI.DrawTexture (new Rect ((counter / 100) * Screen.width, (Screen.height * 0.9f), (Screen.width * 0.1f), (Screen.height * 0.1f)), truck);
			GUI.DrawTexture (new Rect (0, (Screen.height * 0.9f), (counter / 100) * Screen.width, (Screen.height * 0.1f)), blueBG);

			break;

		}
	}
	/// <summary>
	/// Acts only in isControlSelection, so repeated taps after the first are ignored. typeOfControl
	/// 0 selects touch, 1 the steering wheel and 2 tilt; any other value falls back to touch.
	/// </summary>
	void switchToPlayMode()
	{
		if ( currentState == GameState.isControlSelection )
		{
			controlDialogue.SetActive ( false );
			foreach ( GameObject control in controls )
				control.SetActive ( true );

			switch(typeOfControl)
			{
			case 0:
				rcc_CarControllerV3.RCCSettingsInstance.useAccelerometerForSteering = false;
				rcc_CarControllerV3.RCCSettingsInstance.useSteeringWheelForSteering = false;
				break;
			case 1:
				rcc_CarControllerV3.RCCSettingsInstance.useAccelerometerForSteering = false;
				rcc_CarControllerV3.RCCSettingsInstance.useSteeringWheelForSteering = true;
				break;
			case 2:
				rcc_CarControllerV3.RCCSettingsInstance.useAccelerometerForSteering = true;
				rcc_CarControllerV3.RCCSettingsInstance.useSteeringWheelForSteering = false;
				break;
			default:
				rcc_CarControllerV3.RCCSettingsInstance.useAccelerometerForSteering = false;
				rcc_CarControllerV3.RCCSettingsInstance.useSteeringWheelForSteering = false;
				break;
			}
				
			foreach ( GameObject objective in objectiveElements )
				objective.SetActive ( true );

			// The countdown sound starts 2.2 seconds after controls appear. Gameplay itself waits
			// for toggleEngine.
			Invoke ( "CountDownPlay", 2.2f );

			currentState = GameState.isWaitForStart;
		}

	}
	public  void CountDownPlay ()
	{

		countdownSound.Play ();
	}

	//Controls to be shown after cut scene is over
	public void controlSelectionFunction()
	{

		// Reached both from Start's one-second Invoke and from skipCutScene. The state check makes
		// whichever call comes second do nothing.
		if ( currentState == GameState.isObjective )
		{
			currentState = GameState.isControlSelection;
			controlDialogue.SetActive ( true );
		}
	}

	//Toggle Engine On
	public void toggleEngine()
	{
		buttonClick ();

		// The engine button works only once, from isWaitForStart. It hides the control at index
		// engineButton and starts the countdown by entering isGamePlay.
		if(currentState == GameState.isWaitForStart)
		{
			StartCoroutine ( rcc_CarControllerV3.StartEngineDelayed ());
			controls [ engineButton ].SetActive ( false );
			currentState = GameState.isGamePlay;
		}
	}

	//Update Timer
	void UpdateTime()
	{
		// Runs once per scaled second. During a rewind each tick gives a second back. When the
		// count reaches 0 or below, the level ends through gameOver.
		if ( currentState == GameState.isGamePlay )
		{
			gameTime .text = levelTime;
			if(rewindInProgress == true)
			{
				presentLevelTimer++;
			}else{
				presentLevelTimer--;
			}

			if ( presentLevelTimer <= 0 )
			{
				currentState = GameState.isGameOver;

				gameOver ();

				gameOverDialogue.SetActive ( true );

				foreach ( GameObject control in controls )
					control.SetActive ( false );
			}
		}
	}

	void PlayMusic()
	{
		if ( PlayerPrefs.GetInt ( "Music" ) == 0 ) {
			bgMusic.Play();
			bgMusic.loop = true;
		}
	}

	void Start () {

		Invoke("startPanel",1f);
		InvokeRepeating("BannerAd",1f,30);

		PlayerPrefs.SetInt ( "Score", PlayerPrefs.GetInt ( "Cash" ));
		InvokeRepeating ( "UpdateTime", 0, 1 );
		Time.timeScale = 1;
		Invoke ( "controlSelectionFunction", 1f );
		currentState = GameState.isObjective;
		PlayerPrefs.SetInt ( "Pause", 0 );
		PlayerPrefs.SetInt ( "GameOver", 0 );
		PlayerPrefs.SetInt ( "LevelClear", 0 );

		PlayMusic ();
		// A "Music" value of 1 mutes all audio through the listener, not only the music track.
		if ( PlayerPrefs.GetInt ( "Music" ) == 1 )
			AudioListener.volume = 0f;
		else
			AudioListener.volume = 1f;

		// A "Sound" value of 0 also starts the background track looping.
		if ( PlayerPrefs.GetInt ( "Sound" ) == 0 ) {
			bgMusic.Play();
			bgMusic.loop = true;
		}

		// Requires instPlayer to run after this line, since the steering settings below read
		// rcc_CarControllerV3, which instPlayer assigns.
		presentLevelTimer = gameTimer [ Application.loadedLevel ] ;
		tempLevelTimer = presentLevelTimer;

		instPlayer ( PlayerPrefs.GetInt ( "SelectedVehicle" ) );
		rcc_CarControllerV3.RCCSettingsInstance.useAccelerometerForSteering = false;
		rcc_CarControllerV3.RCCSettingsInstance.useSteeringWheelForSteering = false;
	}	

	void instPlayer ( int index )
	{
		playerRef = Instantiate ( truckArray[index], instPoint.position, instPoint.rotation ) as GameObject;
		playerLights = playerRef.GetComponent<LightController > ();
		cameraObj.GetComponent<RCC_Camera>().playerCar = playerRef.transform;
		rcc_CarControllerV3 = playerRef.GetComponent<RCC_CarControllerV3> ();

		// The truck stays kinematic for one second (insDeley) so it holds at the spawn point
		// before physics takes over.
		playerRef.GetComponent<Rigidbody > ().isKinematic = true;
		StartCoroutine ( insDeley () );

		if(isTrailer == true)
		trailerShadow.GetComponent<FollowScript> ().followObject (playerRef.transform.FindChild ("Cargo_Box").FindChild ("TrailerShadowPoint") , true);
		else if(trailerShadow)
			trailerShadow.GetComponent<FollowScript> ().followTransform = null ;

			if(woodenStock != null){
				// Spawns at the truck's first child and copies only its X and Z rotation, with yaw
				// set to 0.
				woodenStockPrefab = Instantiate ( woodenStock , playerRef.transform.GetChild(0).position , Quaternion.Euler(playerRef.transform.GetChild(0).rotation.eulerAngles.x , 0 , playerRef.transform.GetChild(0).rotation.eulerAngles.z ) ) as GameObject;
			}

		cameraObj.SetActive(true);
	}



	bl_MiniMap blMiniMap;
	void Update () {
		// Applies a granted rewarded video on the frame after RewardedCoins sets the flag, then
		// clears the flag so the refill happens once.
		if (PlayerPrefs.GetInt ("finished") == 1) {
			count = 1;
			remainingRewindTxt.text = "" + count;
			remainingRewindTxt2.text = "" + count;
			PlayerPrefs.SetInt("finished",0);
		}
		if ( currentState == GameState.isGamePlay )
		{
			// Example: 125 seconds left gives 02:05. The third field is a per-frame counter, not
			// real milliseconds. countMilliSecond wraps from 59 back to 0, so the display counts
			// 59 down to 1 and then shows 60.
			mins = (int)( presentLevelTimer / 60 );
			secs = (int)( presentLevelTimer % 60 );
			millisecs = (int)(presentLevelTimer % 60);



			countMilliSecond = countMilliSecond + 1;

			if(countMilliSecond == 60)
				countMilliSecond = 0;
			levelTime = string .Format ( "{0:00}:{1:00}:{2:00}", mins, secs, (60 - countMilliSecond) );
			gameTime .text = levelTime;

		}

		// Escape toggles between pause and resume.
		switch ( currentState )
		{
			case GameState.isObjective:
				
			break;
			case GameState.isGamePlay:
				if ( Input.GetKeyDown ( KeyCode.Escape ) )
					pauseGame ();
			break;
			case GameState.isPause:
				if ( Input.GetKeyDown ( KeyCode.Escape ) )
					pauseElements ( 2 );
			break;
			case GameState.isControlSelection:
			break;

		}
	}

	//REWIND FUNCTIONS
	public void rewindcanvas()
	{
		// to show the canvas which shows the rewind prompts
		// canvas is shown only once per rewind action
		if (!rewindInProgress) {
			Debug.Log ("in rewindcanvas function ");
			foreach ( GameObject control in controls )
				control.SetActive ( false );
			playerRef.GetComponent<RCC_CarControllerV3> ().canControl = false;
			// Slow motion at 0.3 speed keeps the scene moving while the rewind prompt is open.
			Time.timeScale = 0.3f;
			rewindCanvas.SetActive (true);
		} 
	}


	// this function will intitiate the rewind manager, also disable the rewind buttons
	// also adds the remaining potential rewind, so user can see how many rewinds he has left
	public void rewindManagerStart()
	{
		// hide the canvas display rewind prompts
		rewindCanvas.SetActive (false);

		// Disable controls and player movement
		foreach ( GameObject control in controls ) 
		{
			control.SetActive(false);
		}
		playerRef.GetComponent<RCC_CarControllerV3> ().canControl = false;

		// With no rewinds left, the prompt is shown again in slow motion. Otherwise one rewind is
		// spent and the rewind runs at normal speed.
		if (count == 0) {
			// player has no rewind balance, rewind prompts shown again
			Time.timeScale = 0.3f;
			rewindCanvas.SetActive (true);
		} else {
			//player has some rewind balance
			// decrement the UI balance
			count--;
			// start the rewind and play the rewind sound
			rewindInProgress = true;
			Time.timeScale = 1;
			remainingRewindTxt.text = "" + count;
			remainingRewindTxt2.text = "" + count;
			RewindManager.StartRewind ();
			rewindSound.Play ();
			// Stops the rewind sound after 6 scaled seconds even if the rewind is still running.
			Invoke ("StopRewindSound", 6);
			rewindStopButn.SetActive (true);
		}
	}


	public void StopRewindSound()
	{
		rewindSound.Stop ();
	}

	// this function will stop the rewind manager, also enable the control buttons
	// also makes any calls required when the rewind action ends
	public void rewindManagerEnd()
	{
		rewindSound.Stop ();
		// enable the buttons
		foreach (GameObject control in controls) 
		{
			// The control at index 5 stays hidden after a rewind, so controls must hold at least
			// six entries.
			if (control == controls [5])
				continue;
			control.SetActive (true);
		}
		// enable the player
		playerRef.GetComponent<RCC_CarControllerV3> ().canControl = true;
		rewindStopButn.SetActive (false);
		rewindCanvas.SetActive (false);
		rewindInProgress = false;
		Time.timeScale = 1f;
		RewindManager.StopRewind ();
		// Clears the truck's velocity so it does not carry momentum out of the rewound motion.
		playerRef.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
		if (woodenStock != null) {
			// Requires the wooden stock to have at least eight children, each with a Rigidbody.
			for (int i = 0; i < 8; i++) {
				woodenStockPrefab.transform.GetChild (i).GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
				print ("stop");
			}
		}

	}


	public void WatchAds()
	{
		Singleton<Game_Analytics_Script>.Instance.RewardedAdsCalled("InGameReward");
		FGLEnhance.ShowRewardedAd("NEUTRAL", RewardedCoins, RewardFailed, RewardUnAvailable);
	}

	/// <summary>
	/// The reward type and amount are not used. The method only sets the flag that Update turns
	/// into one rewind.
	/// </summary>
	public void RewardedCoins(FGLEnhance.RewardType rewardType, int count)
	{
		PlayerPrefs.SetInt("finished",1);
	}
	public void RewardFailed()
	{
		// The failure message stays up for 2 scaled seconds. OffCanvas then hides both video
		// messages.
		VideoFailed.SetActive (true);
		Invoke ("OffCanvas", 2);

	}
	public void RewardUnAvailable()
	{
		VideoUnavailable.SetActive (true);
		Invoke ("OffCanvas", 2);
	}
	void OffCanvas()
	{
		VideoFailed.SetActive (false);
		VideoUnavailable.SetActive (false);
	}


	public void skipbutn()
	{
		// Declining a rewind ends the level as a loss.
		rewindCanvas.SetActive (false);
		gameOver ();
	}

	void stopSacks()
	{
		// Zeroes the velocity of the wooden stock's first four children, which must exist and each
		// have a Rigidbody.
		for (int i = 0; i < 4; i++) {
			woodenStockPrefab.transform.GetChild (i).GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
			print ("stop");
		}
	}

	void unstopSacks()
	{
		// Zeroes the velocity of the first four wooden stock children, the same way as stopSacks.
		for (int i = 0; i < 4; i++) {
			woodenStockPrefab.transform.GetChild (i).GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
			print ("stop");
		}
	}

	IEnumerator insDeley ()
	{
		// WaitForSeconds uses scaled time, so pausing during this first second delays the release.
		yield return new WaitForSeconds ( 1f );
		playerRef.GetComponent<Rigidbody > ().isKinematic = false;
	}

	public void BannerAd()
	{
		// Start repeats this every 30 seconds, beginning 1 second after Start.
		AdsMobfox.ShowMobFoxBanner ();
	}
}
