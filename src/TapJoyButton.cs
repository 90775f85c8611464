/*
 * Opens the Tapjoy offer wall after normal pointer-up button handling.
 */
using Mimenia.SDK.Plugins;
using UnityEngine.EventSystems;

public class TapJoyButton : EnhancedButton
{
	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		TapjoyMimenia.ShowOffers();
	}
}
