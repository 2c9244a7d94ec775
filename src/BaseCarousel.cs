using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Screen of cards laid side by side, the centred one enlarged. Swiping left or right centres the
/// next or previous card; a tap in the middle of the screen selects the centred card. Opens on
/// m_nIndex.
/// </summary>
public class BaseCarousel : BaseScreen
{
    public GameObject ItemTemplate;

    // The centred card; subclasses set the one to open on.
    protected int m_nIndex = 0;

    private List<CarouselItem> m_arrItems = new List<CarouselItem>();
    private bool m_bPlaced = false;
    private bool m_bTapping = false;

    // Cards move this part of the way to their place each frame.
    private const float CARD_EASING = 0.2f;
    // Taps count between these parts of the screen height.
    private const float TAP_AREA_BOTTOM = 0.2f;
    private const float TAP_AREA_TOP = 0.8f;

    //--------------------------------------------------------------

    /// <summary>
    /// Adds a card made from ItemTemplate: it shows the label and gets the data through Init.
    /// </summary>
    protected void AddItem(string label, object data)
    {
        GameObject card = Instantiate(ItemTemplate) as GameObject;
        card.SetActive(true);
        card.transform.parent = ItemTemplate.transform.parent;

        CarouselItem item = card.GetComponent<CarouselItem>();
        item.Text.text = label;
        item.Init(data);

        m_arrItems.Add(item);
        PlaceItem(m_arrItems.Count - 1, 1f);
    }
    //--------------------------------------------------------------

    // Moves the card the given part of the way to its place: DISTANCE_BETWEEN_CARDS apart from
    // the template's position, the centred card at the large scale.
    private void PlaceItem(int index, float part)
    {
        Transform card = m_arrItems[index].transform;

        Vector3 position = ItemTemplate.transform.localPosition + new Vector3((index - m_nIndex) * ConstantManager.DISTANCE_BETWEEN_CARDS, 0f, 0f);
        Vector3 scale = ItemTemplate.transform.localScale * (index == m_nIndex ? ConstantManager.LARGE_CAROUSEL_ITEM_SCALE : ConstantManager.SMALL_CAROUSEL_ITEM_SCALE);

        card.localPosition += (position - card.localPosition) * part;
        card.localScale += (scale - card.localScale) * part;
    }
    //--------------------------------------------------------------

    public void Update()
    {
        // The first frame puts the cards straight in place, as the subclass's Start may have set
        // m_nIndex after adding them; later the cards slide.
        for (int i = 0; i < m_arrItems.Count; ++i)
        {
            PlaceItem(i, m_bPlaced ? CARD_EASING : 1f);
        }
        m_bPlaced = true;

        if (PopupManager.IsShowing())
        {
            return;
        }

        UpdateTap();
    }
    //--------------------------------------------------------------

    // A tap is a touch that starts in the middle of the screen and ends without moving as far as
    // a swipe.
    private void UpdateTap()
    {
        if (Input.touchCount == 0)
        {
            return;
        }

        Touch touch = Input.touches[0];

        if (touch.phase == TouchPhase.Began)
        {
            m_bTapping = touch.position.y > Screen.height * TAP_AREA_BOTTOM && touch.position.y < Screen.height * TAP_AREA_TOP;
        }
        else if (touch.deltaPosition.sqrMagnitude > GetSwipeSensitivity() * Screen.width / 480.0f)
        {
            m_bTapping = false;
        }

        if (touch.phase == TouchPhase.Ended && m_bTapping)
        {
            m_bTapping = false;
            SelectCurrent();
        }
    }
    //--------------------------------------------------------------

    private void SelectCurrent()
    {
        if (m_arrItems.Count > 0)
        {
            m_arrItems[m_nIndex].Select();
        }
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Left centres the next card, Right the previous one.
    /// </summary>
    public override void HandleSwipe(ScreenManager.SwipeDirection direction)
    {
        if (m_arrItems.Count == 0)
        {
            return;
        }

        if (direction == ScreenManager.SwipeDirection.Left)
        {
            m_nIndex++;
        }
        else if (direction == ScreenManager.SwipeDirection.Right)
        {
            m_nIndex--;
        }

        m_nIndex = Mathf.Clamp(m_nIndex, 0, m_arrItems.Count - 1);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Draws the screen's title at the top.
    /// </summary>
    public virtual void OnGUI()
    {
        GUI.color = Color.white;
        GUI.Label(new Rect(0f, Screen.height * 0.08f, Screen.width, Screen.height * 0.08f), m_strLabel, ScreenManager.GetInstance().GetDefaultSkin().GetStyle("Title"));
    }
}
