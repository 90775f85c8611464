using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// The shade behind open menus: shown while any owner that showed it still wants it.
    /// </summary>
    public static class WindowBackground
    {
        private static readonly List<MonoBehaviour> owners = new List<MonoBehaviour>();

        public static bool Visible
        {
            get { return owners.Exists(o => o); }
        }

        public static void Show(bool show, MonoBehaviour owner)
        {
            owners.Remove(owner);
            if (show)
                owners.Add(owner);
        }
    }
}
