using UnityEngine;

/// <summary>
/// An object on the farm map that the player can tap.
/// </summary>
public class MapObject : MonoBehaviour
{
    /// <summary>
    /// The player tapped it (the game's tap message, sent by name).
    /// </summary>
    public virtual void OnTap()
    {
    }
}
