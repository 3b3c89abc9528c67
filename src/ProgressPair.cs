/*
 * Show hides every listed reward pair, then activates this one, so only one stays visible.
 */
using UnityEngine;

public class ProgressPair : MonoBehaviour
{
    public GameObject[] otherRewardPairs;
    
    public void Show()
    {
        foreach(GameObject go in otherRewardPairs)
        {
            go.SetActive(false);
        }
        gameObject.SetActive(true);
    }
}
