/*
 * Keeps a list of owned character ids, loaded in Awake from key "ownedCharacters" in
 * Characters.sav. The whole list is written back each time a new id is added. The static instance
 * is the last manager that ran Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owned character ids, saved with ES3 and restored in Awake.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    string dataFile = "Characters.sav";
    string ownedKey = "ownedCharacters";

    List<string> ownedCharacters = new List<string>();

    public static CharacterManager instance;

    private void Awake()
    {
        instance = this;
        ownedCharacters = ES3.Load(ownedKey, dataFile, ownedCharacters);
    }

    public bool HasOwned(string charId)
    {
        return ownedCharacters.Contains(charId);
    }

    public void AddOwnedCharacter(string charId)
    {
        if (!ownedCharacters.Contains(charId))
        {
            ownedCharacters.Add(charId);
            ES3.Save(ownedKey, ownedCharacters, dataFile);
        }
    }
}
