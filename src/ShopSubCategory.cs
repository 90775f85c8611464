using Mimenia.SDK.Entities;

/// <summary>
/// A part of a shop category: its name's key and its entity categories.
/// </summary>
[System.Serializable]
public class ShopSubCategory
{
    [LocaleTag]
    public string name;
    public EntityCategory[] Category;
}
