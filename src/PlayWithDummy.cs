/*
 * Plays a match against a computer-controlled opponent named by dummyName. StartGame gathers
 * scene, player and sound references and shows the dummy screen. Seven seconds later
 * WaitAndLoadScreen creates a PokerState; this class assigns currentState nowhere else, so every
 * move method depends on that having run. The human's moves enter through SendMove. Each time the
 * turn comes back through GetOpponentMove, the bot answers after a delay: a call or raise while
 * the state is PokerState, or the next opponent card while it is PiecePlaceState. Fold ends the
 * game and settles money from the pot and both buy-ins.
 */
using UnityEngine;
using System.Collections;

public class PlayWithDummy : CurrentGame
{
    //Getting initial information of the game
    private GameSceneManager _GameSceneManager;
    private mPlayer MePlayer;
    private mPlayer BotPlayer;
    /// <summary>
    /// Position of the next card in the deck's opponentCards list; PiecePlacementMove reads it and
    /// then increments it, so the first bot placement uses index 0.
    /// </summary>
    private int OpponentCardIndexer = 0;
    /// <summary>
    /// Copied from the scene manager at start, but Call and Raise read the amounts from the scene
    /// manager at move time rather than from these copies.
    /// </summary>
    private double callMoney;
    private double raiseMoney;
    private GameObject Deck;
    private SoundManager _SoundManager;
    private AudioClip LooseSound;
    private AudioClip PieceMoveSound;
    //To apply Delay before moving
    public delegate void myDelegate();
    public string dummyName;
    /// <summary>
    /// True until the bot's first call or raise; Call uses it to choose a starting amount, and both
    /// Call and Raise clear it.
    /// </summary>
    private bool isFirstTurn = true;
    private bool isTutorial;
    private bool isFirstTime = true;
    /// <summary>
    /// Lets SendRemoteMove act only on the first "bot" notification after each human move; a human
    /// move sets it back to true.
    /// </summary>
    private bool isFirstMove = true;
    /// <summary>
    /// Starts the game.
    /// </summary>
    public override void StartGame()
    {
        currentGame = this;
        
        //Fetching Data...
        _GameSceneManager = GameObject.Find("GameScene").GetComponent<GameSceneManager>();
        _GameSceneManager.PopulateDummyScreen(dummyName);
        Invoke("WaitAndLoadScreen", 7);
        //instance of game manager variables from game scene manager
        BotPlayer = _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().chokerPlayer;

        Deck = _GameSceneManager.GetComponent<GameSceneManager>().Deck;

        callMoney = _GameSceneManager.callMoney;
        raiseMoney = _GameSceneManager.raiseMoney;

        _SoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        GameManagerNew.instance.audio.PlayOneShot(_SoundManager.CardShuffleSound);
        PieceMoveSound = _SoundManager.PieceMoveSound; ;
        LooseSound = _SoundManager.LooseSound;

        isTutorial = _GameSceneManager.isTutorial;

        MePlayer = _GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().chokerPlayer;
    }

    private void WaitAndLoadScreen()
    {
        var poker = new GameObject();
        poker.AddComponent<PokerState>();
        currentState = poker.GetComponent<PokerState>();
        currentState.InitState(currentGame);
    }

    public override void SendMove(object move)
    {
        // The literal move "Fold" ends the game as a loss for the human; any other move goes to
        // the current state on behalf of MePlayer.
        if (move.ToString().Equals("Fold"))
        {
            //do game end funcionality here for fold
            Fold(-1);

        }
        else
            currentState.EvaluateMove(MePlayer, move);
    }

    //Making move from dummy side calling the dummy
    private void Call()
    {
        //When its first turn and empty call is a dummy, so putting legitment call alue
        if (isFirstTurn)
        {
            // On the bot's first turn the call amount is the larger of the pot and the stake
            // minimum: pot 40 with minimum 50 sends "call$50", and pot 80 sends "call$80". Later
            // calls use the scene's current call money.
            if (_GameSceneManager.TotalPotMoney > GameManagerNew.instance.currentStakeMinMoney)
                currentState.EvaluateMove(BotPlayer, "call$" + _GameSceneManager.TotalPotMoney);
            else
                currentState.EvaluateMove(BotPlayer, "call$" + GameManagerNew.instance.currentStakeMinMoney);
            //since its first turn of the pot, so setting false
            isFirstTurn = false;
        }
        else
            currentState.EvaluateMove(BotPlayer, "call$" + _GameSceneManager.callMoney);
        _GameSceneManager.CallMeta.GetComponent<CallButtonMeta>().ShowCallMoneyComponents();
        _GameSceneManager.RaiseMeta.GetComponent<RaiseButtonMeta>().ShowRaisedMoneyComponents();
    }
    IEnumerator WaitBeforeMove(float seconds, myDelegate d)
    {
        yield return new WaitForSeconds(2);
        d();
    }
    /// <summary>
    /// Whenever the random number generated is even it will do call otherwise raise will be set
    /// </summary>
    private void CallRaiseMove()
    {
        
        int count = 10;
        // Random.Range with integers excludes the upper bound, so temp is 1 to 9; the four even
        // values 2, 4, 6, 8 give a call and the five odd ones give a raise.
        int temp = Random.Range(1, count);
        if (temp % 2 == 0)
            Call();
        else
            Raise();


        // If the human has no money left after the bot's move, all cards are revealed and the
        // state is asked to check for a change.
        if (MePlayer.GetPlayerMoney() <= 0)
        {
            _GameSceneManager.Deck.GetComponent<DeckHandler>().ShowAllCards();
            currentState.CheckStateChange();
        }
        // The turn markers go back to the human only if the state is still PokerState after the
        // checks above.
        if (currentState.GetType().ToString().Equals("PokerState")) { _GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(1); _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn(); }

    }


    private void PiecePlacementMove()
    {
        // Takes the next opponent card and advances the counter. The card name is expected as a
        // base and an index separated by '_': "card_3" gives index "3" and renames the object to
        // "card" before it is evaluated.
        var opponentPiece = _GameSceneManager.Deck.GetComponent<DeckHandler>().opponentCards[OpponentCardIndexer++];

        print(opponentPiece.name);
        var index = opponentPiece.name.Split('_')[1];
        opponentPiece.name = opponentPiece.name.Split('_')[0];
        currentState.EvaluateMove(BotPlayer, opponentPiece, index);

        _GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(2);
        _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn();
    }


    /// <summary>
    /// Raises by the current raise money of the game scene
    /// </summary>
    private void Raise()
    {
        // Sends "raise$" followed by the scene's current raise money and refreshes both money
        // displays. It also ends the first-turn phase, so a later Call uses the scene's call
        // money.
        currentState.EvaluateMove(BotPlayer, "raise$" + _GameSceneManager.raiseMoney);
        _GameSceneManager.CallMeta.GetComponent<CallButtonMeta>().ShowCallMoneyComponents();
        _GameSceneManager.RaiseMeta.GetComponent<RaiseButtonMeta>().ShowRaisedMoneyComponents();
        isFirstTurn = false;
    }
    public override void GetOpponentMove(params object[] move)
    {
        _GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
        _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(1);
        // Toggles isMyTurn and lets the state check for a change before its type is tested, so the
        // kind of bot move follows whichever state is current after that check.
        currentState.isMyTurn = !currentState.isMyTurn;
        currentState.CheckStateChange();
        // When the toggle leaves it the bot's turn, the bot's move is scheduled through the
        // WaitBeforeMove coroutine; a state of any other type schedules nothing.
        if (!currentState.isMyTurn)
        {
            if (currentState.GetType().ToString().Equals("PokerState"))
            {
                myDelegate d = new myDelegate(CallRaiseMove);
                StartCoroutine(WaitBeforeMove(Random.Range(1, 5), d));
            }
            else if (currentState.GetType().ToString().Equals("PiecePlaceState"))
            {
                myDelegate d = new myDelegate(PiecePlacementMove);
                StartCoroutine(WaitBeforeMove(Random.Range(1,5), d));
            }
        }
    }
    public override void SendRemoteMove(params object[] move)
    {
        // A "bot" notification is handled once per human move: the first one hides the bot's check
        // marker, plays the move sound and passes the turn indicators, and further ones return at
        // once until a human move resets isFirstMove.
        if (move[0].ToString().Equals("bot"))
        {
            if (isFirstMove)
            {
                isFirstMove = false;
                _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().Check.SetActive(false);
                GameManagerNew.instance.audio.PlayOneShot(PieceMoveSound);
                _GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(2);
                _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn();

            }
            else
            {
                return;
            }
        }
        else
        {

            GameManagerNew.instance.audio.PlayOneShot(PieceMoveSound);
            // In tutorial mode a move containing ';' ends the tutorial and sets the scene camera's
            // depth to 1.
            if (isTutorial && (move[0].ToString().Contains(";")))
            {
                _GameSceneManager.FurtherTutorials.GetComponent<FurtherTutorialManager>().EndTutorial();
                _GameSceneManager.GetComponentInChildren<Camera>().depth = 1;
            }
            isFirstMove = true;
            _GameSceneManager.CheckImage.SetActive(false);
            _GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
            // The opponent panel's turn argument is 1 while PokerState is active and 2 for any
            // other state.
            if (currentState.GetType().ToString().Equals("PokerState")) _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(1);
            else _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(2);
         }
    }
    /// <summary>
    /// Ends the game: hides cards and deck, clears both turn markers, shows the end panel and main
    /// menu button, then settles money and passes the new total to UpdateMoney with false for a
    /// loss and true for a win. Status -1 is a loss and any other value is a win.
    /// </summary>
    private void Fold(int status)
    {
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().MyCardsPanel.SetActive(false);
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().YouCardsPanel.SetActive(false);
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().Deck.SetActive(false);
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn();
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().MainMenuButton.SetActive(true);
        double borderMoney;
        double potmoney = GameObject.Find("GameScene").GetComponent<GameSceneManager>().TotalPotMoney;
        double toReturnMoney;
        double MyTotalMoney = GameManagerNew.instance._playerController._playerScript.GetPlayerMoney();
        // borderMoney is twice the smaller buy-in, e.g. buy-ins 500 and 300 give 600.
        if (GameManagerNew.instance.SelectedBuyIn < GameManagerNew.instance.OpponentBuyIn)
        {
            borderMoney = 2 * GameManagerNew.instance.SelectedBuyIn;
        }
        else
        {
            borderMoney = 2 * GameManagerNew.instance.OpponentBuyIn;

        }


        GameObject.Find("GameScene").GetComponent<GameSceneManager>().GameEndPanel.SetActive(true);
        if (status == -1)
        {
            GameManagerNew.instance.audio.clip = _SoundManager.LooseSound;
            GameManagerNew.instance.audio.PlayOneShot(_SoundManager.LooseSound);
            GameObject.Find("GameScene").GetComponent<GameSceneManager>().GameEndPanel.GetComponent<GameEndManager>().SetLooseButton(1);
            if (!_GameSceneManager.isFoldClicked)
            {
                GameObject.Find("GameScene").GetComponent<GameSceneManager>().CheckMateImage.SetActive(true);
            }
            // On a loss the human gets back only the pot above borderMoney, and only when their
            // buy-in is the larger one: buy-in 500 against 300 with pot 800 returns 800 − 600 =
            // 200.
            if (GameManagerNew.instance.SelectedBuyIn > GameManagerNew.instance.OpponentBuyIn && potmoney > borderMoney)
            {
                toReturnMoney = potmoney - borderMoney;
                MyTotalMoney = MyTotalMoney + toReturnMoney;
            }
            GameManagerNew.instance.UpdateMoney(false, MyTotalMoney);
        }
        else
        {
            GameManagerNew.instance.audio.clip = _SoundManager.WinSound;
            GameManagerNew.instance.audio.PlayOneShot(_SoundManager.WinSound);
            GameObject.Find("GameScene").GetComponent<GameSceneManager>().GameEndPanel.GetComponent<GameEndManager>().SetWinButton(1);
            // On a win the human takes the whole pot when their buy-in is larger; otherwise the
            // pot is capped at borderMoney, so buy-in 300 against 500 adds 600 with pot 800 and
            // 400 with pot 400.
            if (GameManagerNew.instance.SelectedBuyIn > GameManagerNew.instance.OpponentBuyIn)
            {
                MyTotalMoney = MyTotalMoney + potmoney;

            }
            else
            {
                if (potmoney > borderMoney)
                {
                    MyTotalMoney = MyTotalMoney + borderMoney;
                }
                else
                {
                    MyTotalMoney = MyTotalMoney + potmoney;
                }
            }

            GameManagerNew.instance.UpdateMoney(true, MyTotalMoney);
        }
    }

    /// <summary>
    /// Passes the status unchanged to Fold, so -1 ends as a loss and anything else as a win.
    /// </summary>
    public override void CheckMateHandler(int status)
    {
        Fold(status);

    }

}
