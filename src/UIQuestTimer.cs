using Mimenia.SDK;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The time left until the boat returns, counted down while Active.
/// </summary>
public class UIQuestTimer : MonoBehaviour
{
    [SerializeField]
    private Text text;

    public bool Active { get; set; }

    private void Update()
    {
        if (Active)
            text.text = Clocks.SecToTime(Player.Current.BoatQuests.ReturnTime - Clocks.time);
    }
}
