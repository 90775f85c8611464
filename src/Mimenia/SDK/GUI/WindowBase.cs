using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// A window: an object kept inactive until Open shows it; Close hides it.
    /// </summary>
    public class WindowBase : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Shows the window, then OnShow.
        /// </summary>
        public virtual void Open()
        {
            gameObject.SetActive(true);
            OnShow();
        }

        /// <summary>
        /// BeforeClose and OnHide, then hides the window.
        /// </summary>
        public void Close()
        {
            BeforeClose();
            OnHide();
            gameObject.SetActive(false);
        }

        protected virtual void BeforeClose()
        {
        }

        /// <summary>
        /// The window was shown: add the buttons' listeners here.
        /// </summary>
        public virtual void OnShow()
        {
        }

        /// <summary>
        /// The window is being hidden: remove them here.
        /// </summary>
        public virtual void OnHide()
        {
        }
    }
}
