/*
 * Drives the pawn-conversion and notification UI: it shows a move message on the conversion panel,
 * enables the box colliders of the queen, bishop, rook and knight cards whose codes appear in a
 * supplied list, and dismisses the notification screen on a click. There are two card sets, plain
 * and in-app. Each has a populate method that only ever enables colliders and a disable method
 * that clears all four, so callers clear before populating.
 */
using UnityEngine;
using System.Collections.Generic;

public class notificationController : MonoBehaviour {

	public GameObject NotificationScreen;


	public GameObject ConvertPawnPanel;
	public GameObject QueenCard;
	public GameObject BishopCard;
	public GameObject RookCard;
	public GameObject KnightCard;


	public GameObject InAppCardConvertQueen;
	public GameObject InAppCardConvertBishop;
	public GameObject InAppCardConvertRook;
	public GameObject InAppCardConvertKnight;
	
	public void SetPlayerMessage(string message){
		// The panel is activated first because GameObject.Find skips inactive objects and would
		// miss the label if it sits under this panel.
		ConvertPawnPanel.SetActive (true);
		GameObject.Find ("PlayerMoveMessageMessage/").GetComponentInChildren<UILabel>().text = message;
	}

	public void DisableAllColliders(){
		QueenCard.GetComponent<BoxCollider> ().enabled = false;
		BishopCard.GetComponent<BoxCollider> ().enabled = false;
		RookCard.GetComponent<BoxCollider> ().enabled = false;
		KnightCard.GetComponent<BoxCollider> ().enabled = false;
	}

	public void PopulatePawnConversionOptionPanel(List<string> AvailablePieces, string pieceToBeShown ){
		foreach (string Piece in AvailablePieces){
			// An entry matches when it contains the prefix followed by the card letter; with
			// pieceToBeShown "x", an entry "xQ1" enables the queen card. The else-if chain lets
			// each entry enable at most one card.
			if(Piece.Contains(pieceToBeShown + 'Q')){
				QueenCard.GetComponent<BoxCollider> ().enabled = true;
			}else if(Piece.Contains(pieceToBeShown + 'B')){
				BishopCard.GetComponent<BoxCollider> ().enabled = true;
			}else if(Piece.Contains(pieceToBeShown + 'R')){
				RookCard.GetComponent<BoxCollider> ().enabled = true;
			}else if(Piece.Contains(pieceToBeShown + 'N')){
				KnightCard.GetComponent<BoxCollider> ().enabled = true;
			}
		}
	}


	// Update is called once per frame
	void Update () {
		// Any left click while the notification screen is showing swaps it for the GamePanel held
		// by GameSceneManager.
		if (Input.GetMouseButtonDown(0) && NotificationScreen.activeSelf) {
			GameObject.Find ("GameScene").GetComponent<GameSceneManager>().GamePanel.SetActive(true);
			NotificationScreen.SetActive (false);
									
		}
	}

	public void PopulatePieceConversionOptionPanelInApp(List<string> AvailablePieces, string pieceToBeShown ){
		foreach (string Piece in AvailablePieces){
			if(Piece.Contains(pieceToBeShown + 'Q')){
				// The card object takes the matched entry as its name; if several entries match
				// the same letter, the last one's name remains.
				InAppCardConvertQueen.name = Piece;
				InAppCardConvertQueen.GetComponent<BoxCollider> ().enabled = true;
			}else if(Piece.Contains(pieceToBeShown + 'B')){
				InAppCardConvertBishop.name = Piece;
				InAppCardConvertBishop.GetComponent<BoxCollider> ().enabled = true;
			}else if(Piece.Contains(pieceToBeShown + 'R')){
				InAppCardConvertRook.name = Piece;
				InAppCardConvertRook.GetComponent<BoxCollider> ().enabled = true;
			}else if(Piece.Contains(pieceToBeShown + 'N')){
				InAppCardConvertKnight.name = Piece;
				InAppCardConvertKnight.GetComponent<BoxCollider> ().enabled = true;
			}
		}
	}
	
	public void DisableAllCollidersInApp(){
		InAppCardConvertKnight.GetComponent<BoxCollider> ().enabled = false;
		InAppCardConvertBishop.GetComponent<BoxCollider> ().enabled = false;
		InAppCardConvertQueen.GetComponent<BoxCollider> ().enabled = false;
		InAppCardConvertRook.GetComponent<BoxCollider> ().enabled = false;
	}

	
	
}
