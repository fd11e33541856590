/*
 * Builds the title level in code and, on its first build, the objects that last across levels.
 * Build looks for an object named "GameManager" and calls BuildLastingObjects only when none
 * exists, so a later load of this level reuses the first game manager. It then builds the play and
 * logout buttons, the login panel and the progress bar. Last, it points the game manager's
 * CurrentSceneReference at the new root.
 */
using UnityEngine;
using AssemblyCSharp;
using Soomla.Store.Choker;

/// <summary>
/// The title level: the play button, the login panel and the progress bar. Its first build also
/// makes the objects that live across levels, as the first scene did.
/// </summary>
public static class TitleLevel {

	/// <summary>
	/// Program registers this level under this name and loads it first.
	/// </summary>
	public const string Name = "PlayButtonScene";

	public static void Build(){
		// The lookup relies on the name given in BuildLastingObjects. If the two names differ,
		// every load of this level builds a second set.
		GameObject manager = GameObject.Find ("GameManager");
		GameManagerNew gm = manager == null ? BuildLastingObjects () : manager.GetComponent<GameManagerNew> ();

		PlayButtonSceneManager scene = Scene.Make<PlayButtonSceneManager> ("PlayButtonScene");
		GameObject root = scene.gameObject;
		scene.GameManagerReference = gm.gameObject;
		scene.BackgroundMusic = Resources.Load<AudioClip> ("BackgroundMusic");
		scene.DrumSound = Resources.Load<AudioClip> ("Drum");
		// The play button starts hidden while the logout button shows.
		scene.PlayButtonReference = Scene.Button ("PlayButton", root, scene, "RespondPlayButtonClick", null, false);
		scene.LogoutButtonReference = Scene.Button ("LogoutButton", root, scene, "LogoutButtonClicked");
		scene.TemporaryChokerLogo = Scene.Sprite ("ChokerLogo", root, "logo");
		scene.InitializingLogo = Scene.Sprite ("InitializingLogo", root, "initializing");
		scene.MovingCoinReference = Scene.Sprite ("MovingCoin", root, "coin");
		scene.MovingCoinReference.AddComponent<Animation> ();

		LoginPanelManager login = Scene.Make<LoginPanelManager> ("LoginPanel", root);
		login.UsernameFieldReference = Scene.Label ("Username", login.gameObject);
		login.PasswordFieldReference = Scene.Label ("Password", login.gameObject);
		login.InvalidLableReference = Scene.Label ("InvalidLabel", login.gameObject, "Invalid username or password", false);
		login.LoginButton = Scene.Button ("LoginButton", login.gameObject, scene, "LoginButtonClicked");
		scene.LoginPanelReference = login.gameObject;

		ProgressBarManager bar = Scene.Make<ProgressBarManager> ("ProgressBar", root);
		// The progress slider starts empty at 0, and the login-failed label starts hidden.
		bar.gameObject.AddComponent<UISlider> ().value = 0;
		bar.Background = Scene.Sprite ("Background", bar.gameObject, "barBackground");
		bar.Foreground = Scene.Sprite ("Foreground", bar.gameObject, "barForeground");
		bar.Message = Scene.Label ("Message", bar.gameObject, "Initializing");
		bar._LoginFailed = Scene.Label ("LoginFailed", bar.gameObject, "Login failed, please try again", false);
		scene.ProgressBarReference = bar.gameObject;

		gm.CurrentSceneReference = root;
	}

	/// <summary>
	/// The game manager, the service layer, the two player objects and the sound manager.
	/// </summary>
	static GameManagerNew BuildLastingObjects(){
		// Each clip is loaded from Resources by name, and a missing clip leaves its field null.
		SoundManager sounds = Scene.Make<SoundManager> ("SoundManager");
		sounds.CardShuffleSound = Resources.Load<AudioClip> ("CardShuffle");
		sounds.PieceMoveSound = Resources.Load<AudioClip> ("PieceMove");
		sounds.PiecePlacementSound = Resources.Load<AudioClip> ("PiecePlacement");
		sounds.RotateBoardSound = Resources.Load<AudioClip> ("RotateBoard");
		sounds.ChessGameSound = Resources.Load<AudioClip> ("ChessGame");
		sounds.WinSound = Resources.Load<AudioClip> ("Win");
		sounds.LooseSound = Resources.Load<AudioClip> ("Loose");

		PlayerController me = Scene.Make<PlayerController> ("MePlayer");
		PlayerController opponent = Scene.Make<PlayerController> ("OpponentPlayer");

		// All service components share one ServiceLayer object, which the game manager keeps as
		// ServiceLayerReference.
		GameObject services = Scene.Make ("ServiceLayer");
		CloudServices cloud = services.AddComponent<CloudServices> ();
		SmartFox_Manager smartFox = services.AddComponent<SmartFox_Manager> ();
		AppWarpController appWarp = services.AddComponent<AppWarpController> ();
		services.AddComponent<Listener> ();
		fbTestingScript facebook = services.AddComponent<fbTestingScript> ();

		GameObject manager = Scene.Make ("GameManager");
		manager.AddComponent<AudioSource> ();
		manager.AddComponent<AnalyticsController> ();
		manager.AddComponent<IAPManager> ();
		// GameManagerNew goes on the same object as the audio source, AnalyticsController and
		// IAPManager. It receives references to both players, the fbTestingScript component and
		// the services, and the cloud services get a link back to the manager object.
		GameManagerNew gm = manager.AddComponent<GameManagerNew> ();
		gm._playerController = me;
		gm.OpponentChokerPlayer = opponent;
		gm.FbManager = facebook;
		gm._SmartFoxManager = smartFox;
		gm._appwarpController = appWarp;
		gm.ServiceLayerReference = services;
		gm._CloudServicesReference = cloud;
		cloud.GameManagerReference = manager;
		return gm;
	}
}
