/*
 * Tracks owned furniture ids and the one id in use, both loaded in Awake from Furnitures.sav with
 * the current values as defaults. Adding a new id, or choosing one to use, saves that key at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owned furniture ids and the one piece in use, saved with ES3 and restored in Awake.
/// </summary>
public class FurnitureManager : MonoBehaviour
{
    string dataFile = "Furnitures.sav";
    string ownedKey = "ownedFurnitures";
    string usedKey = "usedFurniture";

    List<string> ownedFurnitures = new List<string>();
    string usedFurniture;

    public static FurnitureManager instance;

    private void Awake()
    {
        instance = this;
        ownedFurnitures = ES3.Load(ownedKey, dataFile, ownedFurnitures);
        usedFurniture = ES3.Load(usedKey, dataFile, usedFurniture);
    }

    public bool HasOwned(string furnitureId)
    {
        return ownedFurnitures.Contains(furnitureId);
    }

    public bool IsUsed(string furnitureId)
    {
        // With nothing saved, usedFurniture stays null, so IsUsed is false for every non-null id.
        return usedFurniture == furnitureId;
    }

    public void AddOwnedFurniture(string furnitureId)
    {
        if (!ownedFurnitures.Contains(furnitureId))
        {
            ownedFurnitures.Add(furnitureId);
            ES3.Save(ownedKey, ownedFurnitures, dataFile);
        }
    }

    public void UseFurniture(string furnitureId)
    {
        usedFurniture = furnitureId;
        ES3.Save(usedKey, usedFurniture, dataFile);
    }
}
