using UnityEngine;

/// <summary>
/// The board's input, on "Script1". In the local player's turn a click on a square (a raycast from
/// the mouse, as PiecePlaceState does) picks an own piece, and a click on another square moves it
/// when the move is legal; anything else is ignored. While a pawn waits for its piece, a click on a
/// card of the pawn conversion panel picks it.
/// </summary>
public class ChessBoardInput : MonoBehaviour
{
	public bool isPlayWithBot;
	private ChessBoard Board;
	private GameObject selectedPlane;
	private int selectedSquare=-1;

	/// <summary>
	/// The other side is played by the program; this input only ever moves the local side.
	/// </summary>
	public void EnablePlayWithBot()
	{
		isPlayWithBot=true;
	}

	void Update()
	{
		if(!Input.GetMouseButtonDown(0))
		{
			return;
		}
		if(Board==null)
		{
			GameObject script2=GameObject.Find("Script2");
			Board=script2==null?null:script2.GetComponent<ChessBoard>();
			if(Board==null)
			{
				return;
			}
		}
		RaycastHit hit;
		bool isHit=Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out hit,1000);
		if(Board.isWaitingForPromotion)
		{
			if(isHit)
			{
				PickConversionCard(hit.transform.gameObject);
			}
			return;
		}
		if(!Board.IsMyTurn())
		{
			Deselect();
			return;
		}
		if(!isHit || hit.rigidbody==null || hit.rigidbody.gameObject.name.Equals("board"))
		{
			return;
		}
		// Square planes are named "<prefix>_e3".
		GameObject plane=hit.rigidbody.gameObject;
		string[] parts=plane.name.Split('_');
		int square=parts.Length<2?-1:Board.LocalSquare(parts[1]);
		if(square<0)
		{
			return;
		}
		if(Board.IsOwnPiece(square))
		{
			Deselect();
			selectedSquare=square;
			selectedPlane=plane;
			Highlight(plane,true);
			Debug.Log("Chess: picked "+Board.PieceAt(square)+ChessBoard.SquareName(square));
		}
		else if(selectedSquare>=0)
		{
			int from=selectedSquare;
			if(Board.TryPlayerMove(from,square))
			{
				Deselect();
			}
			else
			{
				Debug.Log("Chess: "+ChessBoard.SquareName(from)+"-"+ChessBoard.SquareName(square)+" is not a legal move");
			}
		}
	}

	private void PickConversionCard(GameObject card)
	{
		notificationController notifications=GameObject.Find("GameScene").GetComponent<GameSceneManager>().NotificationController.GetComponent<notificationController>();
		string piece=null;
		if(card==notifications.QueenCard)
		{
			piece="Q";
		}
		else if(card==notifications.RookCard)
		{
			piece="R";
		}
		else if(card==notifications.BishopCard)
		{
			piece="B";
		}
		else if(card==notifications.KnightCard)
		{
			piece="N";
		}
		if(piece!=null && card.GetComponent<BoxCollider>()!=null && card.GetComponent<BoxCollider>().enabled)
		{
			Deselect();
			Board.PromotePawn(piece);
		}
	}

	private void Deselect()
	{
		if(selectedPlane!=null)
		{
			Highlight(selectedPlane,false);
		}
		selectedPlane=null;
		selectedSquare=-1;
	}

	private void Highlight(GameObject plane,bool shown)
	{
		MeshRenderer mesh=plane.GetComponent<MeshRenderer>();
		if(mesh!=null)
		{
			mesh.enabled=shown;
			if(shown)
			{
				plane.renderer.material.color=Color.green;
			}
		}
	}
}
