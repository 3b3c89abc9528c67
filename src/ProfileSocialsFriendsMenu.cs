/*
 * Lists the profile's invited squad members as scrollable rows. Enabling the menu clears old rows,
 * shows the loading object and starts GetItems, which waits a quarter second and then builds one
 * row per PlayerProfile.invited_members entry. Refresh polls once a second until the UTC time
 * reaches updateTime, then reloads through Reset and On.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileSocialsFriendsMenu : MonoBehaviour
{
    public SocialsStatiscticsMenu socialsStatiscticsMenu;

    public GameObject loadinggo;
    public GameObject contentgo;
    public GameObject friendprefab;
    public tk2dUIScrollableArea scroll;

    /// <summary>
    /// Set while a load is pending so a second GetItems does nothing. OnDisable clears it, because
    /// a stopped coroutine would otherwise leave it set and block every later load.
    /// </summary>
    bool inprocess = false;
    long updateTime;

    void OnEnable()
    {
        Reset();
        On();
    }
    
    public void On()
    {
        StartCoroutine("GetItems");
        // long.MaxValue means no timed reload. OnGetItems starts Refresh only when this holds
        // another value.
        updateTime = long.MaxValue;
    }
    
    public void Reset() {
        List<GameObject> itemsToRemove = new List<GameObject>();
        // Children are gathered into a list first and then destroyed, leaving the container empty
        // for the next OnGetItems.
        foreach (Transform child in scroll.contentContainer.transform) { 
            itemsToRemove.Add(child.gameObject);
        }
        itemsToRemove.ForEach((GameObject child) => { Destroy(child); });
        loadinggo.SetActive(true);
        contentgo.SetActive(false);
    }

    void OnDisable()
    {
        StopCoroutine("GetItems");
        inprocess = false;
    }
    
    private IEnumerator GetItems()
    {
        if (inprocess == false)
        {
            inprocess = true;
            loadinggo.SetActive(true);
            contentgo.SetActive(false);
            yield return new WaitForSeconds(0.25f);
            OnGetItems();
        }
    }
    
    void OnGetItems()
    {        
        int counter = 0;
        foreach (SquadMember item in PlayerProfile.invited_members)
        {
            GameObject go = Instantiate(friendprefab);
            go.transform.parent = scroll.contentContainer.transform;
            // Rows stack downward 113.4 units apart, so the third row (counter 2) sits at y =
            // -226.8.
            go.transform.localPosition = new Vector3(0.0f,counter * -113.4f, 0.0f);
            ProfileSocialsFriendsElement gamer = go.GetComponent<ProfileSocialsFriendsElement>();
            gamer.Init(item.name);
            counter++;
        }

        loadinggo.SetActive(false);
        contentgo.SetActive(true);

        if (counter > 0)
        {
            // Adds two and a half rows (283.5 units) past the measured length, then puts the view
            // back at the top.
            scroll.ContentLength = scroll.MeasureContentLength() + 113.4f*2.5f;
            scroll.Value = 1.0f;
            scroll.contentContainer.transform.localPosition = new Vector3(0, 0, 32);
        }

        if (updateTime != long.MaxValue)
            StartCoroutine("Refresh");

        inprocess = false;
    }
    
    void Update()
    {
    }
    
    private IEnumerator Refresh()
    {
        yield return new WaitForSeconds(1.0f);
        if (Util.GetUTCUnixTimeSecsLikeInt() < updateTime)
        {
            StartCoroutine("Refresh");
        }
        else
        {
            Reset();
            On();
        }
    }
}
