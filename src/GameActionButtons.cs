using UnityEngine;

/// <summary>
/// The in-game action buttons; hideButton toggles the thermal scope and carries a SpecialButton.
/// </summary>
public class GameActionButtons : MonoBehaviour
{
	public tk2dUIItem hideButton;
}
