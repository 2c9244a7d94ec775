/*
 * Singleton that survives scene loads, keeps a stack of visited screen names and loads scenes for
 * forward (Go) and back (GoBack) navigation. Each screen registers itself when it starts; the
 * manager records its name unless skippable, plays its intro and then swaps in a skin background
 * that fades in over 20 frames. Every frame, Update drives an optional timed marketing overlay,
 * the fade, the Escape key and turning touch drags into one swipe per gesture for the current
 * screen. Disabling input blocks Go, GoBack, Escape and touch handling until the next level load
 * re-enables it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour
{
    public enum SwipeDirection
    {
        Up,
        Down,
        Right,
        Left,
        Both,
        None
    }

    private static ScreenManager instance = null;

    public GUISkin GuiSkin;
    public GameObject Background;
    public Material BWMaterial;
    public GameObject SpinnerTemplate;

    private bool m_bSwiping = false;
    private bool m_bEventSent = false;
    private Vector2 m_vecLastPosition;

    private BaseScreen m_currentScreen = null;
    /// <summary>
    /// Screen names in visit order, most recent last; RegisterScreen never adds a name twice.
    /// </summary>
    private List<string> m_arrScreenList = null;
    /// <summary>
    /// Frames of fade left; set to 20 when a background is created and counted down in Update.
    /// </summary>
    private int m_nFadeTimer = 0;

    /// <summary>
    /// Blocks a second GoBack while the current screen's out-animation runs.
    /// </summary>
    private bool m_bAnimatingOut = false;

    private float m_fCurrentHeight;
    private float m_fCurrentWidth;

    public static float UpperMargin = 1.0f;
    /// <summary>
    /// Cleared on each RegisterScreen so Update builds the new screen's background.
    /// </summary>
    private static bool s_bBackgroundLoaded = false;

    private static bool s_bInputDisabled = false;
    /// <summary>
    /// The first overlay toggle comes after a tenth of the delay, later ones after the full delay.
    /// </summary>
    private static float s_fOverlayCounter = (ConstantManager.OVERLAY_DELAY / 10f); //initial overlay show
    static float s_fBottomMargin = ConstantManager.SCREEN_BOTTOM_MARGIN;

    // the level that is being loaded
    private string m_strLevelToLoad = string.Empty;

    public static ScreenManager GetInstance()
    {
        return instance;
    }
    //--------------------------------------------------------------

    void Awake()
    {
        // A second copy destroys its own GameObject and returns, so only the first keeps the
        // instance and its stack.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);

        m_arrScreenList = new List<string>();

        Application.targetFrameRate = 60;
    }
    //--------------------------------------------------------------

    public void RegisterScreen(BaseScreen screen)
    {
        // The registering screen becomes current even if its name is already stacked.
        m_currentScreen = screen;

        if (!m_arrScreenList.Contains(m_currentScreen.GetName()) && !m_currentScreen.IsSkippable())
        {
            m_arrScreenList.Add(m_currentScreen.GetName());
        }

        s_bBackgroundLoaded = false;

        m_currentScreen.AnimateIn(null);
    }
    //--------------------------------------------------------------

    public void UnregisterScreen(BaseScreen screen)
    {
        // Clears the current screen whichever screen is passed.
        m_currentScreen = null;
    }
    //--------------------------------------------------------------

    public GUISkin GetDefaultSkin()
    {
        return GuiSkin;
    }
    //--------------------------------------------------------------

    public GameObject GetSpinnerTemplate()
    {
        return SpinnerTemplate;
    }
    //--------------------------------------------------------------

    public Material GetBlackWhiteMaterial()
    {
        return BWMaterial;
    }
    //--------------------------------------------------------------

    public void Go(string scene)
    {
        // Go does not push anything itself; the new scene's screen adds its name when it
        // registers.
        if (s_bInputDisabled)
            return;

        LoadLevel(scene); //call the private method
    }
    //--------------------------------------------------------------

    // go to the last screen in the stack
    public void GoBack()
    {

        if (s_bInputDisabled)
            return;

        if (m_bAnimatingOut)
            return;

        string lastName = string.Empty;
        //pop up on top of screen
        if (PopupManager.IsShowing())
        {
            PopupManager.Hide();
            return;
        }

        try
        {
            // Pops names until one differs from the current screen: with [MainScreen,
            // ChallengeCarousel, Level] and current Level, it pops Level and ChallengeCarousel,
            // leaving [MainScreen]. If the list empties or no screen is current, the exception is
            // caught and lastName keeps the last popped name.
            do
            {
                int index = m_arrScreenList.Count - 1;
                lastName = m_arrScreenList[index];
                m_arrScreenList.RemoveAt(index);
            }
            while (lastName.Equals(m_currentScreen.GetName()));
        }
        catch
        {
            //list is probably empty
        }

        if (m_currentScreen != null)
        {
            // If only the current screen's own name was left, back leads to QuitScreen.
            if (lastName.Equals(m_currentScreen.GetName()))
            {
                lastName = "QuitScreen";
            }

            // override the back screen if this is defined in the scene
            if (m_currentScreen.GetBackName() != string.Empty)
            {
                if (m_arrScreenList.Count > 0)
                {
                    while (m_arrScreenList.Count > 0 && m_arrScreenList[m_arrScreenList.Count - 1] != m_currentScreen.GetBackName())
                    {
                        m_arrScreenList.RemoveAt(m_arrScreenList.Count - 1);
                    }

                    if (m_arrScreenList.Count > 0)
                        m_arrScreenList.RemoveAt(m_arrScreenList.Count - 1);
                }
                lastName = m_currentScreen.GetBackName();
            }
            
            // Loading waits for the out-animation; its callback clears the flag and loads.
            m_bAnimatingOut = true;
            m_currentScreen.AnimateOut(delegate()
            {
                AnimateOutFinished(lastName);
            });
        }
        else
        {
            LoadLevel(lastName);
        }
    }
    //--------------------------------------------------------------

    private void AnimateOutFinished(string lastName)
    {
        m_bAnimatingOut = false;
        LoadLevel(lastName);
    }
    //--------------------------------------------------------------

    //main load method
    private void LoadLevel(string lastName)
    {
        //store the current level to load
        m_strLevelToLoad = lastName;

        Application.LoadLevel(lastName);
    }
    //--------------------------------------------------------------

    public void OnLevelWasLoaded(int level)
    {
        // Every completed load re-enables input.
        SetInputEnabled(true);

        //check if the current loaded level is different than target
        if (Application.loadedLevelName != m_strLevelToLoad && m_strLevelToLoad != string.Empty)
        {
            LoadLevel(m_strLevelToLoad);
        }
        else if (m_strLevelToLoad == "MainScreen")
        {
            // Reaching MainScreen resets the stack to just that name.
            m_arrScreenList.Clear();
            m_arrScreenList.Add("MainScreen");
        }
        else if (m_arrScreenList.Count > 1 && m_arrScreenList.Contains(m_strLevelToLoad))
        {
            // Trims the stack back to the loaded screen's name, always keeping at least one entry.
            while (m_arrScreenList.Count > 1 && m_arrScreenList[m_arrScreenList.Count - 1] != m_strLevelToLoad)
            {
                m_arrScreenList.RemoveAt(m_arrScreenList.Count - 1);
            }
        }

        // Also rebuilds when the stored reference no longer points at a live object, as after its
        // scene is unloaded.
        if (!s_bBackgroundLoaded || Background == null)
        {
            LoadBackground();
        }

    }
    //--------------------------------------------------------------

    
    [System.Diagnostics.Conditional("DEBUGMODE")]
    private void PrintScreenStack() 
    {
        // Calls are compiled in only when DEBUGMODE is defined; it joins the names as e.g. "[
        // MainScreen ChallengeCarousel ]".
        string str = "[";
        foreach (string s in m_arrScreenList)
        {
            str += " " + s;
        }
        str += " ]";
    }
    //--------------------------------------------------------------

    public BaseScreen GetScreen()
    {
        return m_currentScreen;
    }
    //--------------------------------------------------------------

    public string GetScreenLabel()
    {
        return m_currentScreen == null ? string.Empty : m_currentScreen.GetLabel();
    }
    //--------------------------------------------------------------

    public string GetScreenName()
    {
        return m_currentScreen == null ? string.Empty : m_currentScreen.GetName();
    }
    //--------------------------------------------------------------

    public void Update()
    {
        // The counter drops by frame time times 60, clamped to at most 1 per frame; with a delay
        // of 600 that is about 10 seconds at 60 fps, but 20 seconds at 30 fps because of the
        // clamp. Each time it passes zero the overlay is toggled.
        if (ConstantManager.MARKETING_OVERLAY_TYPE == "Stickeez")
        {
            s_fOverlayCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);
            if (s_fOverlayCounter < 0f)
            {
                if (MarketingManager.GetInstance().IsOverlayShowing())
                    MarketingManager.GetInstance().HideOverlay();
                else
                    MarketingManager.GetInstance().ShowOverlay();

                s_fOverlayCounter = ConstantManager.OVERLAY_DELAY;
            }
        }

        // Retried every frame until a background exists, since the skin texture may not be ready
        // at registration.
        if (!s_bBackgroundLoaded)
        {
            LoadBackground();
        }
        if (m_nFadeTimer > 0)
        {
            FadeBackground();
        }

        // The overlay timer and fade above keep running while input is disabled.
        if (s_bInputDisabled)
        {
            return;
        }

        //process all events
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape goes to an open popup first, then to the purchase overlay's back button
            // whenever an overlay manager exists, and to GoBack only without one.
            if (PopupManager.IsShowing())
            {
                PopupManager.ExecuteDefault();
            }
            else if (OverlayManager.GetInstance() != null)
            {
                OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>().BackButton();
            }
            else
                GoBack();

        }

        //don't do anything if no screen is loaded
        if (m_currentScreen == null)
        {
            return;
        }
        //return if no touch events
        if (Input.touchCount == 0)
        {
            return;
        }

        bool bIsSwiping = false;

        foreach (Touch touch in Input.touches)
        {
            // A touch counts as moving when its squared movement this frame exceeds the screen's
            // sensitivity scaled by width over 480; sensitivity 10 on a 960-pixel-wide screen
            // needs more than 20.
            if (touch.phase != TouchPhase.Ended && Mathf.Abs(touch.deltaPosition.sqrMagnitude) > m_currentScreen.GetSwipeSensitivity() * Screen.width / 480.0f)
            {
                bIsSwiping = true;

                // Touches above the upper margin, or in the bottom margin of an in-game screen
                // while ToolOverlay is visible, send no swipe but still keep the gesture alive.
                if(touch.position.y > Screen.height * UpperMargin || ((touch.position.y < Screen.height * s_fBottomMargin && OverlayManager.GetInstance() != null && OverlayManager.GetInstance().IsVisible("ToolOverlay")) && m_currentScreen.InGame()))
                {
                    continue;
                }

                // The first moving frame records the start point; a later one sends a single
                // direction from that start.
                if (!m_bSwiping)
                {
                    m_bSwiping = true;
                    m_vecLastPosition = touch.position;
                }
                else if (!m_bEventSent)
                {
                    Vector2 vecDelta = touch.position - m_vecLastPosition;

                    // The larger axis wins and ties go vertical, so a delta of (30, -50) is a Down
                    // swipe.
                    if (Mathf.Abs(vecDelta.x) > Mathf.Abs(vecDelta.y))
                    {
                          m_currentScreen.HandleSwipe(vecDelta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left);
                    }
                    else
                    {
                        m_currentScreen.HandleSwipe(vecDelta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
                    }
                    m_bEventSent = true;
                }
            }
        }

        // reset value if no swipe happened
        if (!bIsSwiping)
        {
            // Any frame with touches but no moving touch ends the gesture, so the next drag can
            // send a new swipe.
            m_bSwiping = false;
            m_bEventSent = false;
        }

    }

    /// <summary>
    /// Passes the direction straight to the current screen, without the input-disabled check.
    /// </summary>
    public void SimulateSwipe(SwipeDirection direction)
    {
        if (m_currentScreen != null)
        {
            m_currentScreen.HandleSwipe(direction);
        }
    }

    public void LoadBackground()
    {
        if (m_currentScreen == null)
        {
            return;
        }
        bool ingame = m_currentScreen != null && m_currentScreen.InGame();

        // In-game screens use a separate background texture.
        Sprite background = SkinManager.GetTexture(ingame ? "screen_background_ingame" : "screen_background").ToSprite();

        if (background == null)
        {
            return;
        }

        // Any previous background of this screen is destroyed before the new one is made.
        if (m_currentScreen.Background != null)
        {
            DestroyImmediate(m_currentScreen.Background);
        }

        Background = m_currentScreen.Background = new GameObject();
        SpriteRenderer sp = Background.AddComponent<SpriteRenderer>();
        sp.sprite = background;

        Background.transform.position = new Vector3(0F, 0F, 30F);
        Background.transform.localScale = new Vector3(1F, 1F, 1F);
        // Parented to the screen so it is removed together with it.
        Background.transform.parent = m_currentScreen.transform;

        Background.name = "Background";
        s_bBackgroundLoaded = true;
        // Starts the 20-frame fade-in run by Update.
        m_nFadeTimer = 20;
    }
    //--------------------------------------------------------------

    private void FadeBackground()
    {
        m_nFadeTimer--;
        if (Background != null)
        {
            var sr = Background.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // Alpha is 1 - timer/20, so the first fade step, at 19, gives 0.05, rising 0.05
                // per frame to opaque white at 0.
                sr.color = (m_nFadeTimer <= 0 ? Color.white : new Color(1f, 1f, 1f, (1f - (m_nFadeTimer / 20f))));
            }
        }
    }
    //--------------------------------------------------------------

    public void SetInputEnabled(bool enabled)
    {
        // Static, so it holds across scene loads until the next load completes.
        s_bInputDisabled = !enabled;
    }
}
