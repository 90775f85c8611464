/*
 * Named icons loaded from Resources/Icons by name on every GetSprite call, with no caching; coin
 * is the only one defined.
 */
using UnityEngine;

/// <summary>
/// The game's common icons.
/// </summary>
public static class Icons
{
    public class Icon
    {
        private readonly string name;

        public Icon(string name)
        {
            this.name = name;
        }

        public Sprite GetSprite()
        {
            return Resources.Load<Sprite>("Icons/" + name);
        }
    }

    public static readonly Icon coin = new Icon("coin");
}
