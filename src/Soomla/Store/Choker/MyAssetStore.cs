namespace Soomla.Store.Choker
{
	/// <summary>
	/// The store's items: packs of golds and of Choker coins, bought through the market. The item ids are
	/// the ones IAPManager builds from the amount a cart button passes: "Soomla_IAP_GOLDBARS_&lt;n&gt;" and
	/// "Soomla_IAP_ChokerCoins_&lt;n&gt;".
	/// </summary>
	public class MyAssetStore : IStoreAssets
	{
		const string GOLDS_CURRENCY_ITEM_ID = "currency_golds";
		const string COINS_CURRENCY_ITEM_ID = "currency_chokercoins";

		public static readonly int[] GoldAmounts = { 50, 100, 250, 500 };
		public static readonly int[] CoinAmounts = { 10000, 50000, 100000, 500000 };
		static readonly double[] Prices = { 0.99, 1.99, 4.99, 9.99 };

		public VirtualCurrencyPack[] GetCurrencyPacks ()
		{
			VirtualCurrencyPack[] packs = new VirtualCurrencyPack[GoldAmounts.Length + CoinAmounts.Length];
			for (int i = 0; i < GoldAmounts.Length; i++) {
				string id = "Soomla_IAP_GOLDBARS_" + GoldAmounts [i];
				packs [i] = new VirtualCurrencyPack (GoldAmounts [i] + " Golds", "Pack of " + GoldAmounts [i] + " golds", id,
					GoldAmounts [i], GOLDS_CURRENCY_ITEM_ID, new PurchaseWithMarket (id, Prices [i]));
			}
			for (int i = 0; i < CoinAmounts.Length; i++) {
				string id = "Soomla_IAP_ChokerCoins_" + CoinAmounts [i];
				packs [GoldAmounts.Length + i] = new VirtualCurrencyPack (CoinAmounts [i] + " Coins", "Pack of " + CoinAmounts [i] + " coins", id,
					CoinAmounts [i], COINS_CURRENCY_ITEM_ID, new PurchaseWithMarket (id, Prices [i]));
			}
			return packs;
		}
	}
}
