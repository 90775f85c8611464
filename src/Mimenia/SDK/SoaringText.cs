using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK
{
    /// <summary>
    /// A message that floats up over the scene.
    /// </summary>
    public class SoaringText : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        public static SoaringText instance { get; private set; }

        private void Awake()
        {
            instance = this;
        }

        public void Init(string message)
        {
            text.text = message;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Mode 1: the level to reach first.
        /// </summary>
        public void Init(int level, int mode)
        {
            Init(Language.Get("need_level", level));
        }
    }
}
