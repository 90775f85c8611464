namespace Mimenia.SDK.Config
{
    /// <summary>
    /// The app as it is installed.
    /// </summary>
    public static class CurrentBundle
    {
        /// <summary>
        /// The app's name (the strings file's "app_name").
        /// </summary>
        public static string name
        {
            get { return Language.Get("app_name"); }
        }
    }
}
