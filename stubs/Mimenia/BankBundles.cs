// Stand-in for the SDK's billing (the store is not here): nothing is bought unless a test's own
// call sets Bought. EngineHost.Start clears it.
namespace Mimenia.SDK.IAP
{
    public static class BankBundles
    {
        /// <summary>Set by a test only: the bank bundle it pretends was bought.</summary>
        public static string Bought = "";

        /// <summary>The bought bundle, empty when none.</summary>
        public static string Buyed() => Bought;
    }
}
