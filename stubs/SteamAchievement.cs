// Stand-in for Steam achievements: there is no Steam client here; an unlock is logged and kept.
using System.Collections.Generic;
using UnityEngine;

public class SteamAchievement : MonoBehaviour
{
    public static SteamAchievement Instance;
    public List<string> unlocked = new List<string>();

    void Awake()
    {
        Instance = this;
    }

    public void UnlockAchievement(string id)
    {
        Debug.Log("Achievement unlocked: " + id);
        if (!unlocked.Contains(id)) unlocked.Add(id);
    }
}
