using UnityEngine;

/// <summary>
/// The socials statistics page; the friends and squads lists keep a reference to it.
/// </summary>
public class SocialsStatiscticsMenu : MonoBehaviour
{
}
