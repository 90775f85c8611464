/*
 * Schedules Android local notifications while the app is paused and cancels them on resume. On
 * pause, GenPushes reads the remaining time of each entity's last queued job and keeps the longest
 * per category. It spaces category reminders at least four hours apart, then adds the daily
 * reminders and one for the daily entity's current job. Start must build the category-to-tag
 * dictionary before any pause, because setNotif reads it.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK.Tools;
using Mimenia.SDK.BannerRouter;
using Mimenia.SDK.Entities;
using Mimenia.SDK.officeActions;
using Mimenia.SDK.IAP;
using Mimenia.SDK.SocialPlatforms;

namespace Mimenia.SDK.Plugins
{
	public class PushNotifications : MonoBehaviour
	{		
		[SerializeField,LocaleTag] string[] dayTags;
		
		[System.Serializable]
		public class EntityCategoryNote
		{
			public EntityCategory categoty;
			[LocaleTag]
			public string tag;
		}
		
		[SerializeField] EntityCategoryNote[] entityTags;

		Dictionary<EntityCategory,string> entityTagsDictionary;
		public static int nextSec = 0;
		/// <summary>
		/// Minimum gap between consecutive category reminders: 14400 seconds, or four hours.
		/// </summary>
		int minNextTime = 60 * 60 * 4;  //sec.

		/// <summary>
		/// Pairs a category with the seconds left until its latest job ends.
		/// </summary>
		public class timeState
		{
			public EntityCategory type;
			public int timer;
			public timeState(EntityCategory et, int t)
			{
				type = et;
				timer = t;
			}
		}
		private void GenPushes()
		{
			clearLocalNotifications();

			int pID = 1;
			List<timeState> tsList = new List<timeState>();

			int timeSec;
			long currentTime = Clocks.time;
			List<EntityBase> allEntities = Player.Current.Entities.GetEntities();

			foreach (EntityBase item in allEntities)
			{
				ComponentJobQueueData cd = item.GetData<ComponentJobQueueData>();
				if (cd == null || !cd.GotJob())
					continue;

				EntityJob[] jobs = cd.GetJobs().ToArray();
				EntityJob lastJob = jobs.Last(null);
				// Entities whose last job has already ended are skipped.
				if (lastJob == null || lastJob.endingTime <= currentTime)
					continue;

				timeSec = (int)(lastJob.endingTime - currentTime);

				// Keeps one entry per category: a repeat raises the stored timer to the larger
				// value, and zeroing timeSec stops a second entry being added.
				foreach (timeState ts in tsList)
				{
					if (ts.type == item.EntityData.Category)
					{
						if (ts.timer < timeSec)
							ts.timer = timeSec;
						timeSec = 0;
						break;
					}
				}
				// HOUSE jobs never get an entry, so they are never scheduled.
				if (timeSec > 0 && item.EntityData.Category != EntityCategory.HOUSE)
				{
					tsList.Add(new timeState(item.EntityData.Category, timeSec));
				}
			}


			tsList.Sort(compByTime);
			timeSec = 0;
			// With timers of 3h, 5h and 10h: 3h is within 4h of zero and is skipped, 5h is
			// scheduled, and 10h is 5h after that so it is scheduled too.
			foreach (timeState ts in tsList)
			{
				if (ts.timer - timeSec > minNextTime)
				{
					if (setNotif(ts, pID++))
						timeSec = ts.timer;
				}
			}
			// If no category cleared the gap, the latest-ending category is still scheduled.
			if(timeSec == 0 && tsList.Count > 0)
				setNotif(tsList[tsList.Count - 1], pID++);

			//days notification
			for(int i = 0; i < dayTags.Length; i++)
			{
				// Text containing "#!#" counts as a missing translation and is skipped; day i
				// fires (i + 1) days later with ID 6 + i.
				string t = Language.Get(dayTags[i]);
				if(!t.Contains("#!#"))
					scheduleLocalNotification(t, (i + 1) * 60 * 60 * 24, 6 + i);
			}

			if (EntityDaily.Current.CurrentJob != null) {                
                scheduleLocalNotification(Language.Get("NOTIF_Sappling"), (int)(EntityDaily.Current.CurrentJob.endingTime - Clocks.time), 19);
            }
						
		}

		bool setNotif(timeState t, int pID)
		{
			if (!entityTagsDictionary.ContainsKey(t.type))
				return false;
			string txt = Language.Get(entityTagsDictionary[t.type]);
			if (!txt.Contains("#!#"))
			{
				scheduleLocalNotification(txt, t.timer, pID);
				return true;
			}
			Debug.LogError("translation not found for " + txt);
			return false;
		}


		public static int compByTime(timeState x, timeState y)
		{
			return Math.Sign(x.timer - y.timer);
		}

		void OnApplicationPause(bool p)
		{			
			if(!p)
				clearLocalNotifications();
			else
				GenPushes();
		}

		void Start() {

			// Built here because setNotif looks up category tags in it.
			entityTagsDictionary = new Dictionary<EntityCategory, string>();
			foreach (EntityCategoryNote e in entityTags)
				entityTagsDictionary[e.categoty] = e.tag;

			// Clears any notifications left from an earlier pause at startup.
			OnApplicationPause(false);
		}
	

		public void clearLocalNotifications()
		{
			if (Application.platform != RuntimePlatform.Android) return;

			// Cancels IDs 0 through 19, every ID this class schedules.
			for (int i = 0; i < 20; i++)
				LocalNotification.CancelNotification(i);
		}
	
		public void scheduleLocalNotification(string message, long seconds, int ID)
		{
			if (Application.platform != RuntimePlatform.Android) return;
			// seconds is the delay from now; the first line returns early on every platform except
			// Android.
			LocalNotification.SendNotification(ID, seconds, Config.CurrentBundle.name, message, Color.gray, true, true, true,
				null, LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
		}
	}
}
