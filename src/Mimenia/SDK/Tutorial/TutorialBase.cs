using System;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// A tutorial of the scene, led stage by stage.
    /// </summary>
    public class TutorialBase : MonoBehaviour
    {
        /// <summary>
        /// Any tutorial went on: the tutorial and its step.
        /// </summary>
        public static event Action<TutorialBase, int> OnGlobalContinueEvent;

        /// <summary>
        /// The stage shown now, or null.
        /// </summary>
        public GameObject Stage;
    }
}
