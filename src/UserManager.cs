using UnityEngine;

/// <summary>
/// The player's coins, kept in PlayerPrefs, and what the last run left for the end screen.
/// </summary>
public static class UserManager
{
	public static bool NewGame;
	public static int LastDistance;
	public static bool DistanceToAdd;
	public static bool CoinsToAdd;
	public static int LastReward;
	public static int LastScore;

	public static int Coins
	{
		get { return PlayerPrefs.GetInt("COINS", 0); }
	}

	public static void AddCoins(int amount)
	{
		PlayerPrefs.SetInt("COINS", Coins + amount);
	}

	public static void Buy(int price)
	{
		AddCoins(-price);
	}

	/// <summary>
	/// With too few coins, gives false and, when asked, a popup: NO calls onNo, the other button
	/// onBuyCoins.
	/// </summary>
	public static bool CheckCanBuyWithPopup(int price, PopupManager.PopupCallback onNo, PopupManager.PopupCallback onBuyCoins, bool showPopup)
	{
		if (Coins >= price) return true;
		if (showPopup)
			PopupManager.Show("TXT_TITLE_POPUP_NO_COINS", new object[] { "TXT_POPUP_NO_COINS" }, new string[] { "NO", "TXT_BUY_COINS" },
				new PopupManager.PopupCallback[] { onNo, onBuyCoins }, 0, PopupManager.PopupType.General);
		return false;
	}
}
