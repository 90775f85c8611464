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
    }
}
