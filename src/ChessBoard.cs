using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The chess round's board and its rules, on "Script2". Squares are the board's own, a1 to h8 with
/// white on ranks 1 and 2; player -1 sees the board turned, so a clicked square goes through
/// LocalSquare. The local player's moves leave through the current game's RemoteMove, the bot's
/// move is made here, the other side's move comes in as EngineAnswer, and a checkmate ends the
/// game through CheckMateHandler with the winning side.
/// </summary>
public class ChessBoard : MonoBehaviour
{
	// "wN", "bp", ... per square, index file+8*rank (a1=0, h8=63); null is an empty square.
	private string[] board=new string[64];
	public int side=1;
	public int turn=1;
	public bool isPlayWithBot,isStarted,isGameOver,isWaitingForPromotion;
	private string promotedPiece="Q";
	private int promotionFrom,promotionTo;
	private GameSceneManager GameScene;

	private static readonly int[] KnightSteps={1,2,2,1,2,-1,1,-2,-1,-2,-2,-1,-2,1,-1,2};
	private static readonly int[] StraightSteps={1,0,-1,0,0,1,0,-1};
	private static readonly int[] DiagonalSteps={1,1,1,-1,-1,1,-1,-1};
	private static readonly int[] AllSteps={1,0,-1,0,0,1,0,-1,1,1,1,-1,-1,1,-1,-1};

	#region messages
	public void EnablePlayWithBot()
	{
		isPlayWithBot=true;
	}

	public void SetSide(int mySide)
	{
		side=mySide;
	}

	/// <summary>
	/// One placed piece, e.g. "wNc1".
	/// </summary>
	public void SetPieceIndiv(string piece)
	{
		PutPiece(piece);
	}

	/// <summary>
	/// The round starts with the pieces placed so far and those of PlayersPlacedPieces (the two
	/// kings and pawns, then every placement); white moves first.
	/// </summary>
	public void InitiateGame(int status)
	{
		foreach(string piece in Singleton<GameManagerNew>.instance.PlayersPlacedPieces.Split(';'))
		{
			PutPiece(piece);
		}
		isStarted=true;
		turn=1;
		Debug.Log("Chess: board "+Pieces());
		UpdateCheckMarks();
		if(isPlayWithBot && turn!=side)
		{
			Invoke("PlayBotMove",2f);
		}
	}

	/// <summary>
	/// The piece the other side's next pawn on the last rank becomes: its last letter Q, R, B or N;
	/// anything else (the default "1") is a queen.
	/// </summary>
	public void SetPromotedPiece(string piece)
	{
		promotedPiece="Q";
		if(!string.IsNullOrEmpty(piece) && "QRBN".IndexOf(piece[piece.Length-1])>=0)
		{
			promotedPiece=piece[piece.Length-1].ToString();
		}
	}

	/// <summary>
	/// The other side's move, "e2-e4", applied as it comes. A move whose square is already empty
	/// (the same move told twice) changes nothing.
	/// </summary>
	public void EngineAnswer(string move)
	{
		string[] squares=move.Split('-');
		if(isGameOver || squares.Length<2)
		{
			return;
		}
		int from=SquareIndex(squares[0]),to=SquareIndex(squares[1]);
		if(from<0 || to<0 || board[from]==null)
		{
			Debug.Log("Chess: no piece to move for "+move);
			return;
		}
		int mover=ColourAt(from);
		if(MovePiece(from,to,promotedPiece) && Scene()!=null)
		{
			Scene().isOpponentPawnConverted=true;
		}
		turn=-mover;
		AfterMove(mover);
	}
	#endregion

	#region the local player and the bot
	/// <summary>
	/// True while the local player may move: the round runs, it is this side's turn, no pawn waits
	/// for its piece, and this is not a spectator.
	/// </summary>
	public bool IsMyTurn()
	{
		return isStarted && !IsGameEnded() && !isWaitingForPromotion && turn==side
			&& !Singleton<GameManagerNew>.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Spectator);
	}

	public bool IsOwnPiece(int square)
	{
		return square>=0 && ColourAt(square)==side;
	}

	/// <summary>
	/// The local player's move. A pawn reaching the last rank waits for the piece chosen on the pawn
	/// conversion panel. False when the move is not legal or not this player's turn.
	/// </summary>
	public bool TryPlayerMove(int from,int to)
	{
		if(!IsMyTurn() || !IsOwnPiece(from) || !IsLegal(from,to))
		{
			return false;
		}
		if(board[from][1]=='p' && (to/8==7 || to/8==0))
		{
			isWaitingForPromotion=true;
			promotionFrom=from;
			promotionTo=to;
			string colour=board[from][0].ToString();
			notificationController notifications=Scene().NotificationController.GetComponent<notificationController>();
			notifications.DisableAllColliders();
			notifications.ConvertPawnPanel.SetActive(true);
			notifications.PopulatePawnConversionOptionPanel(new List<string>{colour+"Q",colour+"R",colour+"B",colour+"N"},colour);
			Debug.Log("Chess: choose the piece for the pawn on "+SquareName(to));
		}
		else
		{
			PlayerMove(from,to,null);
		}
		return true;
	}

	/// <summary>
	/// A card of the pawn conversion panel was picked: "Q", "R", "B" or "N".
	/// </summary>
	public void PromotePawn(string piece)
	{
		if(!isWaitingForPromotion)
		{
			return;
		}
		isWaitingForPromotion=false;
		notificationController notifications=Scene().NotificationController.GetComponent<notificationController>();
		notifications.DisableAllColliders();
		notifications.ConvertPawnPanel.SetActive(false);
		// Sent on with the move, so the other side's board promotes to the same piece.
		Singleton<GameManagerNew>.instance.PromotedPiece=piece;
		Scene().isMyPawnConverted=true;
		PlayerMove(promotionFrom,promotionTo,piece);
	}

	private void PlayerMove(int from,int to,string piece)
	{
		MovePiece(from,to,piece);
		turn=-side;
		Game().RemoteMove(SquareName(from)+";"+SquareName(to)+"|"+Pieces());
		AfterMove(side);
		if(isPlayWithBot && !isGameOver)
		{
			Invoke("PlayBotMove",2f);
		}
	}

	/// <summary>
	/// The program's move: the most valuable capture when there is one, otherwise any legal move.
	/// Its pawn becomes a queen.
	/// </summary>
	private void PlayBotMove()
	{
		if(IsGameEnded() || turn==side)
		{
			return;
		}
		List<int[]> moves=LegalMoves(turn),captures=new List<int[]>();
		int best=0;
		foreach(int[] m in moves)
		{
			int value=Value(board[m[1]]);
			if(value>best)
			{
				best=value;
				captures.Clear();
			}
			if(value>0 && value==best)
			{
				captures.Add(m);
			}
		}
		List<int[]> choice=captures.Count>0?captures:moves;
		if(choice.Count==0)
		{
			return;
		}
		int[] move=choice[Random.Range(0,choice.Count)];
		if(MovePiece(move[0],move[1],"Q"))
		{
			Scene().isOpponentPawnConverted=true;
		}
		int mover=turn;
		turn=-turn;
		Game().RemoteMove("bot");
		AfterMove(mover);
	}
	#endregion

	#region after a move
	private void AfterMove(int mover)
	{
		UpdateCheckMarks();
		bool check=InCheck(-mover);
		if(LegalMoves(-mover).Count>0)
		{
			if(check)
			{
				Debug.Log("Chess: check");
			}
			return;
		}
		if(!check)
		{
			Debug.Log("Chess: stalemate, "+SideName(-mover)+" has no legal move");
			return;
		}
		isGameOver=true;
		Debug.Log("Chess: checkmate, "+SideName(mover)+" wins");
		GameManagerNew gm=Singleton<GameManagerNew>.instance;
		if(gm._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Spectator))
		{
			_Spectator spectator=Scene()==null?null:Scene().myGame.GetComponent<_Spectator>();
			if(spectator!=null)
			{
				spectator.CheckMateHandler(mover);
			}
		}
		else
		{
			Game().CheckMateHandler(mover);
		}
	}

	/// <summary>
	/// CheckImage and the local panel's Check while the local side is in check, the opponent
	/// panel's Check while the other side is.
	/// </summary>
	private void UpdateCheckMarks()
	{
		GameSceneManager scene=Scene();
		if(scene==null)
		{
			return;
		}
		bool meInCheck=InCheck(side);
		Show(scene.CheckImage,meInCheck);
		if(scene.MePlayerPanel!=null)
		{
			Show(scene.MePlayerPanel.GetComponent<MePlayerMeta>().Check,meInCheck);
		}
		if(scene.YouPlayerPanel!=null)
		{
			Show(scene.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().Check,InCheck(-side));
		}
	}

	private void Show(GameObject mark,bool shown)
	{
		if(mark!=null)
		{
			mark.SetActive(shown);
		}
	}

	private bool IsGameEnded()
	{
		return isGameOver || (Scene()!=null && Scene().GameEndPanel!=null && Scene().GameEndPanel.activeSelf);
	}

	private GameSceneManager Scene()
	{
		if(GameScene==null && GameObject.Find("GameScene")!=null)
		{
			GameScene=GameObject.Find("GameScene").GetComponent<GameSceneManager>();
		}
		return GameScene;
	}

	private CurrentGame Game()
	{
		return Scene().myGame.GetComponent<CurrentGame>();
	}
	#endregion

	#region rules
	/// <summary>
	/// Moves the piece, logs one line, and makes a pawn on the last rank the given piece (a queen
	/// when none is given). True when a pawn was promoted.
	/// </summary>
	private bool MovePiece(int from,int to,string piece)
	{
		string moved=board[from],taken=board[to];
		board[to]=moved;
		board[from]=null;
		bool promoted=moved[1]=='p' && (to/8==7 || to/8==0);
		if(promoted)
		{
			board[to]=moved[0]+(string.IsNullOrEmpty(piece)?"Q":piece);
		}
		Debug.Log("Chess: "+moved+" "+SquareName(from)+"-"+SquareName(to)+(taken!=null?" takes "+taken:"")+(promoted?" becomes "+board[to]:""));
		return promoted;
	}

	public bool IsLegal(int from,int to)
	{
		return from>=0 && to>=0 && board[from]!=null && Targets(from).Contains(to) && !LeavesKingInCheck(from,to);
	}

	public List<int[]> LegalMoves(int colour)
	{
		List<int[]> moves=new List<int[]>();
		for(int from=0;from<64;from++)
		{
			if(ColourAt(from)!=colour)
			{
				continue;
			}
			foreach(int to in Targets(from))
			{
				if(!LeavesKingInCheck(from,to))
				{
					moves.Add(new int[]{from,to});
				}
			}
		}
		return moves;
	}

	public bool InCheck(int colour)
	{
		int king=System.Array.IndexOf(board,(colour==1?"w":"b")+"K");
		if(king<0)
		{
			return false;
		}
		for(int square=0;square<64;square++)
		{
			if(ColourAt(square)==-colour && Targets(square).Contains(king))
			{
				return true;
			}
		}
		return false;
	}

	private bool LeavesKingInCheck(int from,int to)
	{
		string moved=board[from],taken=board[to];
		board[to]=moved;
		board[from]=null;
		bool check=InCheck(moved[0]=='w'?1:-1);
		board[from]=moved;
		board[to]=taken;
		return check;
	}

	/// <summary>
	/// The squares the piece on the square reaches, own king's safety aside. No castling and no
	/// en passant; a pawn steps two only from its starting rank.
	/// </summary>
	private List<int> Targets(int from)
	{
		List<int> targets=new List<int>();
		int colour=ColourAt(from),file=from%8,rank=from/8;
		switch(board[from][1])
		{
		case 'p':
			int next=rank+colour;
			if(next<0 || next>7)
			{
				break;
			}
			if(board[file+8*next]==null)
			{
				targets.Add(file+8*next);
				if(rank==(colour==1?1:6) && board[file+8*(next+colour)]==null)
				{
					targets.Add(file+8*(next+colour));
				}
			}
			for(int f=file-1;f<=file+1;f+=2)
			{
				if(f>=0 && f<8 && ColourAt(f+8*next)==-colour)
				{
					targets.Add(f+8*next);
				}
			}
			break;
		case 'N':
			AddSteps(targets,from,KnightSteps,false);
			break;
		case 'B':
			AddSteps(targets,from,DiagonalSteps,true);
			break;
		case 'R':
			AddSteps(targets,from,StraightSteps,true);
			break;
		case 'Q':
			AddSteps(targets,from,AllSteps,true);
			break;
		case 'K':
			AddSteps(targets,from,AllSteps,false);
			break;
		}
		return targets;
	}

	private void AddSteps(List<int> targets,int from,int[] steps,bool slides)
	{
		int colour=ColourAt(from);
		for(int i=0;i<steps.Length;i+=2)
		{
			int file=from%8+steps[i],rank=from/8+steps[i+1];
			while(file>=0 && file<8 && rank>=0 && rank<8 && ColourAt(file+8*rank)!=colour)
			{
				targets.Add(file+8*rank);
				if(!slides || board[file+8*rank]!=null)
				{
					break;
				}
				file+=steps[i];
				rank+=steps[i+1];
			}
		}
	}

	// Pawn 1, knight and bishop 3, rook 5, queen 9; an empty square 0.
	private int Value(string piece)
	{
		return piece==null?0:new int[]{1,3,3,5,9,0}["pNBRQK".IndexOf(piece[1])];
	}
	#endregion

	#region squares
	public int ColourAt(int square)
	{
		return board[square]==null?0:(board[square][0]=='w'?1:-1);
	}

	public string PieceAt(int square)
	{
		return board[square];
	}

	/// <summary>
	/// "e3" to 0..63, or -1.
	/// </summary>
	public static int SquareIndex(string square)
	{
		square=square.Trim();
		if(square.Length!=2 || square[0]<'a' || square[0]>'h' || square[1]<'1' || square[1]>'8')
		{
			return -1;
		}
		return (square[0]-'a')+8*(square[1]-'1');
	}

	public static string SquareName(int square)
	{
		return ""+(char)('a'+square%8)+(char)('1'+square/8);
	}

	/// <summary>
	/// A square as the local player's board names it: player -1's board is turned, as PiecePlaceState
	/// turns it (e2 is d7).
	/// </summary>
	public int LocalSquare(string square)
	{
		int index=SquareIndex(square);
		return (index<0 || side!=-1)?index:63-index;
	}

	/// <summary>
	/// The pieces on the board in the PlayersPlacedPieces form, "wpe2;wKe1;...".
	/// </summary>
	public string Pieces()
	{
		StringBuilder pieces=new StringBuilder();
		for(int square=0;square<64;square++)
		{
			if(board[square]!=null)
			{
				pieces.Append(board[square]+SquareName(square)+";");
			}
		}
		return pieces.ToString();
	}

	private void PutPiece(string piece)
	{
		piece=piece.Trim();
		if(piece.Length<4 || (piece[0]!='w' && piece[0]!='b') || "KQRBNp".IndexOf(piece[1])<0 || SquareIndex(piece.Substring(2,2))<0)
		{
			return;
		}
		board[SquareIndex(piece.Substring(2,2))]=piece.Substring(0,2);
	}

	private string SideName(int colour)
	{
		return colour==1?"white":"black";
	}
	#endregion
}
