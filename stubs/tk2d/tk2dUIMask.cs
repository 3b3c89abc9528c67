// Stand-in for the 2D Toolkit UI plugin's tk2dUIMask (the real plugin is not available here).
using UnityEngine;

// Clips the UI behind it in the real plugin; nothing here draws, so it only marks the object.
public class tk2dUIMask : MonoBehaviour
{
}
