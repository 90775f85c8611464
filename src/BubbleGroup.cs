using System.Collections;
using UnityEngine;

/// <summary>
/// A bubble shown by Bubbles; a tap on it does its content's tap.
/// </summary>
public class BubbleGroup : MonoBehaviour
{
    public string Key;
    public Bubbles.Content Content;

    public IEnumerator HideIn(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    private void OnTap()
    {
        Content.OnTap.Execute();
    }
}
