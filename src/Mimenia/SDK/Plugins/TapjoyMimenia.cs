/*
 * Links Tapjoy to game rewards. On connect it creates a banner-or-video placement and an
 * offer-wall placement, polls the currency balance, and turns any positive balance into bank
 * currency for the current player. Update runs a shared static countdown that periodically shows
 * the banner to players at level 8 or above who have bought no bank bundle, or on non-legal
 * builds. Handlers are subscribed in Awake and removed in OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;
using TapjoyUnity;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Entities;

namespace Mimenia.SDK.Plugins
{
	public class TapjoyMimenia : MonoBehaviour
	{
		[NonSerialized]
		public bool isConnected;
		static bool bannerShowed;
		static float checkTimer;
		static bool isLegal = true;
		/// <summary>
		/// Countdown in seconds to the next banner attempt; once it drops below -15, Update stops
		/// counting.
		/// </summary>
		static float timer = 180;
		static float deltatime = 180;

		private long lastTimeAdd;
		void Awake()
		{
			isLegal = NativeTools.isLegal;

			Tapjoy.OnConnectSuccess += HandleConnectSuccess;
			Tapjoy.OnConnectFailure += HandleConnectFailure;
			Tapjoy.OnGetCurrencyBalanceResponse += OnGetCurrencyBalanceResponseHandler;
			Tapjoy.OnGetCurrencyBalanceResponseFailure += OnGetCurrencyBalanceResponseFailureHandler;
			Tapjoy.OnEarnedCurrency += OnGetCurrencyEarnedHandler;

			Player.OnAfterLoaded += OnGameLoaded;
			Player.OnLevelUp += OnLevelUp;		
			// If the player connected to Tapjoy before this script was loaded, call HandleConnectSuccess.
			if (Tapjoy.IsConnected)
				HandleConnectSuccess();
		}

		private void OnLevelUp(Player pPlayer)
		{
			Tapjoy.SetUserLevel(Player.Current.level);
		}
		private void OnGameLoaded(Player pPlayer, bool firstLoad)
		{
			if (pPlayer.IsCurrent()) {
				Tapjoy.SetUserLevel(Player.Current.level);
			}
		}

		void OnDestroy()
		{
			Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
			Tapjoy.OnConnectFailure -= HandleConnectFailure;
			Tapjoy.OnGetCurrencyBalanceResponse -= OnGetCurrencyBalanceResponseHandler;
			Tapjoy.OnGetCurrencyBalanceResponseFailure -= OnGetCurrencyBalanceResponseFailureHandler;
			Tapjoy.OnEarnedCurrency -= OnGetCurrencyEarnedHandler;
			Player.OnAfterLoaded -= OnGameLoaded;
			Player.OnLevelUp -= OnLevelUp;
		}

		void Update()
		{
			// After content is shown, the balance is polled every 5 seconds until a reward is
			// granted.
			if (bannerShowed) {
				checkTimer -= Time.deltaTime;
				if (checkTimer < 0) {
					checkTimer = 5f;
					Tapjoy.GetCurrencyBalance();
				}
			}
			if (timer < -15f) return;
			timer -= Time.deltaTime;
			// The banner is tried only while the countdown sits between 0 and -10; otherwise, or
			// if the conditions fail, it is parked at -15, which halts it after one more frame.
			if (timer < 0f && timer > -10f) {
				if (string.IsNullOrEmpty(BankBundles.Buyed()) || !isLegal)
				{
					if(Player.Current.level >= 8)
					{
						ShowBanner();
						return;
					}
				}
				timer = -15f;
			}
		}

		public static void ShowBanner()
		{								
			// Legal builds wait twice as long, 360 seconds instead of 180.
			timer = deltatime;
			if (isLegal)
				timer *= 2f;
			// Null until HandleConnectSuccess has run.
			if (banner == null)
				return;
			if (banner.IsContentReady()) {
				banner.ShowContent();				
				bannerShowed = true;
			} else
				banner.RequestContent();
		}

		static TJPlacement place;
		static TJPlacement banner;
		public static bool OffersCached 
		{ 
			get 
			{
				if (place == null) return false;
				return place.IsContentReady();
			}
		}
		public static void ShowOffers()
		{
			// With no placement there is no connection yet, so the player sees the no-internet
			// message.
			if (place == null)
			{
				SoaringText.instance.Init(Language.Get("no_internet"));
				return;
			}
			if (place.IsContentReady()) {
				place.ShowContent();
				// Requests fresh content right after showing, so the next call can show at once.
				place.RequestContent();
				bannerShowed = true;
			}
			else
				place.RequestContent();
		}

		void OnApplicationPause(bool p)
		{
			if(!p)
			{
				// Restarting keeps at most one delayed balance query pending after a resume.
				StopAllCoroutines();
				StartCoroutine(lateAsk());
				if (place != null && !place.IsContentReady())
					place.RequestContent();
			}
		}

		private IEnumerator lateAsk() 
		{			
			yield return new WaitForSeconds(2f);
			Tapjoy.GetCurrencyBalance();
		}

		private void addItems(int balance) {

			// A balance arriving within 5 clock units of the last grant is deferred through
			// lateAsk, so one reward is not granted twice.
			if (Clocks.time - lastTimeAdd < 5) {
				StopAllCoroutines();
				StartCoroutine(lateAsk());
			} else {
				lastTimeAdd = Clocks.time;
				// Spends the whole Tapjoy balance and grants the same amount of bank currency at
				// the Farm_House view, or with no object if there is none, then stops polling.
				Tapjoy.SpendCurrency(balance);
				EntityBase ebase = Player.Current.Entities.GetEntity("Farm_House");
				Player.Current.Items.AddItem(ItemDatabase.instance.bankCurrencyId, balance, ebase != null ? ebase.ViewGameObject:null, StatisticTag.TRADE, ProcessMethod.UP, DisplayType.Normal);
				bannerShowed = false;
			}
		}

		private void OnGetCurrencyEarnedHandler(string currencyName, int balance)
		{
			if(balance > 0)
				addItems(balance);
		}

		private void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance)
		{			
			if (balance > 0)
				addItems(balance);				
		}

		private void OnGetCurrencyBalanceResponseFailureHandler(string errorMessage)
		{

		}

		public void HandleConnectSuccess()
		{			
			Tapjoy.GetCurrencyBalance();
			isConnected = true;
			// Legal builds use the "Banner" placement, others use "Com video".
			banner=TJPlacement.CreatePlacement(isLegal?"Banner":"Com video");
			banner.RequestContent();
			place = TJPlacement.CreatePlacement("Default");
			place.RequestContent();
			ShowBanner();
		}

		public void HandleConnectFailure()
		{
		}

		public void HandleViewWillOpen(int viewType)
		{
		}

		public void HandleViewDidOpen(int viewType)
		{
		}

		public void HandleViewWillClose(int viewType)
		{
		}

		public void HandleViewDidClose(int viewType)
		{
			Tapjoy.GetCurrencyBalance();
		}


	}
}
