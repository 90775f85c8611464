using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of elements: copies of its first child, the template.
/// </summary>
public class GroupLayoutPool : MonoBehaviour
{
    private readonly List<GameObject> elements = new List<GameObject>();

    /// <summary>
    /// Hides every element.
    /// </summary>
    public void Clear()
    {
        elements.ForEach(e => e.SetActive(false));
    }

    /// <summary>
    /// The element at index, shown; copies of the template are made as needed.
    /// </summary>
    public GameObject getElement(int index)
    {
        while (elements.Count <= index)
            elements.Add(Instantiate(transform.GetChild(0).gameObject, transform));
        elements[index].SetActive(true);
        return elements[index];
    }
}
