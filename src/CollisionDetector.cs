/*
 * Keeps a flag saying whether this object's 2D trigger collider is touching anything that is not a
 * coin, and other code reads it through InCollision. Both trigger callbacks count a collider as a
 * coin only when its transform parent has a LevelElement whose Type is Coin, and such contacts
 * never change the flag. The flag is a single bool, not a count, so leaving any non-coin collider
 * clears it even while another is still overlapping.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour
{
	public Collider2D Collider;
    private bool m_bColliding;
    private bool m_bEntering;

    public static Poopy PoopyScript;

    public void Start()
	{
        Collider = GetComponent<Collider2D>();
        // Shared by every detector, so each Start overwrites it. If no object named Poopy exists,
        // the GetComponent call throws.
        PoopyScript = GameObject.Find("Poopy").GetComponent<Poopy>();
    }

    public void SetEnabled(bool enabled)
    {
        Collider.enabled = enabled;
    }

    public void SetTrigger(bool isTrigger)
    {
        Collider.isTrigger = isTrigger;
    }

    public bool InCollision()
    {
        return m_bColliding;
    }

    public void OnTriggerExit2D(Collider2D other)
    {
		bool isCoin = false;
		GameObject parent = null;
		if (other.transform.parent != null)
		{
        	parent = other.transform.parent.gameObject;
		}

        if (parent != null)
        {
			LevelElement levelElement = parent.GetComponent<LevelElement>();
			if (levelElement != null && levelElement.Type == LevelElement.ElementType.Coin)
			{
				isCoin = true;
			}
        }

        if (!isCoin && !m_bEntering)
        {
            m_bColliding = false;
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        m_bEntering = true;
		bool isCoin = false;
		GameObject parent = null;
		if (other.transform.parent != null)
		{
			parent = other.transform.parent.gameObject;
		}
        
        if (parent != null)
        {
			LevelElement levelElement = parent.GetComponent<LevelElement>();
			if (levelElement != null && levelElement.Type == LevelElement.ElementType.Coin)
			{
				isCoin = true;
			}
        }
        if (!isCoin)
        {
            m_bColliding = true;
        }
        m_bEntering = false;
    }
}
