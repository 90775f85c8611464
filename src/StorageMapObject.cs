/// <summary>
/// Контроллер склада
/// </summary>
public class StorageMapObject : MapObject
{
    /// <summary>
    /// Opens the storehouse screen on tap.
    /// </summary>
    public override void OnTap()
    {
        UIStorageInterface.Show();
    }
}
