/// <summary>
/// The three kinds of shop item; each has its own list and manager.
/// </summary>
public enum ShopItemType
{
    Character,
    Pet,
    Furniture
}
