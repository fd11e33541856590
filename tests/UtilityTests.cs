/*
 * Runs utility scripts outside any level by building bare GameObjects, wiring their public fields
 * by hand, then driving them through Engine frames, Run commands and direct calls. Each test
 * checks what the scripts leave behind: which objects stay active, label texts, camera rectangles,
 * log lines or server state. Tests that talk to a server either start one on port 0 or enter the
 * lobby first.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using SmartFoxServer;

/// <summary>
/// The utility scripts no level holds, on objects the test makes and fills as the editor's inspector would.
/// </summary>
public class UtilityTests : GameWorld {

	/// <summary>
	/// Returns the GameObject rather than its UILabel because most fields it fills take
	/// GameObjects; callers that need the UILabel fetch it with GetComponent. The optional parent
	/// puts the label inside a container, so hiding the container hides the label too.
	/// </summary>
	static GameObject Label(string name, GameObject parent = null){
		GameObject g = new GameObject (name);
		g.AddComponent<UILabel> ();
		if (parent != null)
			g.transform.parent = parent.transform;
		return g;
	}

	[Theory]
	[InlineData (1024, 768, "4:3")]
	[InlineData (960, 640, "3:2")]
	[InlineData (1280, 800, "16:10")]
	[InlineData (1920, 1080, "16:9")]
	[InlineData (768, 1024, "16:9")]
	public void ScreenSelectorKeepsOnlyTheLayoutOfTheScreensAspect(int width, int height, string kept){
		// Screen size is set before Build so the selector sees this aspect; the portrait 768×1024
		// case expects the 16:9 layout to be kept.
		Screen.width = width;
		Screen.height = height;
		GameObject[] layouts = new[] { "4:3", "3:2", "16:10", "16:9" }.Select (n => new GameObject (n)).ToArray ();
		Engine.Build (() => {
			foreach (GameObject g in layouts)
				g.SetActive (false);
			ScreenSelector s = new GameObject ("Layouts").AddComponent<ScreenSelector> ();
			s.Aspect4Ratio3 = layouts[0]; s.Aspect3Ratio2 = layouts[1]; s.Aspect16Ratio10 = layouts[2]; s.Aspect16Ratio9 = layouts[3];
		});
		Engine.Wait (0.02f);
		// Layouts the selector drops may be destroyed or left inactive, and the null check counts
		// either as gone; exactly one name must remain.
		Assert.Equal (new[] { kept }, layouts.Where (g => g != null && g.activeSelf).Select (g => g.name));
	}

	[Fact]
	public void UIViewportPutsTheCameraBetweenTheTwoCorners(){
		Screen.width = 1000;
		Screen.height = 1000;
		UIViewport v = null;
		Engine.Build (() => {
			v = new GameObject ("Viewport").AddComponent<UIViewport> ();
			v.sourceCamera = new GameObject ("UICamera").AddComponent<Camera> ();
			v.topLeft = new GameObject ("TopLeft").transform;
			v.bottomRight = new GameObject ("BottomRight").transform;
			v.fullSize = 2;
		});
		v.topLeft.position = new Vector3 (100, 500, 0);
		v.bottomRight.position = new Vector3 (300, 200, 0);
		Engine.Wait (0.02f);
		Camera cam = v.GetComponent<Camera> ();
		// The expected values read the corners as pixels on the 1000×1000 screen: x 100/1000 =
		// 0.1, y 200/1000 = 0.2, width (300−100)/1000 = 0.2, height (500−200)/1000 = 0.3.
		Assert.Equal (new[] { 0.1f, 0.2f, 0.2f, 0.3f }, new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height });
		// Orthographic size equals the height fraction times fullSize: 0.3 × 2 = 0.6.
		Assert.Equal (0.6f, cam.orthographicSize, 4);
	}

	[Fact]
	public void DummyTableRaisesCallsFoldsAndStopsAtTheRaiseLimit(){
		Engine.Build (() => {
			dummyCallRaise t = new GameObject ("DummyTable").AddComponent<dummyCallRaise> ();
			t.PotMoney = Label ("Pot"); t.tormerixMoney = Label ("P1Money"); t.tormerixCalledMoney = Label ("P1Call"); t.tormerixRaiseMoney = Label ("P1Raise");
			t.galbetroMoney = Label ("P2Money"); t.galbetroCalledMoney = Label ("P2Call"); t.galbetroRaiseMoney = Label ("P2Raise");
			t.GameStatus = new GameObject ("GameStatus");
			Label ("Status", t.GameStatus);
			t.GameStatus.SetActive (false);
			t.slider1 = new GameObject ("Slider1");
			t.slider1.AddComponent<UISlider> ();
		});
		Run ("slide Slider1 0.25");
		Assert.Equal ("250", Text ("P1Raise"));

		Run ("DummyTable pl1Raise");
		// After the 250 raise the pot reads 350 and P1Money 4750, and P2 owes 250. The P1 raise
		// label drops to 187, which is 0.25 of the 750 still raisable, truncated.
		Assert.Equal (new[] { "350", "4750", "250", "187" }, new[] { Text ("Pot"), Text ("P1Money"), Text ("P2Call"), Text ("P1Raise") });
		Run ("DummyTable pl2Call");
		// P2 calls the 250, so the pot becomes 350 + 250 = 600 and P2Money 7750, and P1 owes
		// nothing.
		Assert.Equal (new[] { "600", "7750", "0" }, new[] { Text ("Pot"), Text ("P2Money"), Text ("P1Call") });

		// the whole of what is left (750) is over the limit
		Run ("slide Slider1 1");
		Run ("DummyTable pl2Raise");
		Assert.True (Logged ("you reached at maximum raise limit"));
		// A refused raise leaves the pot at 600.
		Assert.Equal ("600", Text ("Pot"));

		Run ("DummyTable pl1Fold");
		Assert.Equal ("Player 2 Wins", Text ("Status"));
		// Folding gives P2 the pot: 7750 + 600 = 8350.
		Assert.Equal ("8350", Text ("P2Money"));
		AssertNoScriptErrors ();
	}

	[Fact]
	public void DummyGamePanelRemembersTheLastButtonClicked(){
		DummyGamePanel panel = new GameObject ("DummyGame").AddComponent<DummyGamePanel> ();
		foreach (string b in new[] { "Call", "Fold" })
			new GameObject (b).AddComponent<dummyG_ButtonMeta> ().DummyGameManager = panel.gameObject;
		Run ("Call ClickOnThisButton");
		Run ("Fold ClickOnThisButton");
		Assert.Equal ("Fold", panel.CurrentButtonClicked);
	}

	[Fact]
	public void CartNotificationHidesTwoSecondsAfterItIsShown(){
		GameObject note = null;
		Engine.Build (() => {
			note = new GameObject ("CartNotification");
			note.AddComponent<CartNotificationManager> ().Text = Label ("CartText", note);
		});
		Run ("CartNotification SetNotificatoin Extra Time Added Successfully");
		Assert.Equal ("Extra Time Added Successfully", Text ("CartText"));
		Engine.Wait (1.9f);
		Assert.True (note.activeSelf);
		Engine.Wait (0.1f);
		Assert.False (note.activeSelf);

		// Showing the note again must start a fresh two-second countdown rather than reuse the
		// finished one.
		note.SetActive (true);
		Engine.Wait (1.9f);
		Assert.True (note.activeSelf);
		Engine.Wait (0.1f);
		Assert.False (note.activeSelf);
	}

	[Fact]
	public void MoneyLabelsShowSeparatorsAndThousandsMillionsBillions(){
		mPlayer p = new GameObject ("Player").AddComponent<_BotPlayer> ();
		MePlayerMeta me = new GameObject ("Me").AddComponent<MePlayerMeta> ();
		YouPlayerDetailMeta you = new GameObject ("You").AddComponent<YouPlayerDetailMeta> ();
		me.Score = Label ("MeScore").GetComponent<UILabel> ();
		you.Score = Label ("YouScore").GetComponent<UILabel> ();
		me.chokerPlayer = you.chokerPlayer = p;
		// The same mPlayer feeds both meta scripts, so both labels must match. 9500 keeps its
		// separator, while 12345 and above shrink to one decimal with K, M or B, as 150000000
		// giving 150.0M shows.
		foreach (var c in new[] { (9500d, "9,500"), (12345d, "12.3K"), (2500000d, "2.5M"), (150000000d, "150.0M"), (1500000000d, "1.5B") }) {
			p.SetChokerMoney (c.Item1);
			me.ShowCurrencyInCommaSeparatedFormat ();
			you.ShowCurrencyInCommaSeparatedFormat ();
			Assert.Equal (new[] { c.Item2, c.Item2 }, new[] { me.Score.text, you.Score.text });
		}

		CallButtonMeta call = new GameObject ("CallButton").AddComponent<CallButtonMeta> ();
		RaiseButtonMeta raise = new GameObject ("RaiseButton").AddComponent<RaiseButtonMeta> ();
		pokerMoneyMeta stake = new GameObject ("Stake").AddComponent<pokerMoneyMeta> ();
		call.Amount = Label ("CallAmount");
		raise.Amount = Label ("RaiseAmount");
		stake.StakeMoney = Label ("StakeAmount");
		// The call amount is parsed from a string and rounded, so 1234567.6 gives 1,234,568; the
		// raise label gets a leading plus sign.
		call.SetAmount ("1234567.6");
		raise.SetAmount ("2500");
		stake.SetStakeMoney (25000);
		Assert.Equal (new[] { "1,234,568", "+2,500", "25,000" }, new[] { Text ("CallAmount"), Text ("RaiseAmount"), Text ("StakeAmount") });
		Assert.Equal (25000, stake.GetStakeMoney ());
	}

	[Fact]
	public void PlayerTempSignsInAndShowsThePlayersPicture(){
		FB.StandInUser = "util_pia";
		GameObject picture = new GameObject ("Picture");
		picture.AddComponent<UITexture> ();
		picture.AddComponent<playerTemp> ();
		Engine.Wait (0.1f);
		Assert.Equal ("util_pia.png", picture.GetComponent<UITexture> ().mainTexture.name);

		// signed out, no picture is asked for
		FB.StandInUser = "";
		new GameObject ("Refused").AddComponent<playerTemp> ();
		Engine.Wait (0.1f);
		// Only one API GET line may appear, so the component created with an empty user name asks
		// for no picture.
		Assert.Equal (1, Engine.Log.Count (line => line.StartsWith ("[FB] API GET")));
	}

	[Fact]
	public void SfsManagerSignsAUserUpOnlyOnce(){
		Server = new SmartFoxStandInServer (0);
		Server.Start ();
		foreach (string copy in new[] { "Signup", "SignupAgain" }) {
			SFS_Manager m = new GameObject (copy).AddComponent<SFS_Manager> ();
			m.ServerPort = Server.Port;
			m.UserName = "util_sue";
			m.Password = "secret";
			// Both managers sign up the same name on one server. The first registers it, and the
			// second must get the taken error.
			WaitUntil (() => Logged (copy == "Signup" ? "Signup Successful" : "Signup Error: The user name util_sue is already taken"));
		}
		Assert.True (Logged ("Logged In: [User: Guest#"));
		Assert.Single (Engine.Log, l => l == "Signup Successful");
		AssertNoScriptErrors ();
	}

	[Fact]
	public void RoomManagerButtonsJoinTheRoomsAndLogTheLeave(){
		EnterLobby ("util_rita");
		SmartFox_Room_Manager rooms = Manager._SmartFoxManager.gameObject.AddComponent<SmartFox_Room_Manager> ();
		Run ("gui Alice Room");
		WaitUntil (() => Logged ("[Room: AliceRoom"));
		Run ("gui Bob Room");
		WaitUntil (() => Logged ("[Room: BobRoom"));
		// the Bob Room button leaves the room last joined, Alice Room: the leave logs the user's id
		Assert.Contains (Manager._SmartFoxManager.SFS_Instance.MySelf.Id.ToString (), Engine.Log);
		// Joining Bob Room leaves AliceRoom and logs the user's id, so AliceRoom must be gone from
		// the joined rooms.
		Assert.DoesNotContain (Manager._SmartFoxManager.SFS_Instance.JoinedRooms, r => r.Name == "AliceRoom");

		// Joining a room the server lacks must end with the join error in the log, not a script
		// error.
		rooms.JoinRoom ("NoSuchRoom");
		WaitUntil (() => Logged ("room join error occured"));
		AssertNoScriptErrors ();
	}
}
