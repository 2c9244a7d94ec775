using UnityEngine;

/// <summary>
/// Base of the screens: registers itself with ScreenManager when it wakes, which puts its scene
/// name in the history, and receives the swipes. Subclasses set their fields before base.Awake().
/// </summary>
public class BaseScreen : MonoBehaviour
{
    public GameObject Background;

    protected string m_strLabel = string.Empty;
    // Fixed Back target; empty means Back follows the history.
    protected string m_strBackName = string.Empty;
    protected bool m_bInGame = false;

    // Squared movement per frame (at 480 pixels width) from which a touch counts as a swipe.
    private const float SWIPE_SENSITIVITY = 10f;

    //--------------------------------------------------------------

    public virtual void Awake()
    {
        ScreenManager.GetInstance().RegisterScreen(this);
    }
    //--------------------------------------------------------------

    public virtual void OnDestroy()
    {
        ScreenManager.GetInstance().UnregisterScreen(this);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// The screen's name, which is its scene's name.
    /// </summary>
    public string GetName()
    {
        return Application.loadedLevelName;
    }
    //--------------------------------------------------------------

    public string GetLabel()
    {
        return m_strLabel;
    }
    //--------------------------------------------------------------

    public string GetBackName()
    {
        return m_strBackName;
    }
    //--------------------------------------------------------------

    public bool InGame()
    {
        return m_bInGame;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// No screen is skippable, so every screen enters the history.
    /// </summary>
    public bool IsSkippable()
    {
        return false;
    }
    //--------------------------------------------------------------

    public float GetSwipeSensitivity()
    {
        return SWIPE_SENSITIVITY;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Entry animation; screens have none, so it is done at once. The callback may be null.
    /// </summary>
    public void AnimateIn(Util.GenericCallback onDone)
    {
        if (onDone != null)
        {
            onDone();
        }
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Exit animation; screens have none, so it is done at once. The callback may be null.
    /// </summary>
    public void AnimateOut(Util.GenericCallback onDone)
    {
        if (onDone != null)
        {
            onDone();
        }
    }
    //--------------------------------------------------------------

    /// <summary>
    /// One call per swipe gesture, Up, Down, Left or Right. Screens that use swipes override it.
    /// </summary>
    public virtual void HandleSwipe(ScreenManager.SwipeDirection direction)
    {
    }
}
