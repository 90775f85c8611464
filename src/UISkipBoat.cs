using Mimenia.SDK;

/// <summary>
/// Offers to send the boat off with the cargo loaded so far.
/// </summary>
public static class UISkipBoat
{
    public static void Show()
    {
        UIDialog.Show(Language.Get("skip_boat"), new UIDialog.ButtonConfirm(Player.Current.BoatQuests.SendBoat));
    }
}
