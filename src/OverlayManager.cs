using UnityEngine;

/// <summary>
/// Persistent holder of the screen overlays ("PurchaseOverlay", "ToolOverlay"), found by object
/// name; an overlay is visible while its object is active.
/// </summary>
public class OverlayManager : MonoBehaviour
{
    public GameObject[] Overlays;

    private static OverlayManager instance = null;

    public static OverlayManager GetInstance()
    {
        return instance;
    }
    //--------------------------------------------------------------

    void Awake()
    {
        // First instance wins; a later copy brought in by a scene load destroys itself. The
        // overlays are children of this object, so they are kept with it.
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
    }
    //--------------------------------------------------------------

    /// <summary>
    /// The overlay object with that name, or null.
    /// </summary>
    public GameObject GetOverlay(string name)
    {
        foreach (GameObject overlay in Overlays)
        {
            if (overlay.name == name)
            {
                return overlay;
            }
        }

        return null;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Shows or hides every overlay.
    /// </summary>
    public void SetVisible(bool visible)
    {
        foreach (GameObject overlay in Overlays)
        {
            overlay.SetActive(visible);
        }
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Shows or hides the named overlay.
    /// </summary>
    public void SetVisible(bool visible, string name)
    {
        GetOverlay(name).SetActive(visible);
    }
    //--------------------------------------------------------------

    public bool IsVisible(string name)
    {
        return GetOverlay(name).activeSelf;
    }
}
