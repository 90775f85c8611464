// Stand-in for the SDK's native device tools (the phone is not here): the licence check.
namespace Mimenia.SDK.Tools
{
    public static class NativeTools
    {
        /// <summary>The device's licence check: always false here.</summary>
        public static bool isLegal => false;
    }
}
