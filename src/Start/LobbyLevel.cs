/*
 * Builds the lobby level's object tree in code. Build reads the game manager through
 * Singleton<GameManagerNew>.instance and uses its player controller at once, so it relies on the
 * objects TitleLevel makes on its first build. It creates the PlayerOptionSceenManager root and
 * links one buy-in panel and one not-enough-money label into every script that opens them. The row
 * templates for rooms, available players and invitations are made inactive and handed to their
 * list components. The helpers at the end wrap Scene for labels returned as components, clickable
 * sprites, spinners and help pages.
 */
using UnityEngine;

/// <summary>
/// The lobby level ("PlayerOptions"): what PlayerOptionSceenManager and the scripts it reaches find
/// by name or through their public fields. Panels the code opens start inactive, as do the row
/// templates the lists copy.
/// </summary>
public static class LobbyLevel {

	public static void Build(){
		GameManagerNew gm = Singleton<GameManagerNew>.instance;
		PlayerOptionSceenManager scene = Scene.Make<PlayerOptionSceenManager> ("PlayerOptionScene");
		GameObject root = scene.gameObject;
		scene.GameManagerReference = gm.gameObject;
		// ChokerMePlayer is the "MePlayer" object that TitleLevel makes and stores as
		// gm._playerController.
		scene.ChokerMePlayer = gm._playerController.gameObject;
		scene.BackgroundMusic = Resources.Load<AudioClip> ("BackgroundMusic");

		// The own details, the sound icon and the lobby's buttons.
		PlayerDetailMeta details = Scene.Make<PlayerDetailMeta> ("PlayerMeta", root);
		details.DP = Scene.Make<UITexture> ("DP", details.gameObject);
		details.Name = Text ("Name", details.gameObject);
		details.Money = Text ("Money", details.gameObject);
		details.Golds = Text ("Golds", details.gameObject);
		details.Trophies = Text ("Trophies", details.gameObject);
		scene.PlayerMeta = details.gameObject;
		// The sound icon is a sprite made clickable by OnClick, and it calls MuteSound on the game
		// manager rather than on the scene manager.
		OnClick (Scene.Sprite ("Volume", root, "sound"), gm, "MuteSound");
		Scene.Button ("PlayWithComputerButton", root, scene, "PlaywithComputer");
		Scene.Button ("HelpButton", root, scene, "StartHelp");
		Scene.Button ("CartButton", root, scene, "OpenCart");
		Scene.Button ("CartGoldsButton", root, scene, "OpenCartGolds");
		Scene.Button ("CartCoinsButton", root, scene, "OpenCartCoins");
		Scene.Button ("InviteFriendButton", root, scene, "InviteFriend");
		Scene.Button ("RefreshRoomsButton", root, scene, "RefreshRooms");
		Scene.Button ("QuitButton", root, scene, "QuitGame");
		Scene.Button ("TutorialButton", root, scene, "StartTutorial");
		scene.RefreshButton = Spinner ("RefreshButton", root, scene, "RefreshAvialablePlayers");
		scene.InvitationPanelRefreshButton = Spinner ("InvitationPanelRefreshButton", root, scene, "RefreshInvitations");

		// A button per stake of the game manager's table: UpdateStake(stake, true).
		GameObject stakes = Scene.Make ("Stakes", root);
		// Each key becomes a button name with slashes swapped for underscores, so a key such as
		// "10/20" gives "Stake_10_20". onClick[0] is the delegate Scene.Button added, with the
		// stake string as parameters[0]. parameters[1] is the target method's second argument, set
		// here to true.
		foreach (string stake in gm.roomsSelectedBuyIn.Keys)
			Scene.Button ("Stake_" + stake.Replace ('/', '_'), stakes, scene, "UpdateStake", stake).GetComponent<UIButton> ().onClick [0].parameters [1].value = true;

		// Notices and panels the code shows later.
		scene.LoadingRooms = Scene.Label ("LoadingRooms", root, "Loading Rooms", false);
		scene.ErrorTextOnLoadingRooms = Scene.Label ("ErrorTextOnLoadingRooms", root, "Error in loading rooms", false);
		scene.JoinRoomNotificationScreen = Scene.Label ("JoinRoomNotificationScreen", root, "Joining Room", false);
		scene.SpectateRoomScreen = Scene.Label ("SpectateRoomScreen", root, "Joining Room as Spectator", false);
		scene.InviteFriendDisplay = Scene.Make ("InviteFriendDisplay", root, false);
		scene.GiveInvitationInternal = Scene.Make ("GiveInvitationInternal", root);
		scene.Popup = Scene.Make ("Popup", root, false);
		scene.ConfirmationDialogue = Scene.Make ("ConfirmationDialogue", root, false);
		scene.MoneyConfirmationDialogue = Scene.Make ("MoneyConfirmationDialogue", root, false);
		scene.DailyBonus = Scene.Make ("DailyBonus", root, false);
		scene.tempPopUp = Scene.Make ("tempPopUp", root, false);
		// This one label is shared: the buy-in manager, the room row template and the invitation
		// row template all receive it as CantJoinRoom.
		GameObject cantJoin = Scene.Label ("CantJoinRoom", root, "You do not have enough money to join this room", false);

		scene.TutorialPanel = Scene.Make ("TutorialPanel", root, false);
		Scene.Button ("Skip", scene.TutorialPanel, scene, "SkipTutorial");
		// Skip goes to the scene manager, but Play goes to the game manager's FurtherTutorial.
		Scene.Button ("Play", scene.TutorialPanel, gm, "FurtherTutorial");

		HelpScreenManager help = Scene.Make<HelpScreenManager> ("HelpPanel", root, false);
		help.H_Screen1 = HelpPage (help, 1);
		help.H_Screen2 = HelpPage (help, 2);
		help.H_Screen3 = HelpPage (help, 3);
		scene.HelpPanel = help.gameObject;

		// The level screen is hidden inside a hidden panel, so both must be activated to show it,
		// as NotificationManager.SetLevelManagerScreen does.
		NotificationManager levels = Scene.Make<NotificationManager> ("NotificationPanel", root, false);
		levels.LevelManagerScreen = Scene.Make ("LevelManagerScreen", levels.gameObject, false);
		Scene.Button ("Easy", levels.LevelManagerScreen, scene, "PlayWithComputer", "easy");
		Scene.Button ("Medium", levels.LevelManagerScreen, scene, "PlayWithComputer", "medium");
		Scene.Button ("Hard", levels.LevelManagerScreen, scene, "PlayWithComputer", "hard");
		scene.NotificationPanel = levels.gameObject;

		// The store: three tabs, opened on the tab CartElement names; a button per pack of MyAssetStore.
		CartManager cart = Scene.Make<CartManager> ("CartPanel", root, false);
		GameObject c = cart.gameObject;
		cart.PlayerOptionSceneManagerObject = scene;
		cart.StoreButtons = Scene.Make ("StoreButtons", c);
		Scene.Button ("SelectGolds", cart.StoreButtons, cart, "SelectGolds");
		Scene.Button ("SelectCoins", cart.StoreButtons, cart, "SelectCoins");
		Scene.Button ("SelectPremiumPurchases", cart.StoreButtons, cart, "SelectPremiumPurchases");
		Scene.Button ("CloseCart", c, cart, "CloseCart");
		cart.Coins = Scene.Make ("Coins", c, false);
		foreach (int coins in Soomla.Store.Choker.MyAssetStore.CoinAmounts)
			Scene.Button ("Coins_" + coins, cart.Coins, cart, "AddCoins", coins.ToString ());
		cart.Golds = Scene.Make ("Golds", c, false);
		foreach (int golds in Soomla.Store.Choker.MyAssetStore.GoldAmounts)
			Scene.Button ("Golds_" + golds, cart.Golds, cart, "AddGolds", golds.ToString ());
		cart.PremiumPurchases = Scene.Make ("PremiumPurchases", c);
		Scene.Button ("AddTime", cart.PremiumPurchases, cart, "AddTime");
		Scene.Button ("AddTakeback", cart.PremiumPurchases, cart, "AddTakeback");
		Scene.Button ("AddConvertPawn", cart.PremiumPurchases, cart, "AddConvertPawn");
		scene.CartPanel = c;

		CartNotificationManager note = Scene.Make<CartNotificationManager> ("CartConfirmationNotification", root, false);
		note.Text = Scene.Label ("Text", note.gameObject);
		scene.CartConfirmationNotification = note.gameObject;

		// The invitation being sent: the invited player and a 15 s countdown.
		SetNotifyingPlayerManager notifying = Scene.Make<SetNotifyingPlayerManager> ("NotifyingOpponent", root, false);
		notifying.Dp = Scene.Make<UITexture> ("Dp", notifying.gameObject).gameObject;
		notifying.Name = Text ("Name", notifying.gameObject);
		notifying.Score = Text ("Score", notifying.gameObject);
		notifying.Timer = Text ("Timer", notifying.gameObject, "15");

		// The game manager, the room rows and the invitation rows all reference this one buy-in
		// panel b, so the panel each of them opens is this object, wired below to JoinRoom,
		// CreateAndJoinRoom and CloseBuyInManager.
		BuyIn_Manager buyIn = Scene.Make<BuyIn_Manager> ("BuyInPanel", root, false);
		GameObject b = buyIn.gameObject;
		buyIn.slider = Scene.Make<UISlider> ("Slider", b).gameObject;
		buyIn.LowAmount = Scene.Label ("LowAmount", b);
		buyIn.HighAmount = Scene.Label ("HighAmount", b);
		buyIn.tobeSelected = Scene.Label ("tobeSelected", b, "0");
		buyIn.SceneManagerObject = root;
		buyIn.CantJoinRoom = cantJoin;
		buyIn.NotifyingPlayerPanel = notifying.gameObject;
		// The panel an invitation's Invite opens (AvailablePlayerMeta).
		gm.ShowSelectedBuyIn = b;
		Scene.Button ("Join", b, buyIn, "JoinRoom");
		Scene.Button ("CreateAndJoin", b, buyIn, "CreateAndJoinRoom");
		Scene.Button ("Close", b, buyIn, "CloseBuyInManager");

		// The rooms of the stake: a row per room, copied from the template.
		addDynamically rooms = Scene.Make<addDynamically> ("RoomsPanel", root);
		// The room row is a hidden template that becomes the list's RoomPrefab. Its player count
		// starts at "0/2", and its buttons call JoinThisRoom and SpectateThisRoom on the row's own
		// RoomMeta.
		RoomMeta room = Scene.Make<RoomMeta> ("Room", rooms.gameObject, false);
		GameObject r = room.gameObject;
		r.AddComponent<UISprite> ();
		room.SceneManagerObject = root;
		room.RoomName = Scene.Label ("RoomName", r);
		room.Stake = Scene.Label ("Stake", r);
		room.TotalPlayers = Scene.Label ("TotalPlayers", r, "0/2");
		room.JoinButton = Scene.Button ("JoinButton", r, room, "JoinThisRoom");
		room.SpectateButton = Scene.Button ("SpectateButton", r, room, "SpectateThisRoom");
		room.ShowSelectedBuyIn = b;
		room.CantJoinRoom = cantJoin;
		room.InvitePlayerGiveInvitationPanel = scene.GiveInvitationInternal;
		rooms.RoomPrefab = r;
		scene.RoomsPanel = rooms.gameObject;

		// The other players in the lobby, each with an Invite button.
		AddAvailablePlayersDynamically available = Scene.Make<AddAvailablePlayersDynamically> ("AvailablePlayers", root);
		// The available-player template stays hidden, and its Invite button calls
		// InviteButtonClicked on the row's own AvailablePlayerMeta.
		AvailablePlayerMeta player = Scene.Make<AvailablePlayerMeta> ("AvailablePlayer", available.gameObject, false);
		GameObject p = player.gameObject;
		player.DP = Scene.Make<UITexture> ("DP", p).gameObject;
		player.Name = Scene.Label ("Name", p);
		player.Score = Scene.Label ("Score", p);
		player.Username = Scene.Label ("Username", p);
		player.Trophies = Scene.Label ("Trophies", p);
		player.Notification = notifying.gameObject;
		Scene.Button ("InviteButton", p, player, "InviteButtonClicked");
		available.AvailablePlayerPrefab = p;
		available.GameManagerObject = gm.gameObject;

		// The invitations received: inviter, buy-in, stake, countdown, accept and reject.
		AddInvitePlayersDynamically invites = Scene.Make<AddInvitePlayersDynamically> ("InvitePlayersList", root);
		// The invitation template also stays hidden. Its countdown text starts at "15", and it is
		// given the shared buy-in panel and not-enough-money label.
		InvitePlayerMeta invite = Scene.Make<InvitePlayerMeta> ("InvitePlayer", invites.gameObject, false);
		GameObject i = invite.gameObject;
		invite.Name = Scene.Label ("Name", i);
		invite.Dp = Scene.Make<UITexture> ("Dp", i).gameObject;
		invite.Score = Scene.Label ("Score", i);
		invite.Stake = Scene.Label ("Stake", i);
		invite.Trophies = Scene.Label ("Trophies", i);
		invite.TimeLeft = Text ("TimeLeft", i, "15");
		invite.BuyInManager = b;
		invite.CantJoinRoom = cantJoin;
		Scene.Button ("AcceptButton", i, invite, "AcceptButtonClicked");
		Scene.Button ("RejectButton", i, invite, "RejectButtonClicked");
		invites.InvitePlayerPrefab = i;

		// Set now as well as in the scripts' Start, for server events handled before it.
		gm.AvailablePlayersReference = available;
		gm.CurrentSceneReference = root;
	}

	/// <summary>
	/// Returns the UILabel component rather than the object, for fields typed as UILabel.
	/// </summary>
	static UILabel Text(string name, GameObject parent, string text = ""){
		return Scene.Label (name, parent, text).GetComponent<UILabel> ();
	}

	/// <summary>
	/// Adds a collider and a UIButton with one click delegate, making an existing object, here a
	/// sprite, clickable. Unlike Scene.Button, it passes no argument and does not create the
	/// object.
	/// </summary>
	static GameObject OnClick(GameObject go, MonoBehaviour target, string method){
		go.AddComponent<BoxCollider> ();
		go.AddComponent<UIButton> ().onClick.Add (new EventDelegate (target, method));
		return go;
	}

	/// <summary>
	/// A Scene.Button with a Spin added but disabled, so the button stays still until code enables
	/// the Spin.
	/// </summary>
	static GameObject Spinner(string name, GameObject parent, MonoBehaviour target, string method){
		GameObject go = Scene.Button (name, parent, target, method);
		go.AddComponent<Spin> ().enabled = false;
		return go;
	}

	/// <summary>
	/// Makes the hidden page "H_Screen&lt;n&gt;" with three buttons. The arrow methods' names are
	/// built from n, so n = 2 wires "HS2_R_Clicked" and "HS2_L_Clicked", while Close always calls
	/// CloseHelp.
	/// </summary>
	static GameObject HelpPage(HelpScreenManager help, int n){
		GameObject page = Scene.Make ("H_Screen" + n, help.gameObject, false);
		Scene.Button ("Right", page, help, "HS" + n + "_R_Clicked");
		Scene.Button ("Left", page, help, "HS" + n + "_L_Clicked");
		Scene.Button ("CloseHelp", page, help, "CloseHelp");
		return page;
	}
}
