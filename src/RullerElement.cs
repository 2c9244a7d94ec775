/*
 * Drives two number labels on a ruler mark, showing m and m+1, that fade and rescale by their own
 * world height every frame. Start clears the texts in the challenge with index 0 and applies the
 * white-skin option. Update runs the same three-band fade for each label and tints the Parent
 * sprite from them, and the second label's result wins when both write it.
 */
using UnityEngine;

public class RullerElement : MonoBehaviour
{
	public TextMesh Meter1 = null;
	public TextMesh Meter2 = null;
	public GameObject Parent = null;
	private float alpha = 0f;
	private bool m_bHideTexts = false;
	private bool m_bWhiteElements = false;
	private int m_nMeter = 0;
	
	public int GetMeter()
	{
		return m_nMeter;
	}
	
	public void SetMeter(int m)
	{
		// Negative meters show "-"; the meter itself is kept apart from the texts.
		m_nMeter = m;
		// Example: SetMeter(-1) shows "-" and "0"; SetMeter(5) shows "5" and "6".
		Meter1.text = (m >= 0) ? "" + m : "-";
		Meter2.text = (m+1 >= 0) ? "" + (m+1) : "-";
	}
	
	void Start()
	{
		// This only clears the texts once at start; a later SetMeter call writes them again.
		if (MainLogic.ChallengeData != null && MainLogic.ChallengeData.Index == 0) {
			m_bHideTexts = true;
			Meter1.text = string.Empty;
			Meter2.text = string.Empty;
		}
		
		if (SkinManager.HasVar ("WHITE_LEVEL_ELEMENTS") && bool.Parse (SkinManager.GetVar ("WHITE_LEVEL_ELEMENTS")))
		{
			Meter1.color = Color.white;
			Meter2.color = Color.white;
			m_bWhiteElements = true;
			// In white mode the Parent sprite is hidden, though Update still writes its colour.
			Parent.GetComponent<SpriteRenderer>().enabled = false;
		}
		
		// Order 22 on the mark and both labels keeps them above the floor (-10) and far (-20)
		// tiles when they share a sorting layer.
		GetComponent<SpriteRenderer>().sortingOrder = 22;
		Meter1.renderer.sortingOrder = 22;
		Meter2.renderer.sortingOrder = 22;
	}

	private void Update()
	{
		// Below y = 1, alpha is (y+5)/3·0.4 capped at 0.4: invisible at y = -5, reaching 0.4 at y
		// = -2 and holding there. Scale is 0.005·y + 0.07, which is 0.07 at y = 0, and the label
		// keeps its current rgb.
		if(Meter1.transform.position.y < 1f)
		{
			float alpha = Mathf.Clamp((Meter1.transform.position.y + 5f) / 3f * 0.4f, 0f,0.4f);
			Color currentColor = new Color(Meter1.color.r, Meter1.color.g, Meter1.color.b, alpha);
			Meter1.color = currentColor;
			Parent.GetComponent<SpriteRenderer>().color = currentColor;
			float scl = 0.005f * Meter1.transform.position.y + 0.07f;
			Meter1.transform.localScale = new Vector3(scl,scl,1f);
		}
		else if(Meter1.transform.position.y < 2.5)
		{
			// From y = 1 to 2.5, alpha starts at 0.4 and hits its 0.8 cap by y = 1.6; scale grows
			// from 0.08 at y = 1 to about 0.149 at y = 2.5.
			float alphaRise = (Meter1.transform.position.y -1f)/1.5f;
			float alpha = Mathf.Clamp(0.4f + alphaRise, 0.4f, 0.8f);
			Meter1.color = m_bWhiteElements ? new Color(1f,1f,1f,alpha) : new Color(0f, 0f, 0f, alpha);

			// Outside white mode, the black just set is replaced by dark grey with the same alpha.
			if(!m_bWhiteElements)
			{
				Color c2 = new Color(0.2f, 0.2f, 0.2f, 0.8f);
				Meter1.color = new Color(1f * c2.r, 1f * c2.g, 1f * c2.b, alpha);
			}

			float scl = 0.046f * Meter1.transform.position.y + 0.034f;
			Meter1.transform.localScale = new Vector3(scl,scl,1f);
		}
		else
		{
			// From y = 2.5 up, alpha stays 0.8 until y = 3, then falls to 0.4 at y = 4.5 and 0 at
			// y = 6. The scale line starts at about 0.149, meeting the middle band.
			float alpha = Mathf.Clamp((1f - (Meter1.transform.position.y-3f)/3f)*0.8f, 0f,0.8f);

			Color c = m_bWhiteElements ? new Color(1f,1f,1f,0.8f) : new Color(0.2f, 0.2f, 0.2f, 0.8f);
			Color currentColor = new Color(1f * c.r, 1f * c.g, 1f * c.b, alpha);
			Meter1.color = currentColor;
			
			Color d = Parent.GetComponent<SpriteRenderer>().color;
			// The Parent keeps its rgb and takes 0.4 of the label's alpha, so at most 0.4.
			alpha = Mathf.Clamp(alpha * 0.4f, 0f,0.4f);
			Parent.GetComponent<SpriteRenderer>().color = new Color(d.r,d.g,d.b,alpha);
			float scl = -0.031f * Meter1.transform.position.y + 0.227f;
			Meter1.transform.localScale = new Vector3(scl,scl,1f);
		}
		
		// The same three bands, measured from the second label's own height.
		if(Meter2.transform.position.y < 1f)
		{
			float alpha = Mathf.Clamp((Meter2.transform.position.y + 5f) / 3f * 0.4f, 0f,0.4f);
			Color currentColor = new Color(Meter2.color.r, Meter2.color.g, Meter2.color.b, alpha);
			Meter2.color = currentColor;
			Parent.GetComponent<SpriteRenderer>().color = currentColor;
			float scl = 0.005f * Meter2.transform.position.y + 0.07f;
			Meter2.transform.localScale = new Vector3(scl,scl,1f);
		}
		else if(Meter2.transform.position.y < 2.5)
		{
			float alphaRise = (Meter2.transform.position.y -1f)/1.5f;
			float alpha = Mathf.Clamp(0.4f + alphaRise, 0.4f, 0.8f);
			Meter2.color = m_bWhiteElements ? new Color(1f,1f,1f,alpha) : new Color(0f, 0f, 0f, alpha);
			
			if(!m_bWhiteElements)
			{
				Color c2 = new Color(0.2f, 0.2f, 0.2f, 0.8f);
				Meter2.color = new Color(1f * c2.r, 1f * c2.g, 1f * c2.b, alpha);
			}
			
			float scl = 0.046f * Meter2.transform.position.y + 0.034f;
			Meter2.transform.localScale = new Vector3(scl,scl,1f);
		}
		else
		{
			float alpha = Mathf.Clamp((1f - (Meter2.transform.position.y-3f)/3f)*0.8f, 0f,0.8f);
			
			Color c = m_bWhiteElements ? new Color(1f,1f,1f,0.8f) : new Color(0.2f, 0.2f, 0.2f, 0.8f);
			Color currentColor = new Color(1f * c.r, 1f * c.g, 1f * c.b, alpha);
			Meter2.color = currentColor;
			
			Color d = Parent.GetComponent<SpriteRenderer>().color;
			alpha = Mathf.Clamp(alpha * 0.4f, 0f,0.4f);
			Parent.GetComponent<SpriteRenderer>().color = new Color(d.r,d.g,d.b,alpha);
			float scl = -0.031f * Meter2.transform.position.y + 0.227f;
			Meter2.transform.localScale = new Vector3(scl,scl,1f);
		}
	}
}
