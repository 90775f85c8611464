/*
 * A Unity component whose Start and Update hooks have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Items;
using Mimenia.SDK.GUI;

public class StorageButton : MonoBehaviour {

    void Start () {

    }

    void Update () {

    }

}
