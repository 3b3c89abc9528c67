/*
 * Lists the profile's squad history as scrollable rows, each showing a squad name and its join and
 * leave dates. Enabling the menu clears old rows, shows the loading object and starts GetItems.
 * After a quarter second, GetItems builds one row per PlayerProfile.squad_history entry. The
 * inprocess flag stops overlapping loads, and Refresh can poll once a second until UTC time
 * reaches updateTime and then reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class ProfileSocialsSquadsMenu : MonoBehaviour
{
    public SocialsStatiscticsMenu socialsStatiscticsMenu;

    public GameObject loadinggo;
    public GameObject contentgo;
    public GameObject squadprefab;
    public tk2dUIScrollableArea scroll;

    /// <summary>
    /// Set while a load is pending. OnDisable clears it, because stopping GetItems mid-wait would
    /// otherwise leave it set and block every later load.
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
        // long.MaxValue disables the timed Refresh started at the end of OnGetItems.
        updateTime = long.MaxValue;
    }
    
    public void Reset() {
        List<GameObject> itemsToRemove = new List<GameObject>();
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
        foreach (SquadHistory item in PlayerProfile.squad_history)
        {
            GameObject go = Instantiate(squadprefab);
            go.transform.parent = scroll.contentContainer.transform;
            // Rows are 113.4 units apart and run downward by index.
            go.transform.localPosition = new Vector3(0.0f,counter * -113.4f, 0.0f);
            ProfileSocialsSquadsElement row = go.GetComponent<ProfileSocialsSquadsElement>();

            string joinandleave = string.Empty;
            // item.join counts seconds after the Unix epoch in UTC. It is converted to local time
            // before formatting, so the shown day can differ from the UTC day.
            DateTime joindate = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            joindate = joindate.AddSeconds(item.join).ToLocalTime();
            // The date is formatted as day, short month name and four-digit year in the culture
            // named by the current language, then upper-cased. CreateSpecificCulture throws if
            // that name is not a culture it accepts.
            joinandleave = String.Format(CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()), "{0:dd MMM yyyy}", joindate).ToUpper() + " - ";
            // A leave time of zero or less means the member is still in that squad, so the range
            // is left open with an ellipsis instead of an end date.
            if (item.leave > 0)
            {
                DateTime leavedate = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                leavedate = leavedate.AddSeconds(item.leave).ToLocalTime();
                joinandleave += String.Format(CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()), "{0:dd MMM yyyy}", leavedate).ToUpper();
            }
            else
            {
                joinandleave += "...        ";
            }
            row.Init(item.squad_name.ToString(), joinandleave);
            counter++;
        }

        loadinggo.SetActive(false);
        contentgo.SetActive(true);

        if (counter > 0)
        {
            // Two and a half rows of extra length go past the measured content, and the view is
            // reset to the top.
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
