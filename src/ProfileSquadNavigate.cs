/*
 * Opens the squad page for the profile's squad when the attached button is clicked, stepping back
 * instead of pushing when that page is already the previous menu.
 */
using UnityEngine;

public class ProfileSquadNavigate : MonoBehaviour {
    tk2dUIItem button;
    
    void Start()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += HandleOnClick;
    }
    
    private void HandleOnClick()
    {
        MenuSquad.squadID = PlayerProfile.squad_id;
        MenuNavigator menunavigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        MenuElements squadPage = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
        // The pose-1 >= 0 check keeps the history lookup from reading index -1. Going back here
        // avoids stacking the squad page twice in the navigator.
        if (menunavigator.pose-1 >= 0 && menunavigator.history[menunavigator.pose-1] == squadPage)
            menunavigator.OnBackBtn();
        else
            menunavigator.SetNextmenu(squadPage);
    }
    
    void OnDestroy()
    {
    }
}
