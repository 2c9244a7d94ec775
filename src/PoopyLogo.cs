using UnityEngine;

public class PoopyLogo : MonoBehaviour
{
    public GameObject Ball;
    public GameObject Shadow;

    // Use this for initialization
    public void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {
        // Cos and sin make the X and Y scales pulse out of phase between 0.75 and 0.85.
        float scaleX = 0.8f + 0.05f * Mathf.Cos(10.0f * Time.time);
        float scaleY = 0.8f + 0.05f * Mathf.Sin(10.0f * Time.time);
        transform.localScale = new Vector3(scaleX, scaleY, 1);
    }
}
