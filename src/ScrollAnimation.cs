using UnityEngine;

public class ScrollAnimation : MonoBehaviour
{

    private tk2dUIScrollableArea scroll;
    public float smoothTime = 0.3f;
    public bool scrolling = false;
    public float target;

    private float velo2 = 0.0f;

    // Use this for initialization
    void Start()
    {
        scroll = GetComponent<tk2dUIScrollableArea>();

    }

    // Update is called once per frame
    void Update()
    {
        // Eases toward target each frame, with velo2 carrying the smoothing velocity between
        // frames.
        if (scrolling)
        {
            float b = scroll.Value;
            b = Mathf.SmoothDamp(b, target, ref velo2, smoothTime);

            scroll.SetScrollPercentWithoutEvent(b);

            // Within 0.01 of target it snaps exactly to target and stops scrolling.
            if (Mathf.Approximately(target, b) || Mathf.Abs(target - b) < 0.01)
            {
                scrolling = false;
                scroll.SetScrollPercentWithoutEvent(target);  
            }
        } 
    }
}
