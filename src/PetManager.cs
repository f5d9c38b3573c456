/*
 * Tracks owned pet ids and the one pet in use, both loaded in Awake from Pets.sav with the field
 * values as defaults. Each change is saved at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owned pet ids and the one pet in use, saved with ES3 and restored in Awake.
/// </summary>
public class PetManager : MonoBehaviour
{
    string dataFile = "Pets.sav";
    string ownedKey = "ownedPets";
    string usedKey = "usedPet";

    List<string> ownedPets = new List<string>();
    string usedPet;

    public static PetManager instance;

    private void Awake()
    {
        instance = this;
        ownedPets = ES3.Load(ownedKey, dataFile, ownedPets);
        usedPet = ES3.Load(usedKey, dataFile, usedPet);
    }

    public bool HasOwned(string petId)
    {
        return ownedPets.Contains(petId);
    }

    public bool IsUsed(string petId)
    {
        return usedPet == petId;
    }

    public void AddOwnedPet(string petId)
    {
        // Adding an id that is already owned changes nothing and skips the save.
        if (!ownedPets.Contains(petId))
        {
            ownedPets.Add(petId);
            ES3.Save(ownedKey, ownedPets, dataFile);
        }
    }

    public void UsePet(string petId)
    {
        usedPet = petId;
        ES3.Save(usedKey, usedPet, dataFile);
    }
}
