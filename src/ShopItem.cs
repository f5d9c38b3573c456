/*
 * One shop row: it shows an item's icon and price and toggles buy, owned and in-use marks. The
 * owned flag decides whether OnClickUse acts. Buying and using go through
 * DecorationManager.instance, which also keeps the balance and the row order.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ShopItem : MonoBehaviour
{
    public Image img_icon;
    public Text txt_pirce;
    public GameObject buyObj;
    public GameObject inUseObj;
    public GameObject ownedObj;
    public Color notOwnedColor = Color.gray;
    /// <summary>
    /// Gates OnClickUse; set by SetOwned or by a successful purchase.
    /// </summary>
    bool owned;
    public ShopItemData itemData;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetDataInfo(ShopItemData itemData)
    {
        this.itemData = itemData;
        img_icon.sprite = itemData.icon;
        txt_pirce.text = itemData.price.ToString();
        float width = 80;
        // Fits the icon in an 80 by 80 box keeping its aspect: a 160 by 80 texture gives 80 by 40,
        // a 40 by 160 texture gives 20 by 80.
        float height = width / itemData.icon.texture.width * itemData.icon.texture.height;
        if (height > 80)
        {
            height = 80;
            width = height / itemData.icon.texture.height * itemData.icon.texture.width;
        }
        img_icon.rectTransform.sizeDelta = new Vector2(width, height);
    }

    public void SetOwned(bool owned)
    {
        this.owned = owned;
        buyObj.SetActive(!owned);
        ownedObj.SetActive(owned);
        // Unowned items are tinted with notOwnedColor, and owned ones shown in plain white.
        if (!owned)
        {
            img_icon.color = notOwnedColor;
        }
        else
        {
            img_icon.color = Color.white;
        }
    }

    public void SetInUse(bool inUse)
    {
        inUseObj.SetActive(inUse);
    }

    public void OnClickBuy()
    {
        // BuyItem checks the balance, saves, and reorders this row; on failure only a log line is
        // written.
        if (DecorationManager.instance.BuyItem(itemData, this))
        {
            owned = true;
            buyObj.SetActive(!owned);
            ownedObj.SetActive(owned);
            img_icon.color = Color.white;
        }
        else
        {
            Debug.Log("Not enough money!");
        }
    }

    /// <summary>
    /// Does nothing until the item is owned.
    /// </summary>
    public void OnClickUse()
    {
        if(owned)
        {
            // For pets and furniture UseItem already refreshes every row's in-use mark; this row
            // is then marked in use as well.
            DecorationManager.instance.UseItem(itemData);
            SetInUse(true);
        }
        
    }
}
