/// <summary>
/// Holds EItem, which tells whether an item is added or removed.
/// </summary>
public class ItemMod
{
    public enum EItem
    {
        Add,
        Remove
    }
}
