using UnityEngine;

/// <summary>
/// Level selection screen (scene 2); its screen is not in this code, only the state the race HUD
/// reads and writes.
/// </summary>
public class LevelSelection : MonoBehaviour {
    public static int Level_Index;
    public static bool LevelFlag;
}
