/*
 * Serializable data for one shop category: its name, icon, entity categories, shop position and
 * subcategories.
 */
using Mimenia.SDK.Entities;
using UnityEngine;

[System.Serializable]
public class ShopCategory
{
    [LocaleTag]
    public string name;
    public Sprite icon;
    public EntityCategory[] Category;

    [Tooltip("Номер расположения в магазине")]
    public int CategoryNumber;
    public ShopSubCategory[] SubCategories;
}
