using System;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// The scene's GUI: finds its windows, its (inactive) children, by type.
    /// </summary>
    public class GUIManager : MonoBehaviour
    {
        public static GUIManager Instance { get; private set; }

        private WindowBase[] windows;

        private void Awake()
        {
            Instance = this;
            windows = GetComponentsInChildren<WindowBase>(true);
        }

        public T GetWindow<T>() where T : WindowBase
        {
            return (T)GetWindow(typeof(T));
        }

        /// <summary>
        /// The window of that type or a subclass; null for none or no type.
        /// </summary>
        public WindowBase GetWindow(Type windowType)
        {
            return windowType == null ? null : Array.Find(windows, windowType.IsInstanceOfType);
        }

        public void OpenWindow<T>() where T : WindowBase
        {
            GetWindow<T>().Open();
        }
    }
}
