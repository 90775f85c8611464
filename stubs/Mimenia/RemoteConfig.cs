// Stand-in for the SDK's remote config (the config server is not here): no group.
namespace Mimenia.SDK.Config
{
    public static class RemoteConfig
    {
        /// <summary>The player's test group: null, no group.</summary>
        public static string groupID => null;
    }
}
