/*
 * On start, sets the scroll area's visible length to the tk2d camera's screen width. It then
 * shifts the content container left by a fixed offset.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIScrollableArea))]
public class ScrollVisibleArea : MonoBehaviour
{

    void Start()
    {
        tk2dUIScrollableArea scrollArea = GetComponent<tk2dUIScrollableArea>();
        scrollArea.VisibleAreaLength = tk2dCamera.Instance.ScreenExtents.width; 
        
        scrollArea.contentContainer.transform.localPosition += new Vector3(-345f, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
