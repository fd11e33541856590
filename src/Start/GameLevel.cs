/*
 * Builds the "Game" level's object tree in code. Build makes the GameSceneManager root, creates
 * each child through Scene, and stores it in a public field of the manager or of the component
 * that owns it. The player panels, cards, buy-in panel and board are handed to private helpers.
 * Objects that code shows later are made inactive through Scene's active flag. Clicks reach
 * methods by name, such as "CallClicked" on the scene manager or "ShowNextTutorial" on the
 * tutorial manager, so those strings must match the target methods. The main camera, the camera
 * side object, the board and both board scripts are made with no parent, beside GameScene.
 */
using UnityEngine;

/// <summary>
/// The level "Game": GameScene with the two player panels, the deck, the player's buttons, the
/// game end panel, the tutorial steps, the board with its squares and the two board scripts.
/// </summary>
public static class GameLevel {

	public static void Build(){
		GameSceneManager scene = Scene.Make<GameSceneManager> ("GameScene");
		GameObject root = scene.gameObject;
		scene.myGame = Scene.Make ("MyGame", root);
		scene.GamePanel = Scene.Make ("GamePanel", root);
		scene.PotMoneyLabel = Scene.Label ("PotMoney", scene.GamePanel, "0");
		GameObject boardCamera = Scene.Make ("BoardCamera", root);
		// A depth of -1 makes this camera render before cameras of higher depth. The same object
		// is also handed to the game end manager as its CameraToDisable.
		boardCamera.AddComponent<Camera> ().depth = -1;
		scene.CameraToDisable = boardCamera;
		GameObject mainCamera = Scene.Make ("MainCamera");
		// The MainCamera tag is what Camera.main looks up.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera> ();
		GameObject cameraSide = Scene.Make ("CameraSide");
		cameraSide.AddComponent<TweenPosition> ();
		cameraSide.AddComponent<TweenRotation> ();

		// Both panel builders and BuildCards parent their objects under scene.GamePanel, so they
		// must run after it is set above. Each builder returns the panel object, not its meta
		// component.
		scene.MePlayerPanel = BuildMePanel (scene);
		scene.YouPlayerPanel = BuildYouPanel (scene);
		BuildCards (scene);

		scene.RealPlayerButtons = Scene.Make ("RealPlayerButtons", scene.GamePanel, false);
		// The call button's click goes to the scene manager, while the CallButtonMeta on the same
		// object holds its amount label and coin sprite. scene.CallMeta keeps the button object,
		// not the component. The raise button below follows the same pattern.
		GameObject call = Scene.Button ("CallButton", scene.RealPlayerButtons, scene, "CallClicked");
		CallButtonMeta callMeta = call.AddComponent<CallButtonMeta> ();
		callMeta.Amount = Scene.Label ("Amount", call);
		callMeta.MoneyLogo = Scene.Sprite ("MoneyLogo", call, "coin");
		scene.CallMeta = call;
		GameObject raise = Scene.Button ("RaiseButton", scene.RealPlayerButtons, scene, "RaiseClicked");
		RaiseButtonMeta raiseMeta = raise.AddComponent<RaiseButtonMeta> ();
		raiseMeta.Amount = Scene.Label ("Amount", raise);
		raiseMeta.MoneyLogo = Scene.Sprite ("MoneyLogo", raise, "coin");
		scene.RaiseMeta = raise;
		Scene.Button ("FoldButton", scene.RealPlayerButtons, scene, "FoldClicked");
		// Forfeit calls the same FoldClicked as the fold button, but it sits directly on
		// GamePanel, so hiding RealPlayerButtons leaves it as it is.
		scene.ForfietButton = Scene.Button ("ForfeitButton", scene.GamePanel, scene, "FoldClicked", null, false);
		scene.MainMenuButton = Scene.Button ("MainMenuButton", scene.GamePanel, scene, "GoToMainMenu", null, false);
		scene.CheckImage = Scene.Sprite ("CheckImage", scene.GamePanel, "check", false);
		scene.CheckMateImage = Scene.Sprite ("CheckMateImage", scene.GamePanel, "checkmate", false);

		scene.SpectateButtons = Scene.Make ("SpectateButtons", scene.GamePanel, false);
		Scene.Button ("SitButton", scene.SpectateButtons, scene, "SitSpectator");
		scene.ChairPanel = Scene.Sprite ("ChairPanel", scene.GamePanel, "chair", false);
		scene.BuyInPanel = BuildBuyInPanel (scene);

		// The end panel hangs from the root, not from GamePanel, and starts hidden. Of its four
		// win and lose sprites, only WinButtonReal gets a collider. The Facebook button is its one
		// child made active, so it shows as soon as the panel does.
		GameEndManager end = Scene.Make<GameEndManager> ("GameEndPanel", root, false);
		scene.GameEndPanel = end.gameObject;
		end.CameraToDisable = boardCamera;
		end.WinButton = Scene.Sprite ("WinButton", end.gameObject, "win", false);
		end.LooseButton = Scene.Sprite ("LooseButton", end.gameObject, "lose", false);
		end.WinButtonReal = Scene.Sprite ("WinButtonReal", end.gameObject, "win", false);
		end.WinButtonReal.AddComponent<BoxCollider> ();
		end.LooseButtonReal = Scene.Sprite ("LooseButtonReal", end.gameObject, "lose", false);
		end.GoToMenuButton = Scene.Button ("GoToMenuButton", end.gameObject, end, "SetMenuButton", null, false);
		end.FacebookBtn = Scene.Button ("FacebookButton", end.gameObject, end, "ShareOnFB");

		FurtherTutorialManager tutorials = Scene.Make<FurtherTutorialManager> ("FurtherTutorials", root);
		scene.FurtherTutorials = tutorials.gameObject;
		tutorials.TutorialBackground = Scene.Sprite ("TutorialBackground", tutorials.gameObject, "tutorialBackground", false);
		tutorials.tutorials = new GameObject[9];
		// Steps 1-5 and 7 go on with a click, step 8 starts the tutorial's chess game; step 6 stays up
		// while the player places, step 9 is the end.
		for (int i = 0; i < tutorials.tutorials.Length; i++) {
			// Object and sprite names use i + 1, so index 0 is "Tutorial1" with sprite
			// "tutorial1", and index i holds step i + 1. For example, i == 7 is step 8, which gets
			// Play.
			tutorials.tutorials [i] = Scene.Sprite ("Tutorial" + (i + 1), tutorials.gameObject, "tutorial" + (i + 1), false);
			if (i < 5 || i == 6)
				Scene.Button ("Next", tutorials.tutorials [i], tutorials, "ShowNextTutorial");
			if (i == 7)
				Scene.Button ("Play", tutorials.tutorials [i], tutorials, "LoadTutorialGame");
		}

		// The pawn-conversion panel holds a message label one level down, under
		// "PlayerMoveMessageMessage", and two sets of four piece cards. Each InAppCardConvert card
		// reuses the sprite of its plain counterpart.
		notificationController notifications = Scene.Make<notificationController> ("NotificationController", root);
		scene.NotificationController = notifications.gameObject;
		notifications.NotificationScreen = Scene.Make ("NotificationScreen", notifications.gameObject, false);
		notifications.ConvertPawnPanel = Scene.Make ("ConvertPawnPanel", notifications.gameObject, false);
		Scene.Label ("Message", Scene.Make ("PlayerMoveMessageMessage", notifications.ConvertPawnPanel));
		notifications.QueenCard = Scene.Sprite ("QueenCard", notifications.ConvertPawnPanel, "QueenCard");
		notifications.BishopCard = Scene.Sprite ("BishopCard", notifications.ConvertPawnPanel, "BishopCard");
		notifications.RookCard = Scene.Sprite ("RookCard", notifications.ConvertPawnPanel, "RookCard");
		notifications.KnightCard = Scene.Sprite ("KnightCard", notifications.ConvertPawnPanel, "KnightCard");
		notifications.InAppCardConvertQueen = Scene.Sprite ("InAppCardConvertQueen", notifications.ConvertPawnPanel, "QueenCard");
		notifications.InAppCardConvertBishop = Scene.Sprite ("InAppCardConvertBishop", notifications.ConvertPawnPanel, "BishopCard");
		notifications.InAppCardConvertRook = Scene.Sprite ("InAppCardConvertRook", notifications.ConvertPawnPanel, "RookCard");
		notifications.InAppCardConvertKnight = Scene.Sprite ("InAppCardConvertKnight", notifications.ConvertPawnPanel, "KnightCard");
		// All eight cards get a collider that starts disabled, so none of them takes a click until
		// code enables it.
		foreach (GameObject card in new GameObject[]{ notifications.QueenCard, notifications.BishopCard, notifications.RookCard, notifications.KnightCard,
			notifications.InAppCardConvertQueen, notifications.InAppCardConvertBishop, notifications.InAppCardConvertRook, notifications.InAppCardConvertKnight })
			card.AddComponent<BoxCollider> ().enabled = false;

		BuildBoard ();
		Scene.Make<ChessBoardInput> ("Script1");
		Scene.Make<ChessBoard> ("Script2");
	}

	/// <summary>
	/// Fills MePlayerMeta's fields with the panel's children and gives it the scene object. The
	/// time bar's slider starts full at 1, next to the initial texts "20" and "4:59". The turn
	/// logos, frames and check sprite start hidden.
	/// </summary>
	static GameObject BuildMePanel(GameSceneManager scene){
		MePlayerMeta me = Scene.Make<MePlayerMeta> ("MePlayerPanel", scene.GamePanel);
		GameObject panel = me.gameObject;
		me.GameSceneManagerObject = scene.gameObject;
		me.DP = Scene.Make<UITexture> ("DP", panel);
		me.Name = Scene.Make<UILabel> ("Name", panel);
		me.Score = Scene.Make<UILabel> ("Score", panel);
		me.MyTurnLogo = Scene.Sprite ("MyTurnLogo", panel, "myTurn", false);
		me.YourTurnLogo = Scene.Sprite ("YourTurnLogo", panel, "yourTurn", false);
		me.MyTurnDpFrameLogo = Scene.Sprite ("MyTurnDpFrame", panel, "myTurnFrame", false);
		me.YourTurnDpFrameLogo = Scene.Sprite ("YourTurnDpFrame", panel, "yourTurnFrame", false);
		me.TimeBar = Scene.Make ("TimeBar", panel);
		me.TimeBar.AddComponent<UISlider> ().value = 1;
		me.TimeLeft = Scene.Label ("TimeLeft", panel, "20");
		me.Clock = Scene.Label ("Clock", panel, "4:59");
		me.Check = Scene.Sprite ("Check", panel, "check", false);
		return panel;
	}

	/// <summary>
	/// Builds the opponent panel the same way as BuildMePanel, plus Golds and Level labels made
	/// through Scene.Label. DP, Name and Score are bare components with empty text.
	/// </summary>
	static GameObject BuildYouPanel(GameSceneManager scene){
		YouPlayerDetailMeta you = Scene.Make<YouPlayerDetailMeta> ("YouPlayerPanel", scene.GamePanel);
		GameObject panel = you.gameObject;
		you.GameSceneManagerObject = scene.gameObject;
		you.DP = Scene.Make<UITexture> ("DP", panel);
		you.Name = Scene.Make<UILabel> ("Name", panel);
		you.Score = Scene.Make<UILabel> ("Score", panel);
		you.Golds = Scene.Label ("Golds", panel);
		you.Level = Scene.Label ("Level", panel);
		you.MyTurnLogo = Scene.Sprite ("MyTurnLogo", panel, "myTurn", false);
		you.YourTurnLogo = Scene.Sprite ("YourTurnLogo", panel, "yourTurn", false);
		you.MyTurnDpFrameLogo = Scene.Sprite ("MyTurnDpFrame", panel, "myTurnFrame", false);
		you.YourTurnDpFrameLogo = Scene.Sprite ("YourTurnDpFrame", panel, "yourTurnFrame", false);
		you.TimeBar = Scene.Make ("TimeBar", panel);
		you.TimeBar.AddComponent<UISlider> ().value = 1;
		you.TimeLeft = Scene.Label ("TimeLeft", panel, "20");
		you.Clock = Scene.Label ("Clock", panel, "4:59");
		you.Check = Scene.Sprite ("Check", panel, "check", false);
		return panel;
	}

	/// <summary>
	/// Five cards a side, each over a blank slot; the deck turns them up as they are dealt.
	/// </summary>
	static void BuildCards(GameSceneManager scene){
		MyCardParents mine = Scene.Make<MyCardParents> ("MyCards", scene.GamePanel);
		OpponentCardParents theirs = Scene.Make<OpponentCardParents> ("YourCards", scene.GamePanel);
		scene.MyCardsPanel = mine.gameObject;
		scene.YouCardsPanel = theirs.gameObject;
		DeckHandler deck = Scene.Make<DeckHandler> ("Deck", scene.GamePanel);
		scene.Deck = deck.gameObject;
		mine.MyBlankCards = new GameObject[5];
		theirs.OpponentBlankCards = new GameObject[5];
		deck.myCards = new GameObject[5];
		deck.opponentCards = new GameObject[5];
		// For each i from 0 to 4, the loop fills index i of four arrays, so a blank slot, its card
		// and the deck's entry share an index: i = 0 gives "MyBlankCard1" and "MyCard1". Only the
		// player's cards pass the scene as click target.
		for (int i = 0; i < 5; i++) {
			mine.MyBlankCards [i] = Scene.Sprite ("MyBlankCard" + (i + 1), mine.gameObject, "BlankCard");
			theirs.OpponentBlankCards [i] = Scene.Sprite ("OpponentBlankCard" + (i + 1), theirs.gameObject, "BlankCard");
			deck.myCards [i] = Card ("MyCard" + (i + 1), mine.gameObject, scene);
			deck.opponentCards [i] = Card ("OpponentCard" + (i + 1), theirs.gameObject, null);
		}
	}

	/// <summary>
	/// With a click target, Scene.Button already supplies the collider, the UIButton and a
	/// CardClicked call to the scene manager. Without one, a plain object is made and only a
	/// UIButton, with no collider or click handler, is added below, so GetComponent&lt;UIButton&gt;
	/// finds one in both cases. Either way the card starts inactive with sprite "Card".
	/// </summary>
	static GameObject Card(string name, GameObject parent, GameSceneManager clickTarget){
		GameObject card = clickTarget != null
			? Scene.Button (name, parent, clickTarget, "CardClicked", null, false)
			: Scene.Make (name, parent, false);
		card.AddComponent<UISprite> ().spriteName = "Card";
		if (clickTarget == null)
			card.AddComponent<UIButton> ();
		// Cards take clicks only from the placement round on.
		card.GetComponent<UIButton> ().enabled = false;
		return card;
	}

	/// <summary>
	/// Builds the in-game buy-in panel, hidden under GamePanel, with both gsmRef and
	/// SceneManagerObject pointing at the scene manager. Its CantJoinRoom label is parented to
	/// GamePanel rather than the panel, so it can show while the panel is hidden. Join calls
	/// JoinRoomFromRoom.
	/// </summary>
	static GameObject BuildBuyInPanel(GameSceneManager scene){
		BuyIn_Manager buyIn = Scene.Make<BuyIn_Manager> ("BuyInPanel", scene.GamePanel, false);
		GameObject panel = buyIn.gameObject;
		buyIn.gsmRef = scene;
		buyIn.SceneManagerObject = scene.gameObject;
		buyIn.slider = Scene.Make ("Slider", panel);
		buyIn.slider.AddComponent<UISlider> ();
		buyIn.LowAmount = Scene.Label ("LowAmount", panel);
		buyIn.HighAmount = Scene.Label ("HighAmount", panel);
		buyIn.tobeSelected = Scene.Label ("SelectedAmount", panel, "0");
		buyIn.CantJoinRoom = Scene.Label ("CantJoinRoom", scene.GamePanel, "You do not have enough money to join this room", false);
		Scene.Button ("JoinButton", panel, buyIn, "JoinRoomFromRoom");
		Scene.Button ("CloseButton", panel, buyIn, "CloseBuyInManager");
		return panel;
	}

	/// <summary>
	/// The board and its 64 squares, "Square_a1" to "Square_h8", each hit by the mouse's ray; the
	/// renderer shows the placing colour.
	/// </summary>
	static void BuildBoard(){
		GameObject board = Scene.Make ("board");
		board.AddComponent<Rigidbody> ();
		// The outer loop runs over files 'a' to 'h' and the inner one over ranks 1 to 8, giving 8
		// × 8 = 64 squares. Because "Square_" is a string, both + steps concatenate: 'c' then 5
		// give "Square_c5".
		for (char file = 'a'; file <= 'h'; file++) {
			for (int rank = 1; rank <= 8; rank++) {
				GameObject square = Scene.Make ("Square_" + file + rank, board);
				square.AddComponent<Rigidbody> ();
				square.AddComponent<BoxCollider> ();
				// The renderer starts disabled, so no square is coloured until code turns it on.
				square.AddComponent<MeshRenderer> ().enabled = false;
			}
		}
	}
}
