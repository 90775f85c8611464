/*
 * Declares a byte-backed set of tags for labelling statistic events.
 */
using UnityEngine;


namespace Mimenia.SDK.Plugins{
	/// <summary>
	/// Members take values in declaration order starting at 0, so inserting or reordering members
	/// changes the stored numbers of every later tag.
	/// </summary>
	public enum StatisticTag : byte {
		/// <summary>
		/// NONE is 0, which is also the default value of an unassigned StatisticTag.
		/// </summary>
		NONE,
		PURCHASE,
		QUEST_RANDOM_DROP,
		QUEST,
		DROP,
		LEVELUP,
		TUTORIAL,
		DAILY_BONUS,
		PROMO,
		FRIEND_REWARD,
		ACHIEVE,
		DEBUG,
		DIRECT_FOLLOW,
		VOTE_REQUEST,
		VOTE_FOLLOW,
		TOWN_NAMED,
		BUILD,
		REPAIR,
		BUILD_SPEEDUP,
		COMPLETE,
		RECIPE,
		RECIPE_SPEEDUP,
		REFRESH,
		BUY,
		SELL,
		SLOTBUY,
		SALE,
		DESTROY,
		HIRE,
		PLAYER_BUYING_SPEEDUP,
		PLAYER_BUYING_WIDEN,
		PLAYER_HIRE,
		PLAYER_REQUESTING,
		PLAYER_SELLING_OUT,
		PLAYER_SELLING_SPEEDUP,
		PURCHASE_AT_SHOP,
		RANDOM,
		SELL_STORAGE_ITEM,
		SPEED_UP_BOAT,
		STORAGE_UPGRADE,
		/// <summary>
		/// TRADE is 40, the highest value.
		/// </summary>
		TRADE
	}

}
