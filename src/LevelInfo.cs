/*
 * Per-level texts that LevelsManager.ChangeInfo shows in the level details.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
    public string jokes;
    public string time;
    public string description;
    public string name;
}
