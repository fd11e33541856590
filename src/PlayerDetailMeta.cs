using UnityEngine;

/// <summary>
/// The lobby's own player details: picture, name, money, golds and trophies, refreshed once a
/// second as MePlayerMeta does in the game.
/// </summary>
public class PlayerDetailMeta : MonoBehaviour {

	public UITexture DP;
	public UILabel Name;
	public UILabel Money;
	public UILabel Golds;
	public UILabel Trophies;
	public mPlayer chokerPlayer;

	public void SetPlayerData(mPlayer chokerPlayer){
		this.chokerPlayer = chokerPlayer;
		KeepUpdatingPlayerData ();
	}

	void Start () {
		InvokeRepeating ("KeepUpdatingPlayerData", 1.0f, 1.0f);
	}

	void KeepUpdatingPlayerData(){
		if (chokerPlayer != null) {
			DP.mainTexture = chokerPlayer.getPlayerFB_DP ();
			Name.text = chokerPlayer.GetPlayerFullName ();
			Money.text = string.Format ("{0:n0}", chokerPlayer.GetPlayerMoney ());
			Golds.text = chokerPlayer.GetPlayerGolds ().ToString ();
			Trophies.text = chokerPlayer.GetPlayerLevel ().ToString ();
		}
	}
}
