namespace Mimenia.SDK
{
    /// <summary>
    /// A storage's name: its tag, which is also the name of the building that shows it and the
    /// key of its localized name.
    /// </summary>
    public class StorageName
    {
        public string Tag { get; private set; }

        public StorageName(string tag)
        {
            Tag = tag;
        }

        public override string ToString()
        {
            return Tag;
        }
    }
}
