/*
 * Initializes the Soomla store with the game's asset store, then subscribes one handler to each
 * store event, and most handlers only log the item id. Buying builds an item id from a fixed
 * prefix plus a suffix. A finished market purchase shows the current scene's cart confirmation and
 * credits gold or coins through the GameManagerNew component on the same object.
 */
using UnityEngine; 
using System.Collections.Generic;
namespace Soomla.Store.Choker
{
	/// <summary>
	/// Sets up the store and subscribes handlers that log store events; a market purchase adds the cart's amount.
	/// </summary>
	public class IAPManager : MonoBehaviour { 
		/// <summary>
		/// Store initialization comes before the event subscriptions, and nothing in this class
		/// unsubscribes them.
		/// </summary>
		void Start ()
		{
			// MUST: setup the MyAssetStore class for game use 
			SoomlaStore.Initialize (new MyAssetStore());
			
			// Handling Soomla Events
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			
			StoreEvents.OnMarketPurchaseStarted += new System.Action<PurchasableVirtualItem> (OnMarketPurchaseStarted);
			StoreEvents.OnMarketPurchase += new System.Action<PurchasableVirtualItem, string, Dictionary<string, string>> (OnMarketPurchase);
			StoreEvents.OnMarketPurchaseCancelled += new System.Action<PurchasableVirtualItem> (OnMarketPurchaseCancelled);
			StoreEvents.OnItemPurchaseStarted += new System.Action<PurchasableVirtualItem> (OnItemPurchaseStarted);
			StoreEvents.OnItemPurchased += new System.Action<PurchasableVirtualItem, string> (OnItemPurchased);
			
			StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
			StoreEvents.OnRestoreTransactionsFinished += new System.Action<bool> (OnRestoreTransactionsFinished);
		}
		
		
		
		// more general function
		
		//Call these functions when you want to purchase,
		public void BuyGoldBars_Android(string GoldBarID){
			// The item id is the prefix plus the suffix, so a GoldBarID of "10" requests
			// "Soomla_IAP_GOLDBARS_10".
			StoreInventory.BuyItem("Soomla_IAP_GOLDBARS_"+GoldBarID);
		}
		public void BuyChokerCoins_Android(string CoinsID){
			StoreInventory.BuyItem("Soomla_IAP_ChokerCoins_"+CoinsID);
		}
		
		
		//Soomla store Event Handlers
		public void onSoomlaStoreInitialized(){
			Debug.Log("onSoomlaStoreInitialized: man ja ve menu shopping kra de");
			
		}
		
		public void OnItemPurchaseStarted (PurchasableVirtualItem pvi)
		{
			Debug.Log ("SoomlaMessage: OnItemPurchaseStarted: " + pvi.ItemId);
			
		}
		
		public void OnItemPurchased (PurchasableVirtualItem pvi, string name)
		{
			
			Debug.Log ("SoomlaMessage: OnItemPurchased: " + pvi.ItemId);
		}
		
		public void OnMarketPurchaseStarted (PurchasableVirtualItem pvi)
		{
			
			Debug.Log ("SoomlaMessage: OnMarketPurchaseStarted" + pvi.ItemId);
		}
		
		public void OnMarketPurchase (PurchasableVirtualItem pvi, string name, Dictionary<string, string> dict)
		{
			Debug.Log ("SoomlaMessage: OnMarketPurchase" + pvi.ItemId);
			// This needs a GameManagerNew on this same GameObject and a PlayerOptionSceenManager
			// on its current scene, and it credits that manager's added gold and coin amounts.
			PlayerOptionSceenManager cart = GetComponent<GameManagerNew> ().CurrentSceneReference.GetComponent<PlayerOptionSceenManager> ();
			cart.CartConfirmationNotification.SetActive (true);
			// Only ids with the gold bar prefix add gold, and every other purchased item, such as
			// the coin ids, adds the cart's coins.
			if (pvi.ItemId.StartsWith ("Soomla_IAP_GOLDBARS_")) GetComponent<GameManagerNew> ().UpdatePlayerGolds (cart.AddedGolds);
			else GetComponent<GameManagerNew> ().UpdatePlayerCoins (cart.AddedCoins);
		}
		
		public void OnMarketPurchaseCancelled (PurchasableVirtualItem pvi)
		{
			Debug.Log ("SoomlaMessage: OnMarketPurchaseCancelled" + pvi.ItemId);
		}
		
		public void OnRestoreTransactionsStarted ()
		{
			Debug.Log ("SoomlaMessage: OnRestoreTransactionsStarted");
		}
		
		public void OnRestoreTransactionsFinished (bool success)
		{
			// The flag is appended to the message as True or False.
			Debug.Log ("SoomlaMessage: OnRestoreTransactionsFinished" + success);
		}
	}
	
}
