/*
 * Empty component with no fields or behaviour of its own.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using UnityEngine;
using Random = UnityEngine.Random;

public class PortViewer : MonoBehaviour
{
}
