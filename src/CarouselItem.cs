using UnityEngine;

/// <summary>
/// One card of a carousel. BaseCarousel writes the card's title into Text and hands the card its
/// data through Init; subclasses fill in the rest of the card from that data.
/// </summary>
public class CarouselItem : MonoBehaviour
{
    public TextMesh Text;
    public GameObject Background;

    protected object m_objData;

    //--------------------------------------------------------------

    /// <summary>
    /// Keeps the card's data.
    /// </summary>
    public virtual void Init(object data)
    {
        m_objData = data;
    }
    //--------------------------------------------------------------

    public virtual void Update()
    {
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Called when the centred card is tapped.
    /// </summary>
    public virtual void Select()
    {
    }
}
