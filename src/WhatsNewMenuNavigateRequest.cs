/*
 * Builds a "what's new" info menu from the menu prefab under the scene's MenuNavigator and gives
 * it the background, header index and localization prefix. Clicking the button switches to that
 * menu unless it is already showing, and plays a click sound either way.
 */
using GalreNor.Unity.Utils;
using UnityEngine;

public class WhatsNewMenuNavigateRequest : MonoBehaviour
{
    public GameObject menu;
    public Transform background;
    public string headerIndex;

    private MenuNavigator navigator;
    private MenuElements requestMenu;
    private tk2dUIItem button;

    /// <summary>
    /// The navigator is cached after the first lookup. If there is no MenuNavigator in the scene,
    /// it throws.
    /// </summary>
    void findNavigator()
    {
        if(navigator == null)
        {
            navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        }

        if (navigator == null)
        {
            throw new UnityException("MenuNavigator null");
        }
    }

    void Start()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += OnClick;

        findNavigator();

        // The menu sits at the navigator's local origin. It must contain a MenuElements with an
        // InfoMenu beneath it.
        GameObject menuObject = Instantiate(menu);
        menuObject.transform.parent = navigator.transform;
        menuObject.transform.localPosition = Vector3.zero;

        requestMenu = menuObject.GetComponentInChildren<MenuElements>();
        requestMenu.background = background;

        InfoMenu infoMenu = requestMenu.GetComponentInChildren<InfoMenu>();
        infoMenu.headerIndex = this.headerIndex;
        infoMenu.LocalizationPrefix = WhatsNew.LocalizationPrefix;
    }

    void OnClick()
    {
        // Navigating only when the menu is not already current avoids asking the navigator to
        // switch to the menu it is showing.
        if (navigator.GetCurrentMenu() != requestMenu)
        {
            navigator.SetNextmenu(requestMenu);
        }
        Sounds.gameMenu.PlaySound("click_button"); 
    }

}
