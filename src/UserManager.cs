using UnityEngine;

/// <summary>
/// The player's coins, kept in PlayerPrefs, the results of the last run, and the rate and share
/// actions.
/// </summary>
public static class UserManager
{
    // Left by the runs (NewGame also by the challenge list) for the end-of-run screen, whose code
    // is not in the project.
    public static bool NewGame;
    public static int LastDistance;
    public static bool DistanceToAdd;
    public static bool CoinsToAdd;
    public static int LastReward;
    public static int LastScore;

    private const string COINS_KEY = "COINS";
    private const string STORE_PATH = "market://details?id=com.example.slasher";

    /// <summary>
    /// Coins the player owns.
    /// </summary>
    public static int GetCoins()
    {
        return PlayerPrefs.GetInt(COINS_KEY, 0);
    }
    //--------------------------------------------------------------

    public static void AddCoins(int coins)
    {
        PlayerPrefs.SetInt(COINS_KEY, GetCoins() + coins);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Pays the price; callers check CheckCanBuyWithPopup first.
    /// </summary>
    public static void Buy(int price)
    {
        PlayerPrefs.SetInt(COINS_KEY, GetCoins() - price);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// True when the player has enough coins. Otherwise, when showPopup is set, shows the
    /// not-enough-coins popup: "NO" runs onDecline, the second button runs onGetCoins.
    /// </summary>
    public static bool CheckCanBuyWithPopup(int price, PopupManager.PopupCallback onDecline, PopupManager.PopupCallback onGetCoins, bool showPopup)
    {
        if (GetCoins() >= price)
        {
            return true;
        }

        if (showPopup)
        {
            PopupManager.Show("TXT_TITLE_POPUP_NO_COINS", new object[] { string.Empty, ("$c|" + price).NL(), "TXT_POPUP_NO_COINS" },
                new string[] { "NO", "TXT_GET_COINS" }, new PopupManager.PopupCallback[] { onDecline, onGetCoins },
                0, PopupManager.PopupType.CONFIRM);
        }

        return false;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Opens the game's store page and records the RATE achievement.
    /// </summary>
    public static void Rate()
    {
        Application.OpenURL(STORE_PATH);
        AchievementManager.GetInstance().Track("RATE", 1, AchievementManager.TargetType.Overwrite);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Shares the text through Facebook.
    /// </summary>
    public static void Share(string text)
    {
        FacebookManager.GetInstance().Share(text);
    }
}
