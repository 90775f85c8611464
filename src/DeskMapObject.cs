using Mimenia.SDK.GUI;
using UnityEngine;

/// <summary>
/// Контроллер стола с заказами
/// </summary>
public class DeskMapObject : MapObject
{
    /// <summary>
    /// Opens the orders screen on tap.
    /// </summary>
    public override void OnTap()
    {
        GUIManager.Instance.OpenWindow<UIOrdersInterface>();
    }
}
