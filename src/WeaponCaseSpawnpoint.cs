using UnityEngine;

/// <summary>
/// Marker that LoadRifle finds inside the rifle skeleton to place ejected cases.
/// </summary>
public class WeaponCaseSpawnpoint : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
