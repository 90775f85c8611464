namespace Mimenia.SDK.IAP
{
    /// <summary>
    /// A good sold in the store.
    /// </summary>
    public class VirtualGood
    {
        /// <summary>
        /// Its store tag.
        /// </summary>
        public string _tag;
    }
}
