using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// A GUI element of kind T; Opened is the one of its kind open now.
    /// </summary>
    public class GUIElement<T> : MonoBehaviour where T : GUIElement<T>
    {
        public static T Opened { get; private set; }

        /// <summary>
        /// Sets the element up; the scene calls it once.
        /// </summary>
        public virtual void Init()
        {
        }

        protected void MarkOpened()
        {
            Opened = (T)this;
        }

        protected void MarkClosed()
        {
            if (Opened == this)
                Opened = null;
        }
    }
}
