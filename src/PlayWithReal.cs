/*
 * Runs a networked match against a joined opponent. StartGame sets up the game only once
 * GameManagerNew reports that the opponent has joined, and seven seconds later WaitAndLoadScreen
 * creates the PokerState that evaluates moves. A local move goes through SendMove to that state
 * and then to SendRemoteMove, which hands the turn over and passes a JSON message built by
 * RemoteMoveManager to GameManagerNew.MyMove. Incoming moves arrive through GetOpponentMove and
 * are evaluated for OpponentPlayer. The two directions share currentState.isMyTurn and the scene
 * manager's isStateChanged flag, and isGameEnd limits Fold's settlement to one run.
 */
using UnityEngine;
public class PlayWithReal : CurrentGame
{
    private mPlayer OpponentPlayer;
    private GameSceneManager gsm;
    private mPlayer MePlayer;
    private SoundManager _SoundManager;
    /// <summary>
    /// Set when the local player folds, so the SendRemoteMove that follows still sends "Fold" but
    /// does not pass the turn indicators.
    /// </summary>
    private bool isFold;
    /// <summary>
    /// True only within a GetOpponentMove call that evaluated an opponent move; it is cleared at
    /// the end of that call.
    /// </summary>
    private bool CalculatingOpponentMove;
    /// <summary>
    /// Guards Fold, so the end-of-game settlement and money update run at most once after StartGame
    /// resets it.
    /// </summary>
    private bool isGameEnd;
    
    public override void StartGame()
    {
        // Without a joined opponent only the local player's panel is populated, and no player,
        // sound or state fields are set.
        if (GameManagerNew.instance.isOpponentJoined)
        {
            Debug.Log("game started actualy");
            isGameEnd = false;
            _SoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
            
            gsm = GameObject.Find("GameScene").GetComponent<GameSceneManager>();
            gsm.PopulateRealGameScreen();

            currentGame = this;
            Invoke("WaitAndLoadScreen", 7);

            // assignment of mePlayer and Opponentplayer
            MePlayer = GameManagerNew.instance._playerController._playerScript;
            OpponentPlayer = GameManagerNew.instance.OpponentChokerPlayer._playerScript;
        }
        else
        {
            GameObject.Find("GameScene").GetComponent<GameSceneManager>().PopulateMe();
           
        }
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
        if (move.ToString().Equals("Fold"))
        {
            //do game end funcionality here for fold
            isFold = true;
            Fold(-1);

        }
        else
            currentState.EvaluateMove(MePlayer, move);

        // The move, a fold included, is forwarded to the opponent unless the game already ended
        // through a network error.
        if (!GameManagerNew.instance.DidGameEndDueToNetworkError) {
            SendRemoteMove(move);
        }

    }

    /// <summary>
    /// gets the opponent data from the AppwarpPlaying class and checks if the move is Fold then the player that folded
    /// loses the game else processes his msg
    /// </summary>
    /// <param name="move">Move.Contains messages from the opponent</param>
    public override void GetOpponentMove(params object[] move)
    {
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().Check.SetActive(false);
        // A single-element "Fold" message ends the game as a local win. Other messages are
        // evaluated only when it is not already the local turn; otherwise only the state check
        // below runs.
        if (move.Length.Equals(1) && move[0].ToString().Equals("Fold"))
            Fold(1);
        else if (!currentState.isMyTurn)
        {
            // Takes the turn, shows it on both panels using the scene's turnType, and evaluates
            // the received move for OpponentPlayer.
            currentState.isMyTurn = !currentState.isMyTurn;
            GameObject.Find("GameScene").GetComponent<GameSceneManager>().MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(gsm.turnType);
            GameObject.Find("GameScene").GetComponent<GameSceneManager>().YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn();
            currentState.EvaluateMove(OpponentPlayer, move);
            CalculatingOpponentMove = true;
        }
        currentState.CheckStateChange();
        // If this call processed an opponent move and the state changed, the flag is cleared here,
        // so the next SendRemoteMove hands the turn over instead of spending its turn clearing the
        // flag.
        if (CalculatingOpponentMove)
        {
            if (GameObject.Find("GameScene").GetComponent<GameSceneManager>().isStateChanged)
            {
                GameObject.Find("GameScene").GetComponent<GameSceneManager>().isStateChanged = false;
            }
        }
        CalculatingOpponentMove = false;
    }

    /// <summary>
    /// Builds the JSON message for MyMove from move[0] and the current scene: money, pot, turn
    /// timers, shown card count, and placed and promoted pieces. Mode 3 requires move[1] and
    /// move[2] to be int arrays of removed cards; other modes send null for both.
    /// </summary>
    private string RemoteMoveManager(int mode, params object[] move)
    {
        string message = move[0].ToString();
        double player1Money = gsm.MePlayerPanel.GetComponent<MePlayerMeta>().chokerPlayer.GetPlayerMoney();
        double player2Money = gsm.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().chokerPlayer.GetPlayerMoney();
        double PotMoney = gsm.TotalPotMoney;
        int myCardIndexer = gsm.Deck.GetComponent<DeckHandler>().MyCardIndexer;
        int[] myRemovedCards;
        int[] opponentRemovedCards;
        if (mode.Equals(3))
        {
            myRemovedCards = (int[])move[1];
            opponentRemovedCards = (int[])move[2];
        }
        else
        {
            myRemovedCards = opponentRemovedCards = null;
        }

        var toReturn = new System.Collections.Generic.Dictionary<string, object>();
        // A '|' splits the message: the part after it is stored as PlayersPlacedPieces and the
        // part before it is sent as CurrentMove, so "a|b" sends "a" and stores "b".
        if (message.Contains("|"))
        {
            GameManagerNew.instance.PlayersPlacedPieces = message.Split('|')[1];
            message = message.Split('|')[0];
        }
        // Keys are filled by player number. Player 1 puts its own panel's money and removed cards
        // under Player1 and its own time under MyTimeLeft. Any other player number puts its own
        // values under Player2, the opponent's under Player1, and swaps the time entries the same
        // way.
        if (GameManagerNew.instance._playerController._playerScript.PlayerNumber == 1)
        {
            toReturn.Add("MyTimeLeft", GameObject.Find("GameScene").GetComponent<GameSceneManager>().MePlayerPanel.GetComponent<MePlayerMeta>().currentTime);
            toReturn.Add("OpponentTimeLeft", GameObject.Find("GameScene").GetComponent<GameSceneManager>().YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().currentTime);
            toReturn.Add("Player1Money", player1Money);
            toReturn.Add("Player2Money", player2Money);
            toReturn.Add("Player1RemovedCards", myRemovedCards);
            toReturn.Add("Player2RemovedCards", opponentRemovedCards);
        }
        else
        {
            toReturn.Add("MyTimeLeft", GameObject.Find("GameScene").GetComponent<GameSceneManager>().YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().currentTime);
            toReturn.Add("OpponentTimeLeft", GameObject.Find("GameScene").GetComponent<GameSceneManager>().MePlayerPanel.GetComponent<MePlayerMeta>().currentTime);
            toReturn.Add("Player1Money", player2Money);
            toReturn.Add("Player2Money", player1Money);
            toReturn.Add("Player1RemovedCards", opponentRemovedCards);
            toReturn.Add("Player2RemovedCards", myRemovedCards);
        }
        toReturn.Add("TurnOfPlayer", GameManagerNew.instance.OpponentChokerPlayer._playerScript.GetPlayerUserName());
        toReturn.Add("CurrentMove", message);
        toReturn.Add("PotMoney", PotMoney);
        toReturn.Add("Mode", mode);
        toReturn.Add("shownCards", myCardIndexer);
        toReturn.Add("PlayersPlacedPieces", GameManagerNew.instance.PlayersPlacedPieces);
        toReturn.Add("PromotedPiece", GameManagerNew.instance.PromotedPiece);
        string toSend = MiniJSON.Json.Serialize(toReturn);
        print(toSend);
        return toSend;
    }

    /// <summary>
    /// hands the turn over to the opponent and sends the player's move to the opponent
    /// </summary>
    public override void SendRemoteMove(params object[] move)
    {
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().CheckImage.SetActive(false);


        // Nothing is sent or changed when the scene's turnType is 3.
        if (gsm.turnType != 3)
        {

            // The turn is handed over only when no state change is pending and the player has not
            // folded; a pending state change is cleared here instead, and isMyTurn is left as it
            // is.
            if (!GameObject.Find("GameScene").GetComponent<GameSceneManager>().isStateChanged)
            {
                if (!isFold)
                {
                    GameObject.Find("GameScene").GetComponent<GameSceneManager>().MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
                    GameObject.Find("GameScene").GetComponent<GameSceneManager>().YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(gsm.turnType);
                    currentState.isMyTurn = false;
                }
            }
            else
            {
                GameObject.Find("GameScene").GetComponent<GameSceneManager>().isStateChanged = false;
            }
            // Moves containing "call", "raise" or ';', or exactly "Fold", go as mode 1 with their
            // text only. Otherwise a move of three or more elements goes as mode 3: its first
            // three elements are joined by '-' (x, y, z gives "x-y-z"), and elements 3 and 4 are
            // passed as the removed-card arrays.
            if (move[0].ToString().Contains("call") || move[0].ToString().Contains("raise") || move[0].ToString().Equals("Fold") || move[0].ToString().Contains(";"))
            {
                print("coming in first check");
                GameManagerNew.instance.MyMove(RemoteMoveManager(1, move[0]));
            }
            else if (move.Length >= 3)
            {
                print("coming in second check");
                GameManagerNew.instance.MyMove(RemoteMoveManager(3, move[0] + "-" + move[1] + "-" + move[2], move[3]   , move[4]));
            }
        }
    }
    /// <summary>
    /// Hides the action buttons, cards and deck, clears both turn markers and shows the end panel.
    /// It then sets GameStatus to 0 for a loss (status -1) or 1 for any other status, plays the
    /// matching sound and passes the settled total to UpdateMoney.
    /// </summary>
    private void Fold(int status)
    {
        if (!isGameEnd)
        {
            isGameEnd = true;
            GameSceneManager gsmObject = GameObject.Find("GameScene").GetComponent<GameSceneManager>();
            gsmObject.GetComponent<GameSceneManager>().RealPlayerButtons.SetActive(false);
            gsmObject.GetComponent<GameSceneManager>().ForfietButton.SetActive(false);
            gsmObject.GetComponent<GameSceneManager>().MyCardsPanel.SetActive(false);
            gsmObject.GetComponent<GameSceneManager>().YouCardsPanel.SetActive(false);
            gsmObject.GetComponent<GameSceneManager>().Deck.SetActive(false);
            gsmObject.GetComponent<GameSceneManager>().MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
            gsmObject.GetComponent<GameSceneManager>().YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn();
            double borderMoney;
            double potmoney = GameObject.Find("GameScene").GetComponent<GameSceneManager>().TotalPotMoney;
            double toReturnMoney;
            double MyTotalMoney = GameManagerNew.instance._playerController._playerScript.GetPlayerMoney();
            // borderMoney is twice the smaller buy-in, e.g. 500 against 300 gives 600.
            if (GameManagerNew.instance.SelectedBuyIn < GameManagerNew.instance.OpponentBuyIn)
            {
                borderMoney = 2 * GameManagerNew.instance.SelectedBuyIn;
            }
            else
            {
                borderMoney = 2 * GameManagerNew.instance.OpponentBuyIn;

            }
            Debug.LogError(borderMoney);
            Debug.LogError(GameManagerNew.instance.SelectedBuyIn);
            Debug.LogError(GameManagerNew.instance.OpponentBuyIn);

            GameObject.Find("GameScene").GetComponent<GameSceneManager>().GameEndPanel.SetActive(true);
            if (status == -1)
            {
                GameManagerNew.instance.GameStatus = 0;
                GameManagerNew.instance.gameObject.audio.clip = _SoundManager.LooseSound;
                GameManagerNew.instance.gameObject.audio.PlayOneShot(_SoundManager.LooseSound);
                GameObject.Find("GameScene").GetComponent<GameSceneManager>().GameEndPanel.GetComponent<GameEndManager>().SetLooseButton(1);
                if (!gsmObject.isFoldClicked)
                {
                    GameObject.Find("GameScene").GetComponent<GameSceneManager>().CheckMateImage.SetActive(true);
                }
                // A loss returns pot − borderMoney only when the local buy-in is the larger and
                // the pot exceeds borderMoney: 500 against 300 with pot 800 adds 200.
                if (GameManagerNew.instance.SelectedBuyIn > GameManagerNew.instance.OpponentBuyIn && potmoney > borderMoney)
                {
                    toReturnMoney = potmoney - borderMoney;
                    MyTotalMoney = MyTotalMoney + toReturnMoney;
                    Debug.Log(MyTotalMoney + " " + toReturnMoney);
                }
                GameManagerNew.instance.UpdateMoney(false, MyTotalMoney);


            }
            else
            {

                GameManagerNew.instance.GameStatus = 1;
                GameManagerNew.instance.gameObject.audio.clip = _SoundManager.WinSound;
                GameManagerNew.instance.gameObject.audio.PlayOneShot(_SoundManager.WinSound);
                GameObject.Find("GameScene").GetComponent<GameSceneManager>().GameEndPanel.GetComponent<GameEndManager>().SetWinButton(1);
                // A win adds the whole pot when the local buy-in is larger; otherwise the pot is
                // capped at borderMoney, so 300 against 500 with pot 800 adds 600.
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
            // The main menu button is shown here only when a network error ended the game.
            if (GameManagerNew.instance.DidGameEndDueToNetworkError) {
                gsmObject.MainMenuButton.SetActive(true);
            }
        }
    }

    public override void CheckMateHandler(int status)
    {
        // && binds tighter than ||, so the local player wins when it is player 1 with status 1 or
        // player number -1 with status -1; every other combination is a loss.
        if (GameManagerNew.instance._playerController._playerScript.PlayerNumber == 1 && status == 1 || GameManagerNew.instance._playerController._playerScript.PlayerNumber==-1 && status == -1)
        {
            Fold(1);
        }
        else
        {
            Fold(-1);
        }
        
    }

}
