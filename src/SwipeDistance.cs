/*
 * Adds up how far the pointer travels over each entity while it is dragged in the sow-or-harvest
 * interface, keyed by entity data id and scaled by 100 from viewport units. During one drag a
 * second dictionary keeps the last pointer position per entity; it is cleared when the drag ends.
 * The totals are saved under a player-data key and replaced on load.
 */
using System.Collections.Generic;
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using System;

public static class SwipeDistance
{
    /// <summary>
    /// Running totals by entity data id; 32 is only the initial capacity.
    /// </summary>
    private static readonly Dictionary<int, float>        SlideDistance     = new Dictionary<int, float>(32);
    private static readonly Dictionary<EntityBase, Vector3> SlideDistanceTemp = new Dictionary<EntityBase, Vector3>(8);

    public static float GetDistance(EntityData _entity)
    {
        if (_entity == null)
            return 0f;
        return SlideDistance.GetOrDefault(_entity.id);
    }

    public static float GetDistance(int _entityId)
    {
        return SlideDistance.GetOrDefault(_entityId);
    }

    [RuntimeInitializeOnLoadMethod]
    private static void Init()
    {
        SowOrHarwestInterface.OnDrag    += OnDrag;
        SowOrHarwestInterface.OnDragEnd += delegate { SlideDistanceTemp.Clear(); };
        PlayerData.SerializationSubscribe<JsonObject>("fdst", Serialize, Deserialize);
    }

    private static void OnDrag(EntityView _view)
    {
        var pos = Extensions.MouseViewport(GameCamera.instance.camera);

        // The first drag event for an entity only records its start position and adds no distance.
        if (!SlideDistanceTemp.ContainsKey(_view.Entity))
        {
            SlideDistanceTemp.Add(_view.Entity, pos);
        }
        else
        {
            var len = (pos - SlideDistanceTemp[_view.Entity]).magnitude;
            // Moves under 0.001 neither add distance nor update the stored position, so small
            // moves build up until they pass the threshold; a 0.02 viewport move adds 2.
            if (len >= 0.001f)
            {
                var eId = _view.Entity.EntityData.id;
                SlideDistanceTemp[_view.Entity] = pos;
                if (SlideDistance.ContainsKey(eId))
                    SlideDistance[eId] += len * 100;
                else
                    SlideDistance.Add(eId, len * 100);
            }
        }
    }

    /// <summary>
    /// Serializes the swipe distances to a json object
    /// </summary>
    private static JsonObject Serialize(Mimenia.SDK.Player _player)
    {
        var json = new JsonObject();

        var arr = new JsonArray(SlideDistance.Count);

        foreach (var kv in SlideDistance)
        {
            var item = new JsonObject
                       {
                               { "i", kv.Key },
                               { "v", Mathf.FloorToInt(kv.Value) }
                       };

            arr.Add(item);
        }

        json["d"] = arr;

        return json;
    }

    /// <summary>
    /// Deserializes the swipe distances
    /// </summary>
    private static void Deserialize(Mimenia.SDK.Player _player, JsonObject _jsonObject)
    {
        // Clearing first makes the loaded data replace the totals instead of merging with them.
        SlideDistance.Clear(); 
        var arr = _jsonObject.Get("d", (JsonArray) null);

        if (arr != null)
        {
            foreach (JsonObject j in arr)
            {
                var eId = j.Get("i", -1);
                // Entries with a missing or negative id are skipped, and a repeated id makes Add
                // throw.
                if (eId >= 0)
                {
                    SlideDistance.Add(eId, j.Get("v", 0f));
                }
            }
        }
    }
}
