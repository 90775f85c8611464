/*
 * A singleton that builds analytics event names from game events and tracks first-session state.
 * Awake keeps the first instance across scenes and destroys later copies. Only when NativeTools
 * reports the build as legal does it subscribe handlers to player, storage, tutorial, quest, item
 * and builder events. Most handlers first check IsLogEvent, which needs that flag and a loaded
 * current player, and pass names through FireBaseName to normalise them. FirstSession starts true
 * when no saves exist and ends after a resume more than 180 clock units after the pause.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.Tools;
using UnityEngine;
using Mimenia.SDK.officeActions;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.IAP;
using Mimenia.SDK.BannerRouter;
using Mimenia.SDK.Config;
using Mimenia.SDK.SocialPlatforms;

namespace Mimenia.SDK.Plugins
{
	public class Statistics : MonoBehaviour
	{
		public static bool FirstSession = false;		
		private static Statistics instance;
		public int tutorialMaxLevel = 5;
		private static string exLoadEvent = string.Empty;
		private static bool isLegal = true;
		/// <summary>
		/// True while there is no current player or the player's level is at most tutorialMaxLevel.
		/// </summary>
		private bool isTutorial {
			get {
				return Player.Current == null || Player.Current.level <= tutorialMaxLevel;
			}
		}

		public static void UserStuck(string pItem) 
		{            
			string tag = string.Format("user_stuck_{0}", pItem);            
		}

		public static void VoteRequest()
		{
			if (!IsLogEvent())
				return;
			string tag = StatisticTag.VOTE_REQUEST.ToString();
		}

		public static void VoteFollow()
		{
			if (!IsLogEvent())
				return;
			string tag = StatisticTag.VOTE_FOLLOW.ToString();
		}

		private void LevelUp(int pLevel) 
		{
			if (!IsLogEvent())
				return;
			string tag = string.Format("level_got_{0}", pLevel);
			// Sends the current player's level, not pLevel, to BannerRouter as a LEVELUP event.
			BannerRouter.BannerRouter.SetEvent(RouterEvent.LEVELUP, Player.Current.level.ToString());
		}


		public static void CityRenamed()
		{
			if (!IsLogEvent())
				return;
			string tag = StatisticTag.TOWN_NAMED.ToString();
		}		
		public static void TrackPurchase(VirtualGood pGood)
		{
			if (!IsLogEvent())
				return;
			string tag = string.Format("purchase_{0}", pGood._tag);
		}


		public static void SetAge(int pVal) {			
		}
		public static void SetGender(string pVal) {			
		}
		/// <summary>
		/// Looks for a run of exactly four digits followed by a non-digit and treats it as the
		/// birth year. "1990-05-12" gives the current year minus 1990, while "12.05.1990" yields
		/// nothing because its year ends the string.
		/// </summary>
		public static void SetBDate(string pVal)
		{
			string r = string.Empty;            
			foreach (char c in pVal)
			{
				if (c >= '0' && c <= '9')
					r += c;
				else
				{
					if (r.Length == 4)
					{
						int year = 0;
						if (int.TryParse(r, out year))
						{
							SetAge(DateTime.Now.Year - year);
							return;
						}
					}
					r = string.Empty;
				}
			}
		}
		public static void SetUserFriendCount(int pCount) {						
		}
		
		private void CurrencyChange(string pCurrency, int pCount, StatisticTag pTag, GameObject pObject)
		{
			if (!IsLogEvent())
				return;
			string event_action_name = pTag.ToString();
			if (pObject != null)
				event_action_name += "_" + pObject.name;
			event_action_name = FireBaseName(event_action_name);
		}

		
		public static void PreloaderPhase(int pNumber, int pSubNum = 0)
		{
			// Tracked only in the first session; a name equal to the previous one, such as calling
			// with (3) twice, is ignored.
			if (!FirstSession) return;
			string evName = "loading_" + pNumber + "_s1";
			if (pSubNum > 0)
				evName += "_"+pSubNum;
			if (evName.Equals(exLoadEvent)) return;
			exLoadEvent = evName;
		}

		private static bool IsLogEvent() {
			if (!isLegal)
				return false;
			return (Player.Current != null) && Player.Current.IsCurrent() && Player.Current.Loaded;
		}

		private static long pauseTime;
		/// <summary>
		/// Records the pause time; a resume with a loaded player ends the first session once more
		/// than 180 Clocks.UnixTime units have passed.
		/// </summary>
		void OnApplicationPause(bool _isPaused)
		{
			if (FirstSession)
			{
				if (_isPaused)				
					pauseTime = Clocks.UnixTime;				
				else if (pauseTime > 0 && Player.Current != null && (Player.Current.Loaded) && Clocks.UnixTime - pauseTime > 180)
					FirstSession = false;                
			}
		}

		private static int lastQuater = 0;
		/// <summary>
		/// Uppercases, cuts at the first '(' past index 0, maps every character outside A-Z and 0-9
		/// to '_', collapses repeats and truncates to 28 characters; "Cow Pen (Clone)" becomes
		/// "COW_PEN_".
		/// </summary>
		private static string FireBaseName(string pName)
		{
			string n = string.Empty;
			pName = pName.Trim().ToUpper();
			int pId = pName.IndexOf('(');
			if (pId > 0)
				pName = pName.Substring(0, pId);
			foreach (char c in pName)
			{
				if ((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
					n += c;
				else
					n += "_";
			}
			while (n.IndexOf("__") >= 0)
				n = n.Replace("__", "_");
			if (n.Length > 28)
				return n.Substring(0, 28);
			return n;
		}
		private void Awake()
		{
			if (instance == null)
			{
				// Set by the first instance only, before the early return below, so IsLogEvent
				// sees it even when no handlers are subscribed.
				isLegal = NativeTools.isLegal;
				instance = this;
				// True only when no saves exist yet.
				FirstSession = !Player.HaveSaves;
				DontDestroyOnLoad(gameObject);

				if (!isLegal)
					return;

				Player.OnAfterLoaded += (Player pPlayer, bool pIsFirstLoad) =>
				{
					if (pIsFirstLoad && pPlayer.IsCurrent())
					{
						if (!IsLogEvent()) return;

						string event_load_done = string.Format("load_complete");						
						if (string.IsNullOrEmpty(SocialManager.id)) SetUserFriendCount(0);
					}
					if (!string.IsNullOrEmpty(RemoteConfig.groupID)) {						
					}
				};

				Player.OnLevelUp += (Player pPlayer) => { LevelUp(pPlayer.level); };				
				Storage.OnStorageUpdate += (Storage _store, GameObject _object) =>
				{										
					// The format arguments put the level before the name, for example
					// STORAGE_UP_3_BARN.
					var store_name = FireBaseName(string.Format("STORAGE_UP_{1}_{0}", _store.StorageName, _store.StorageLevel));					
					if (_store.StorageLevel > 20) return;					
				};				
				TutorialBase.OnGlobalContinueEvent += (TutorialBase arg1, int arg2) =>
				{
					if (!IsLogEvent() || !isTutorial) return;
					var name = string.Empty;
					if (arg1.Stage == null || string.IsNullOrEmpty(arg1.Stage.name))
						name = FireBaseName("t_" + arg1.name);
					else
						name = FireBaseName("t_" + arg1.name + " " + arg2 + "_" + arg1.Stage.name);
				};
				
				QuestActions.OnGlobalQuestActionEnd += (string pName, int pStageNum) =>
				{
					if (!IsLogEvent())
						return;
					// A negative stage number leaves the suffix empty, so the name ends in '_'.
					string firebaseName = string.Format("end_{0}_{1}", pName, pStageNum >= 0 ? pStageNum.ToString() : String.Empty);
				};
								
				Items.PlayerItems.OnGlobalItemsUpdate += (int pId, int pCount, GameObject pObject, StatisticTag pStatisticTag) =>
				{
					if (Player.Current != null && Player.Current.Loaded)
					{
						// Bank and basic currency changes go to CurrencyChange; experience changes
						// are tracked only during the first session.
						if (pId == ItemDatabase.instance.bankCurrencyId)
							CurrencyChange(ItemDatabase.instance.bankCurrency.name, pCount, pStatisticTag, pObject);
						else if (pId == ItemDatabase.instance.basicCurrencyId)
							CurrencyChange(ItemDatabase.instance.basicCurrency.name, pCount, pStatisticTag, pObject);
						else if (FirstSession && pId == Player.Current.Items.Experience.id)
						{
							int curQuater = _PlayerExperience.LevelQuater(Player.Current);
							// Quarters outside 1 to 3 only reset lastQuater; a change to a quarter
							// within 1 to 3 builds one event name for that transition.
							if (curQuater > 3 || curQuater < 1) lastQuater = curQuater;
							else if (curQuater != lastQuater)
							{
								lastQuater = curQuater;
								var en = string.Format("quater_{0}_{1}_s1", Player.Current.level, curQuater);								
							}
						}
					}
				};

				EntityBuilder.OnGlobalBuilt += (EntityBase pEntity, bool pBool) =>
				{
					if (!IsLogEvent()) return;
					var entityNum = Player.Current.Entities.GetEntityNo(pEntity);
					var eventName = string.Format("{0}_{1}", StatisticTag.COMPLETE.ToString(), pEntity.EntityData.name);					
				};
				
				Items.PlayerItems.OnGlobalPurchased += (VirtualGood pGood) => { TrackPurchase(pGood); };				
			}
			else
			{
				// Later instances are destroyed so only the first one persists.
				Destroy(gameObject);
			}
		}
    }

}
