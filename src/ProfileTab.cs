/*
 * Holds, in a static field, the profile section to open when the profile is shown.
 */
using UnityEngine;

public class ProfileTab : MonoBehaviour {
    public static ProfileMenuBase.Sections tabWhenProfileOpen;
}
