/*
 * Keeps a flower balance, saves it encrypted with ES3, and runs the decoration shop of pets,
 * furniture and characters. Awake loads the balance and Start fills both balance labels, then
 * builds one list of ShopItem clones per category from ShopItemData assets in Resources. Ownership
 * and in-use state come from the PetManager, FurnitureManager and CharacterManager singletons, so
 * those must exist before Start runs. GetReward and BuyItem both change the balance, save it at
 * once and refresh both labels. The lastOwned*Index counters are shared by the list builders and
 * BuyItem so that free and owned items stay ahead of unowned ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
public class DecorationManager : MonoBehaviour
{
    /// <summary>
    /// Root of the decoration panel; Start hides it.
    /// </summary>
    public GameObject decorationUI;
    /// <summary>
    /// Shows the bare number, while txt_shopFlower shows it after the translated "Current" prefix;
    /// every place that changes the balance updates both.
    /// </summary>
    public Text txt_flower;
    /// <summary>
    /// Flying flower icon that ShowGetFlowerEffect shows only while it animates.
    /// </summary>
    public Transform flowerTrans;
    public Transform characterTrans;
    /// <summary>
    /// End point of the flying flower, placed in the space of uicam rather than the main camera.
    /// </summary>
    public Transform flowerBtnTans;
    public Camera uicam;

    public Text txt_shopFlower;
    /// <summary>
    /// Template cloned once per shop item; Start hides it so that only the clones appear in the
    /// lists.
    /// </summary>
    public GameObject shopItemObj;
    public Transform petRootTrans;
    public Transform furnitureRootTrans;
    public Transform characterRootTrans;

    /// <summary>
    /// Folders relative to a Resources folder, read by Resources.LoadAll.
    /// </summary>
    string petDataPath = "ShopItems/Pets";
    string furnitureDataPath = "ShopItems/Furnitures";
    string characterDataPath = "ShopItems/Characters";

    /// <summary>
    /// Kept so UseItemPet and UseItemFurniture can refresh the in-use mark of every item in a
    /// category.
    /// </summary>
    private List<ShopItem> itemPetList = new List<ShopItem>();
    private List<ShopItem> itemFurnitureList = new List<ShopItem>();
    private List<ShopItem> itemCharacterList = new List<ShopItem>();

    /// <summary>
    /// Stays 0 when there is no save file or loading fails.
    /// </summary>
    int flower;

    /// <summary>
    /// Save file and key; every Load and Save uses the same AES settings, so a file written with
    /// other settings will not load.
    /// </summary>
    string dataFile = "RewardDate.sav";
    string flowerKey = "flower";

    string password = "YOUR_SAVE_PASSWORD";

    /// <summary>
    /// Sibling index where the next owned item goes, equal to the number of free and owned items
    /// already moved to the front of that list.
    /// </summary>
    int lastOwnedFurnitureIndex;
    int lastOwnedPetIndex;
    int lastOwnedCharacterIndex;

    /// <summary>
    /// Set in Awake; ShopItem calls BuyItem and UseItem through it.
    /// </summary>
    public static DecorationManager instance;

    private void Awake()
    {
        instance = this;
        try
        {
            ES3Settings settings = new ES3Settings(ES3.EncryptionType.AES, password);
            // The current value of flower is passed as the default, so it stays 0 when the key or
            // the file is absent.
            flower = ES3.Load(flowerKey, dataFile, flower, settings);
        }
        catch
        {
            // A file that throws on load, for example one that cannot be decrypted, is deleted so
            // the next Save starts a new one, and the balance stays 0.
            ES3.DeleteFile(dataFile);
        }
        // Removed again in OnDestroy, since the event is static.
        LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
    }

    private void OnDestroy()
    {
        // Unsubscribe so the static event keeps no destroyed panel.
        LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
    }

    // Start is called before the first frame update
    void Start()
    {
        decorationUI.SetActive(false);
        txt_flower.text = flower.ToString();
        flowerTrans.gameObject.SetActive(false);
        // Reads the balance loaded in Awake, which has always run before Start.
        txt_shopFlower.text = LocalizationManager.GetTranslation("Current")+ flower.ToString();
        shopItemObj.SetActive(false);

        // Each builder clones new rows without clearing old ones, so each is meant to run once
        // here.
        UpdatePetItemList();
        UpdateFurnitureItemList();
        UpdateCharacterItemList();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            GetReward(100);
        }
    }

    void OnLocalizeEvent()
    {
        // Rebuilds the prefixed label in the new language; the plain number label needs no change.
        txt_shopFlower.text = LocalizationManager.GetTranslation("Current") + flower.ToString();
    }

    public void GetReward(int rewardNum)
    {
        // The balance is saved right away, so a reward is kept even if the game closes during the
        // animation.
        flower += rewardNum;
        ES3Settings settings = new ES3Settings(ES3.EncryptionType.AES, password);
        ES3.Save(flowerKey, flower, dataFile, settings);
        txt_flower.text = flower.ToString();
        txt_shopFlower.text = LocalizationManager.GetTranslation("Current") + flower.ToString();
        // Each call starts its own run of the animation on the same flowerTrans.
        StartCoroutine(ShowGetFlowerEffect());
    }

    /// <summary>
    /// Moves the flower icon in a straight line from the character to the flower button over 2
    /// seconds, then hides it.
    /// </summary>
    IEnumerator ShowGetFlowerEffect()
    {
        // The button lives in UI camera space, so it is taken to screen space and then into main
        // camera world space, where the character is.
        Vector3 targetPos1 = uicam.WorldToScreenPoint(flowerBtnTans.position);
        Vector3 targetPos = Camera.main.ScreenToWorldPoint(targetPos1);
        Vector3 startPos = characterTrans.position;
        // Both ends are put on z 0 so the lerp moves only in the plane.
        targetPos.z = startPos.z = 0;
        flowerTrans.position = startPos;
        flowerTrans.gameObject.SetActive(true);
        float startTime = Time.time;
        while (Time.time - startTime < 2)
        {
            // The fraction is elapsed time over 2: after 0.5 s the icon is a quarter of the way,
            // after 1 s halfway.
            flowerTrans.position = Vector3.Lerp(startPos, targetPos, (Time.time - startTime) / 2);
            yield return null;
        }
        // Snaps to the exact target, because the last frame of the loop stops short of a fraction
        // of 1.
        flowerTrans.position = targetPos;
        flowerTrans.gameObject.SetActive(false);

        yield return null;


    }

    /// <summary>
    /// Builds the character rows and puts free characters first, then owned ones, leaving unowned
    /// ones at the end.
    /// </summary>
    public void UpdateCharacterItemList()
    {
        ShopItemData[] allItems = Resources.LoadAll<ShopItemData>(characterDataPath);
        if (allItems != null)
        {
            lastOwnedCharacterIndex = 0;
            int defaultCount = 0;
            foreach (ShopItemData data in allItems)
            {
                GameObject itemObj = Instantiate(shopItemObj, characterRootTrans);
                itemObj.SetActive(true);
                ShopItem shopItem = itemObj.GetComponent<ShopItem>();
                shopItem.SetDataInfo(data);
                // A character counts as owned, and in use, whenever CharacterManager owns it or
                // its price is 0.
                shopItem.SetOwned(CharacterManager.instance.HasOwned(data.id) || data.price == 0);
                shopItem.SetInUse(CharacterManager.instance.HasOwned(data.id) || data.price == 0);
                itemCharacterList.Add(shopItem);

                // Example: A (owned, paid), B (free), C (not owned), D (owned, paid). A goes to 0
                // and the counter becomes 1; B goes to 0 and it becomes 2; C stays last; D goes to
                // 2. The order ends B, A, D, C.
                if (data.price == 0)
                {
                    itemObj.transform.SetSiblingIndex(defaultCount);
                    defaultCount++;
                    lastOwnedCharacterIndex++;
                }
                else
                {
                    if (CharacterManager.instance.HasOwned(data.id))
                    {
                        itemObj.transform.SetSiblingIndex(lastOwnedCharacterIndex);
                        lastOwnedCharacterIndex++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same build and ordering as the character list, but the in-use mark comes from
    /// PetManager.IsUsed and not from ownership.
    /// </summary>
    public void UpdatePetItemList()
    {
        ShopItemData[] allItems = Resources.LoadAll<ShopItemData>(petDataPath);
        if (allItems != null)
        {
            lastOwnedPetIndex = 0;
            int defaultCount = 0;
            foreach (ShopItemData data in allItems)
            {
                GameObject itemObj = Instantiate(shopItemObj, petRootTrans);
                itemObj.SetActive(true);
                ShopItem shopItem = itemObj.GetComponent<ShopItem>();
                shopItem.SetDataInfo(data);
                shopItem.SetOwned(PetManager.instance.HasOwned(data.id) || data.price == 0);
                shopItem.SetInUse(PetManager.instance.IsUsed(data.id));
                itemPetList.Add(shopItem);

                if (data.price == 0)
                {
                    itemObj.transform.SetSiblingIndex(defaultCount);
                    defaultCount++;
                    lastOwnedPetIndex++;
                }
                else
                {
                    if (PetManager.instance.HasOwned(data.id))
                    {
                        itemObj.transform.SetSiblingIndex(lastOwnedPetIndex);
                        lastOwnedPetIndex++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same build and ordering as the pet list, using FurnitureManager for ownership and in-use
    /// state.
    /// </summary>
    public void UpdateFurnitureItemList()
    {
        ShopItemData[] allItems = Resources.LoadAll<ShopItemData>(furnitureDataPath);
        if (allItems != null)
        {
            lastOwnedFurnitureIndex = 0;
            int defaultCount = 0;
            foreach (ShopItemData data in allItems)
            {
                GameObject itemObj = Instantiate(shopItemObj, furnitureRootTrans);
                itemObj.SetActive(true);
                ShopItem shopItem = itemObj.GetComponent<ShopItem>();
                shopItem.SetDataInfo(data);
                shopItem.SetOwned(FurnitureManager.instance.HasOwned(data.id) || data.price == 0);
                shopItem.SetInUse(FurnitureManager.instance.IsUsed(data.id));
                itemFurnitureList.Add(shopItem);

                if (data.price == 0)
                {
                    itemObj.transform.SetSiblingIndex(defaultCount);
                    defaultCount++;
                    lastOwnedFurnitureIndex++;
                }
                else
                {
                    if (FurnitureManager.instance.HasOwned(data.id))
                    {
                        itemObj.transform.SetSiblingIndex(lastOwnedFurnitureIndex);
                        lastOwnedFurnitureIndex++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the balance is below the price; otherwise it pays,
    /// saves, grants the item and moves its row. Example: balance 150, price 100 gives 50 and true;
    /// price 200 gives false.
    /// </summary>
    public bool BuyItem(ShopItemData shopItemData, ShopItem shopItem)
    {
        bool result = false;
        // A price equal to the balance is allowed and leaves 0.
        if (flower >= shopItemData.price)
        {
            flower -= shopItemData.price;
            result = true;
            ES3Settings settings = new ES3Settings(ES3.EncryptionType.AES, password);
            ES3.Save(flowerKey, flower, dataFile, settings);
            txt_flower.text = flower.ToString();
            txt_shopFlower.text = LocalizationManager.GetTranslation("Current") + flower.ToString();
            switch (shopItemData.itemType)
            {
                case ShopItemType.Character:
                    BuyItemCharacter(shopItemData.id);
                    // Places the bought row right after the owned rows, and the counter moves on
                    // so the next purchase lands after it.
                    shopItem.transform.SetSiblingIndex(lastOwnedCharacterIndex);
                    lastOwnedCharacterIndex++;
                    break;
                case ShopItemType.Pet:
                    BuyItemPet(shopItemData.id);
                    shopItem.transform.SetSiblingIndex(lastOwnedPetIndex);
                    lastOwnedPetIndex++;
                    break;
                case ShopItemType.Furniture:
                    BuyItemFurniture(shopItemData.id);
                    shopItem.transform.SetSiblingIndex(lastOwnedFurnitureIndex);
                    lastOwnedFurnitureIndex++;
                    break;
            }
        }

        return result;
    }

    void BuyItemPet(string petId)
    {
        PetManager.instance.AddOwnedPet(petId);

        // The null-conditional skips the achievement when no SteamAchievement instance exists.
        SteamAchievement.Instance?.UnlockAchievement("ACH_Buy_Pet");
    }

    void BuyItemFurniture(string FurnitureId)
    {
        FurnitureManager.instance.AddOwnedFurniture(FurnitureId);

        SteamAchievement.Instance?.UnlockAchievement("ACH_Buy_Furniture");
    }

    /// <summary>
    /// Registers the character only; no achievement is unlocked here.
    /// </summary>
    void BuyItemCharacter(string charId)
    {
        CharacterManager.instance.AddOwnedCharacter(charId);
    }

    /// <summary>
    /// Only pets and furniture can be used; other item types fall through the switch and nothing
    /// happens.
    /// </summary>
    public void UseItem(ShopItemData shopItemData)
    {
        switch (shopItemData.itemType)
        {
            case ShopItemType.Pet:
                UseItemPet(shopItemData.id);
                break;
            case ShopItemType.Furniture:
                UseItemFurniture(shopItemData.id);
                break;
        }
    }

    void UseItemPet(string petId)
    {
        PetManager.instance.UsePet(petId);
        // Every pet row is refreshed, since using one pet can change which others PetManager
        // reports as used.
        foreach (ShopItem petItem in itemPetList)
        {
            petItem.SetInUse(PetManager.instance.IsUsed(petItem.itemData.id));
        }
    }

    void UseItemFurniture(string FurnitureId)
    {
        FurnitureManager.instance.UseFurniture(FurnitureId);
        // Every furniture row is refreshed for the same reason as in UseItemPet.
        foreach (ShopItem item in itemFurnitureList)
        {
            item.SetInUse(FurnitureManager.instance.IsUsed(item.itemData.id));
        }
    }
}

public class ShopItemInfo
{
    public string id;
    public bool owned;
    public bool inUse;
    public int price;
}
