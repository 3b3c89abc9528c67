/*
 * Eases a tk2d scrollable area toward target with Mathf.SmoothDamp while scrolling is true, and
 * writes each step without raising scroll events.
 */
using UnityEngine;

public class ScrollAnimation : MonoBehaviour
{

    private tk2dUIScrollableArea scroll;
    public float smoothTime = 0.3f;
    public bool scrolling = false;
    public float target;

    /// <summary>
    /// SmoothDamp velocity. It is kept between frames so the easing stays continuous.
    /// </summary>
    private float velo2 = 0.0f;

    // Use this for initialization
    void Start()
    {
        scroll = GetComponent<tk2dUIScrollableArea>();

    }

    // Update is called once per frame
    void Update()
    {
        if (scrolling)
        {
            float current = scroll.Value;
            current = Mathf.SmoothDamp(current, target, ref velo2, smoothTime);

            scroll.SetScrollPercentWithoutEvent(current);

            // Once the value is within 0.01 of target, it snaps exactly to target and stops. For
            // example, target 1.0 and current 0.995 ends the animation.
            if (Mathf.Approximately(target, current) || Mathf.Abs(target - current) < 0.01)
            {
                scrolling = false;
                scroll.SetScrollPercentWithoutEvent(target);  
            }
        } 
    }
}
