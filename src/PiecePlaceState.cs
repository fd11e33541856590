/*
 * Runs the setup phase in which each player puts five pieces from a hand of cards onto their own
 * side of the board. InitState prepares the scene and decides who starts. EvaluateMove either
 * selects a local card or applies the opponent's placement. While a card is selected, Update calls
 * DragDetect every frame to colour the square under the mouse, and a click commits the placement.
 * Both PlacePieceOnBoard overloads record the placement and destroy the card, and CheckStateChange
 * hands control to PlayGame once both counters reach five.
 */
using UnityEngine;
using System.Collections.Generic;


public class PiecePlaceState : GameState
{
	private GameObject Deck;
	public GameObject currentPlane;
	public GameObject previousPlane;
	private GameObject selectedPiece;
	private GameObject previousPiece;
	/// <summary>
	/// isFirstTime marks that the next selected card's own sprite must be saved;
	/// hasPlacedToOdd/hasPlacedToEven allow one bishop placement per square parity.
	/// </summary>
	private bool dragDetect,isValidToPlace,isFirstTime=true,hasPlacedToOdd,hasPlacedToEven;
	public int opponentPiecesPlaced,myPiecesPlaced;
	private SoundManager _SoumdManager;
	AudioClip PiecePlacementSound;
	Camera BoardCamera;
	string piecePos;
	/// <summary>
	/// Squares the local player has already filled, kept in the local board's coordinates; these
	/// are checked before any placement.
	/// </summary>
	private List<string> myPiecesPositions = new List<string>();
	GameSceneManager GameScene;
	private GameObject previousCard;
	private string previousCardSprite;
	/// <summary>
	/// One flag per card slot: 1 while the card is held, 0 once it has been placed and destroyed.
	/// </summary>
	public int[] myCardsDestroyed=new int[5]{1,1,1,1,1};
	public int[] opponentCardsDestroyed=new int[5]{1,1,1,1,1};

	void Start()
	{
		// Seeds two squares as occupied so neither counts as free, e1/e2 for player 1 and d1/d2
		// otherwise.
		if(Singleton<GameManagerNew>.instance._playerController._playerScript.PlayerNumber==1)
		{
			myPiecesPositions.Add("e1");
			myPiecesPositions.Add("e2");
		}
		else
		{
			myPiecesPositions.Add("d1");
			myPiecesPositions.Add("d2");
		}
	}

	private void EnableBoard()
	{
		BoardCamera = GameScene.CameraToDisable.GetComponentInChildren<Camera>();
		// Depth 1 draws this camera over lower-depth cameras.
		BoardCamera.depth=1;
	}

	public override void InitState(CurrentGame game)
	{
		GameScene=GameObject.Find("GameScene").GetComponent<GameSceneManager>();
		GameScene.IsInPokerSection=false;
		GameScene.IsShuffulingCards=true;         
		GameScene.turnType=2;
		GameScene.RealPlayerButtons.SetActive(false);
		GameScene.ForfietButton.SetActive(true);
		// The tutorial hides the forfeit button and leaves the board camera alone.
		if(Singleton<GameManagerNew>.instance.isTutorial)
		{
			GameScene.ForfietButton.SetActive(false);
			GameScene.GetComponent<GameSceneManager>().FurtherTutorials.GetComponent<FurtherTutorialManager>().ShowNextTutorial();
		}
		else
		{
			EnableBoard();
		}
		currentGame=game;
		Deck=GameScene.Deck;
		foreach(GameObject g in Deck.GetComponent<DeckHandler>().myCards)
		{
			g.GetComponent<UIButton>().enabled=true;
		}
		if(Singleton<GameManagerNew>.instance._playerController._playerScript.PlayerNumber==1)
		{
			GameScene.isStateChanged=true;
			GameScene.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(2);
			GameScene.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn();
			isMyTurn=true;
		}
		else
		{
			GameScene.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
			GameScene.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(2);
			isMyTurn=false;
			GameScene.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
		}
		
		_SoumdManager=GameObject.Find("SoundManager").GetComponent<SoundManager>();
		PiecePlacementSound=_SoumdManager.PiecePlacementSound;

		
	}
	
	/// <summary>
	/// Dispatches on argument count: 1 is a local card selection, 2 is an opponent placement given
	/// a GameObject, and 3 is an opponent placement given a card index, a piece name and a square.
	/// </summary>
	public override void EvaluateMove(mPlayer currentPl, params object[] move)
	{
		Debug.Log("placing pieces: "+move[0]);
		if(move.Length.Equals(1))
		{

			
			if(isMyTurn)
			{
				selectedPiece=move[0] as GameObject;
				if(selectedPiece!=null)
				{
					// Saves the card's unpressed sprite before it is replaced with the pressed
					// one, so it can be restored if another card is picked.
					if(isFirstTime)
					{
						previousCardSprite=selectedPiece.GetComponent<UIButton>().normalSprite;
						isFirstTime=false;
					}
					// When the selection moves to another card, the old card gets its saved sprite
					// back and the new card's sprite is saved in its place.
					if(previousCard!=null && previousCard!=selectedPiece)
					{
						previousCard.GetComponent<UIButton>().normalSprite=previousCardSprite;
						previousCardSprite=selectedPiece.GetComponent<UIButton>().normalSprite;
					}
					selectedPiece.GetComponent<UIButton>().normalSprite=selectedPiece.GetComponent<UIButton>().pressedSprite;
					previousCard=selectedPiece;
					// Turning on dragDetect makes Update call DragDetect every frame until a piece
					// is placed.
					dragDetect=true;
					GameScene.turnType=3;
				}
							
			}

		}
		else if(move.Length.Equals(2))
		{
			opponentPiecesPlaced++;
			PlacePieceOnBoard(move[0] as GameObject,move[1].ToString());
		}
		else if(move.Length.Equals(3))
		{
			opponentPiecesPlaced++;
			PlacePieceOnBoard(System.Convert.ToInt32(move[0]),move[1].ToString(),move[2].ToString());
		}
	}

	public void SetCurrentState()
	{
		
	}

	public void DragDetect()
	{
		RaycastHit hit;
		// Casts from the mouse up to 1000 units and only counts bodies not named "board", which
		// are the square planes.
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),
		                   out hit,
		                   1000) && hit.rigidbody!=null && !hit.rigidbody.gameObject.name.Equals("board"))
		{
			currentPlane=hit.rigidbody.gameObject;
			// Validity is recomputed only when the hovered square changes, so isValidToPlace keeps
			// its last value while the mouse stays on one square.
			if(currentPlane!=previousPlane)
			{
				if(previousPlane!=null)
				{
					previousPlane.GetComponent<MeshRenderer>().enabled=false;
				}
				previousPlane=currentPlane;
				piecePos=currentPlane.name;
				// The square is the part of the plane name after the first underscore; for example
				// "x_e3" gives "e3".
				piecePos=piecePos.Split('_')[1];
				Debug.Log("valid: "+piecePos[0]);
				
				// Pieces named "wp" or "bp" may use any free square on ranks 2 to 4.
				if((!myPiecesPositions.Contains(piecePos) && selectedPiece.name.Equals("wp") && (System.Convert.ToInt32(piecePos[1].ToString())>=2 && System.Convert.ToInt32(piecePos[1].ToString())<=4))
				   ||(!myPiecesPositions.Contains(piecePos) && selectedPiece.name.Equals("bp") && System.Convert.ToInt32(piecePos[1].ToString())>=2 && System.Convert.ToInt32(piecePos[1].ToString())<=4))
				{
					isValidToPlace=true;
					previousPlane.GetComponent<MeshRenderer>().enabled=true;
					previousPlane.gameObject.renderer.material.color=Color.green;
				}
				
				else if((!myPiecesPositions.Contains(piecePos) && !selectedPiece.name.Equals("wp")) && ((System.Convert.ToInt32(piecePos[1].ToString())==1 || System.Convert.ToInt32(piecePos[1].ToString())==2)
				        &&(!selectedPiece.name.Equals("bp")) && (System.Convert.ToInt32(piecePos[1].ToString())==1 || System.Convert.ToInt32(piecePos[1].ToString())==2)))
				{
					if(selectedPiece.name.Equals("wB"))
					{
						// Adding the file's character code to the rank gives the square's parity;
						// for example "c1" is 99+1=100, even.
						if((System.Convert.ToInt32(piecePos[0])+System.Convert.ToInt32(piecePos[1].ToString()))%2==0)
						{
							
							if(!hasPlacedToEven)
							{
								isValidToPlace=true;
							}
							else
							{
								isValidToPlace=false;
							}
						}
						else
						{
							if(!hasPlacedToOdd)
							{
								isValidToPlace=true;
							}
							else
							{
								isValidToPlace=false;
							}
						}
					}
					else if(selectedPiece.name.Equals("bB"))
					{
						Debug.Log(selectedPiece.name + ""+(System.Convert.ToInt32(piecePos[0])+System.Convert.ToInt32(piecePos[1].ToString())).ToString());
						if((System.Convert.ToInt32(piecePos[0])+System.Convert.ToInt32(piecePos[1].ToString()))%2==0)
						{
							
							if(!hasPlacedToEven)
							{
								isValidToPlace=true;
							}
							else
							{
								isValidToPlace=false;
							}
						}
						else
						{
							if(!hasPlacedToOdd)
							{
								isValidToPlace=true;
							}
							else
							{
								isValidToPlace=false;
							}
						}
					}
					else
					{
						// Non-bishops have no further restriction.
						isValidToPlace=true;
					}
					
					if(isValidToPlace==true)
					{
						previousPlane.GetComponent<MeshRenderer>().enabled=true;
						previousPlane.gameObject.renderer.material.color=Color.green;
					}
					else
					{
						previousPlane.GetComponent<MeshRenderer>().enabled=true;
						previousPlane.gameObject.renderer.material.color=Color.red;
					}
					
				}
				else
				{
					Debug.Log("you can't place piece here");
					isValidToPlace=false;
					previousPlane.GetComponent<MeshRenderer>().enabled=true;
					previousPlane.gameObject.renderer.material.color=Color.red;
				}
				
			}
			
		}

		else if(previousPlane!=null)
		{
			isValidToPlace=false;
			previousPlane.GetComponent<MeshRenderer>().enabled=false;
		}


	}
	
	void Update()
	{
				if(Input.GetMouseButtonDown(0) && isValidToPlace)
				{
					// Recording the parity means that later bishops cannot use a square of the
					// same colour.
					if(selectedPiece.name.Equals("wB") || selectedPiece.name.Equals("bB"))
					{
						if((System.Convert.ToInt32(piecePos[0])+System.Convert.ToInt32(piecePos[1].ToString()))%2==0)
						{
							hasPlacedToEven=true;
						}
						else
						{
							hasPlacedToOdd=true;
						}
					}
					// Added before the coordinate flip below, so the list stays in local
					// coordinates.
					myPiecesPositions.Add(piecePos);
					previousPlane.GetComponent<MeshRenderer>().enabled=false;
					isValidToPlace=false;
					if(Singleton<GameManagerNew>.instance._playerController._playerScript.PlayerNumber==-1)
					{
						// Mirrors the square for the other side: the file becomes 96+(105-code)
						// and the rank becomes 9-rank. For example, "e3" gives 96+4 = 'd' and 9-3
						// = 6, so "d6".
						piecePos=(System.Convert.ToChar(96+(105-System.Convert.ToInt32(piecePos[0]))))+""+(9-System.Convert.ToInt32(piecePos[1].ToString()));
					}
					myPiecesPlaced++;
					dragDetect=false;
					GameScene.turnType=2;
					PlacePieceOnBoard(selectedPiece,piecePos);
					
				}
		if(dragDetect)
		{
			DragDetect();
		}
	}
	
	private void CheckValidPlane(GameObject plane)
	{
		if(selectedPiece.name.Contains("p"))
		{
			int rank=System.Convert.ToInt32(plane.name.Split('_')[1][1].ToString());
			if(rank==2)
			{
				Debug.Log("valid");
			
			}
			else
			{
				Debug.Log("invalid");
			}
		}
	}
	
	public void PlacePieceOnBoard(GameObject SelectedPiece,string Position)
	{
		isFirstTime=true;
		GameManagerNew gm=Singleton<GameManagerNew>.instance;
		// Appends name, square and ";", e.g. "wBc1;", to the running record of all placements.
		gm.PlayersPlacedPieces=(gm.PlayersPlacedPieces+SelectedPiece.name+Position+";");

		Singleton<GameManagerNew>.instance.audio.PlayOneShot(PiecePlacementSound);
		string SlectedPieceName=SelectedPiece.name;
		GameObject.Find("Script2").SendMessage("SetPieceIndiv",SlectedPieceName+Position);
		// The index is looked up before Destroy, because the card cannot be found once it is gone.
		int cardIndex=Deck.GetComponent<DeckHandler>().FindIndexOf(SelectedPiece);
		// Placed cards are flagged only in games against a remote human, not in Computer or Dummy
		// games.
		if(!Singleton<GameManagerNew>.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Computer) && !Singleton<GameManagerNew>.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Dummy))
		{
			myCardsDestroyed[cardIndex]=0;
		}
		Destroy(SelectedPiece);
		selectedPiece=null;
		currentGame.GetOpponentMove();
		// Sends the card slot, piece, square and both card-state arrays so the other side can
		// mirror this placement.
		currentGame.SendRemoteMove(cardIndex,SlectedPieceName,Position,myCardsDestroyed,opponentCardsDestroyed);

	}
	
	public void PlacePieceOnBoard(int opponentCardIndex,string SelectedPiece,string Position)
	{
		isFirstTime=true;
		Debug.Log("placing piece");
		GameManagerNew gm=Singleton<GameManagerNew>.instance;
		gm.PlayersPlacedPieces=(gm.PlayersPlacedPieces+SelectedPiece+Position+";");

		Singleton<GameManagerNew>.instance.audio.PlayOneShot(PiecePlacementSound);
		GameObject.Find("Script2").SendMessage("SetPieceIndiv",SelectedPiece+Position);
		// The opponent's card is removed by slot index, and its flag is cleared to match.
		Destroy(Deck.GetComponent<DeckHandler>().opponentCards[opponentCardIndex]);
		opponentCardsDestroyed[opponentCardIndex]=0;
		currentGame.GetOpponentMove();
	}

	public override void CheckStateChange()
	{
		// Requires exactly five placements from each side; a count that goes past five never
		// triggers the switch.
		if(opponentPiecesPlaced==5 && myPiecesPlaced==5)
		{
			GameObject temp=new GameObject();
			// The next state is created as a component on a new GameObject, then installed and
			// initialised before this state's object is destroyed.
			temp.AddComponent("PlayGame");
			currentGame.currentState=(GameState)temp.GetComponent("PlayGame");
			currentGame.currentState.InitState(currentGame);
			Destroy(this.gameObject);
		}
	}
}
