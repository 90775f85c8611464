// Stand-in for the Tapjoy offerwall SDK (an ad service that is not here): connect, placements that
// get content on request, and a currency balance that only the host's or a test's own Credit call
// raises, as a user finishing an offer would. EngineHost.Start resets it.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        private const string Currency = "Gems";
        private static int s_Balance;

        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;

        public static bool IsConnected { get; private set; }

        /// <summary>The last level SetUserLevel reported.</summary>
        public static int UserLevel { get; private set; }

        public static void SetUserLevel(int userLevel) => UserLevel = userLevel;

        /// <summary>Answers at once through OnGetCurrencyBalanceResponse, or the failure event when not connected.</summary>
        public static void GetCurrencyBalance()
        {
            if (IsConnected)
            {
                OnGetCurrencyBalanceResponse?.Invoke(Currency, s_Balance);
            }
            else
            {
                OnGetCurrencyBalanceResponseFailure?.Invoke("not connected");
            }
        }

        public static void SpendCurrency(int amount) => s_Balance -= amount;

        /// <summary>Host side: the SDK connects and raises OnConnectSuccess.</summary>
        public static void Connect()
        {
            IsConnected = true;
            OnConnectSuccess?.Invoke();
        }

        /// <summary>Host side: a user finished an offer worth amount; raises OnEarnedCurrency.</summary>
        public static void Credit(int amount)
        {
            s_Balance += amount;
            OnEarnedCurrency?.Invoke(Currency, amount);
        }

        internal static void Reset()
        {
            OnConnectSuccess = null;
            OnGetCurrencyBalanceResponse = OnEarnedCurrency = null;
            OnGetCurrencyBalanceResponseFailure = null;
            IsConnected = false;
            s_Balance = UserLevel = 0;
            TJPlacement.Shown.Clear();
        }
    }

    /// <summary>An ad placement: RequestContent makes content ready at once, ShowContent shows it once.</summary>
    public class TJPlacement
    {
        /// <summary>Names of the placements shown, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        private string m_Name;
        private bool m_Ready;

        public static TJPlacement CreatePlacement(string eventName) => new TJPlacement { m_Name = eventName };

        public void RequestContent() => m_Ready = true;

        public bool IsContentReady() => m_Ready;

        public void ShowContent()
        {
            if (m_Ready)
            {
                Shown.Add(m_Name);
                m_Ready = false;
            }
        }
    }
}
