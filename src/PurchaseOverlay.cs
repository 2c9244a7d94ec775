using UnityEngine;

/// <summary>
/// Overlay on top of the screens: shows the player's coins and, during a run that may be paused,
/// a pause button. Drawn only while its overlay object is visible.
/// </summary>
public class PurchaseOverlay : MonoBehaviour
{
    private bool m_bPauseButton = false;

    //--------------------------------------------------------------

    /// <summary>
    /// Shows or hides the pause button. MainLogic turns it on when a run starts (unless the run
    /// cannot be paused) and off when it ends.
    /// </summary>
    public void SetPauseButton(bool enabled)
    {
        m_bPauseButton = enabled;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Escape without a popup: pauses a run that may be paused, otherwise goes back.
    /// </summary>
    public void BackButton()
    {
        if (m_bPauseButton)
        {
            Pause();
        }
        else
        {
            ScreenManager.GetInstance().GoBack();
        }
    }
    //--------------------------------------------------------------

    // Shows the paused popup; gameplay stops while it is up and its button resumes.
    private void Pause()
    {
        if (!PopupManager.IsShowing())
        {
            PopupManager.Show("TXT_TITLE_POPUP_PAUSED", new object[] { PopupManager.IconType.PauseLeftIcon, PopupManager.IconType.PauseRightIcon, "TXT_POPUP_ZZZ" }, new string[] { "TXT_POPUP_RESUME" }, new PopupManager.PopupCallback[] { null }, 1, PopupManager.PopupType.IMAGES_AND_TEXT);
        }
    }
    //--------------------------------------------------------------

    public void OnGUI()
    {
        GUI.color = Color.white;

        // Coins in the top right corner, the pause button in the top left.
        GUI.Label(new Rect(Screen.width * 0.6f, Screen.height * 0.01f, Screen.width * 0.39f, Screen.height * 0.06f), UserManager.GetCoins().ToString());

        if (m_bPauseButton && GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.height * 0.06f, Screen.height * 0.06f), "||"))
        {
            Pause();
        }
    }
}
