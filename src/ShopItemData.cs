/*
 * Asset for one shop item; DecorationManager loads these from Resources folders by category.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "ShopItem", menuName = "Data/ShopItem", order = 1)]
public class ShopItemData : ScriptableObject
{
    public string id;
    public string itemName;
    public Sprite icon;
    /// <summary>
    /// A price of 0 makes the item count as owned and places it first in its list.
    /// </summary>
    public int price;
    public bool usable;
    public ShopItemType itemType;
}
