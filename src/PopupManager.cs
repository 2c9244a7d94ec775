using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Persistent modal popup: a title, rows of parameters (texts, icons, an image) and a row of
/// buttons, each with its callback. Gameplay pauses while it shows (callers test IsShowing).
/// </summary>
public class PopupManager : MonoBehaviour
{
    public delegate void PopupCallback();

    public enum IconType
    {
        PauseLeftIcon,
        PauseRightIcon,
        LikeIcon,
        RateIcon,
        ConnectLeftIcon,
        ConnectRightIcon
    }

    public enum PopupType
    {
        IMAGES_AND_TEXT,
        SHARE_SCREENSHOT,
        CONFIRM,
        SmallWithTitle,
        Large,
        AlertPopup,
        ActionPopup
    }

    // Icon textures are Resources "Popup/<IconType name>".
    private const string ICON_PATH = "Popup/";
    // A text starting with this is a price in coins: "$c|750" shows as "750 coins".
    private const string COINS_MARK = "$c|";

    private static PopupManager instance = null;

    private bool m_bShowing = false;
    private string m_strTitle;
    private object[] m_arrParameters;
    private string[] m_arrButtons;
    private PopupCallback[] m_arrCallbacks;
    private int m_nDefaultIndex;
    private PopupType m_type;

    private Dictionary<IconType, Texture2D> m_arrIcons;

    //--------------------------------------------------------------

    void Awake()
    {
        // First instance wins; a later copy brought in by a scene load destroys itself.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // Kept across scene loads, so a popup stays up while the scene changes behind it.
        DontDestroyOnLoad(this);

        m_arrIcons = new Dictionary<IconType, Texture2D>();
        foreach (IconType icon in Enum.GetValues(typeof(IconType)))
        {
            m_arrIcons.Add(icon, Resources.Load(ICON_PATH + icon.ToString(), typeof(Texture2D)) as Texture2D);
        }
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Shows a popup, replacing any popup already showing. Title, buttons and string parameters are
    /// localisation keys (text marked with NL() shows as it is, an empty string shows nothing);
    /// IconType parameters show icons and a Texture2D shows as an image. buttons[i] runs
    /// callbacks[i] after the popup closes; a null callback only closes it. defaultIndex is the
    /// button that ExecuteDefault (Escape) presses.
    /// </summary>
    public static void Show(string title, object[] parameters, string[] buttons, PopupCallback[] callbacks, int defaultIndex, PopupType type)
    {
        instance.m_strTitle = title;
        instance.m_arrParameters = parameters;
        instance.m_arrButtons = buttons;
        instance.m_arrCallbacks = callbacks;
        instance.m_nDefaultIndex = defaultIndex;
        instance.m_type = type;
        instance.m_bShowing = true;
    }
    //--------------------------------------------------------------

    public static bool IsShowing()
    {
        return instance.m_bShowing;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Closes the popup without running any callback.
    /// </summary>
    public static void Hide()
    {
        instance.m_bShowing = false;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Presses the default button; an index past the buttons presses the last one.
    /// </summary>
    public static void ExecuteDefault()
    {
        instance.Execute(Mathf.Min(instance.m_nDefaultIndex, instance.m_arrButtons.Length - 1));
    }
    //--------------------------------------------------------------

    // Closes first, so a callback may show the next popup.
    private void Execute(int index)
    {
        PopupCallback callback = m_arrCallbacks[index];
        Hide();

        if (callback != null)
        {
            callback();
        }
    }
    //--------------------------------------------------------------

    // Localised text of a key; a coin price is written out.
    private string GetText(string key)
    {
        string text = key.L();

        if (text.StartsWith(COINS_MARK))
        {
            text = text.Substring(COINS_MARK.Length) + " coins";
        }

        return text;
    }
    //--------------------------------------------------------------

    public void OnGUI()
    {
        if (!m_bShowing)
        {
            return;
        }

        GUI.depth = (int)ConstantManager.GUIDepth.POPUP;
        GUI.color = Color.white;

        // Small popups take a third of the height, the others half; both are centred and 80%
        // wide. The rows are the title, one per parameter, and the buttons.
        bool small = (m_type == PopupType.SmallWithTitle || m_type == PopupType.AlertPopup);
        float width = Screen.width * 0.8f;
        float height = Screen.height * (small ? 0.34f : 0.5f);
        Rect popupRect = new Rect((Screen.width - width) / 2f, (Screen.height - height) / 2f, width, height);
        float rowHeight = height / (m_arrParameters.Length + 2);

        GUI.Box(popupRect, string.Empty);

        GUI.Label(new Rect(popupRect.x, popupRect.y, width, rowHeight), GetText(m_strTitle));

        for (int i = 0; i < m_arrParameters.Length; ++i)
        {
            Rect rowRect = new Rect(popupRect.x, popupRect.y + rowHeight * (i + 1), width, rowHeight);
            object parameter = m_arrParameters[i];

            if (parameter is IconType)
            {
                // Icons are square, centred in their row.
                GUI.DrawTexture(new Rect(rowRect.x + (width - rowHeight) / 2f, rowRect.y, rowHeight, rowHeight), m_arrIcons[(IconType)parameter]);
            }
            else if (parameter is Texture2D)
            {
                GUI.DrawTexture(rowRect, (Texture2D)parameter);
            }
            else if ((string)parameter != string.Empty)
            {
                GUI.Label(rowRect, GetText((string)parameter));
            }
        }

        float buttonWidth = width / m_arrButtons.Length;
        for (int i = 0; i < m_arrButtons.Length; ++i)
        {
            Rect buttonRect = new Rect(popupRect.x + buttonWidth * i, popupRect.y + height - rowHeight, buttonWidth, rowHeight);
            if (GUI.Button(buttonRect, GetText(m_arrButtons[i])))
            {
                // The callback may already have shown another popup; it is drawn next frame.
                Execute(i);
                return;
            }
        }
    }
}
