using UnityEngine;

/// <summary>
/// The settings board; while it is open the other boards leave the mouse to it.
/// </summary>
public class Wars_Settings : MonoBehaviour {
	public bool useSetting;
}
