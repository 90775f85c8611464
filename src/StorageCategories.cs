/*
 * A serializable storage category made of a name, an icon and an array of filters, each holding
 * entity and item filter values, tag include and exclude values, and an untagged flag.
 */
using System;
using UnityEngine;

[Serializable]
public class StorageCategories
{

    public string Name;

    public Sprite Icon;

    public Filter[] Filters = new Filter[1];

    [Serializable]
    public class Filter
    {
        public int EntityFilter;
        public int ItemFilter;
        public int ItemTagInclude = int.MaxValue;
        public int ItemTagExclude;
        public bool IncludeUntagged;
    }
}
