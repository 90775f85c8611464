/*
 * Holds an ordered array of node transforms and exposes the world position of each node by index,
 * the node count and a new array with the nodes in reverse order.
 */
using UnityEngine;

public class BezierPath : MonoBehaviour
{
    public Transform[] nodes;

    public Vector3 this[int index] {
        get { return nodes[index].position; }
    }

    public int count {
        get { return nodes.Length; }
    }

    public Transform[] reverseNodes {
        get {
            var array = new Transform[nodes.Length];
            for (int i = 0; i < nodes.Length; i++) {
                array[i] = nodes[nodes.Length - 1 - i];
            }
            return array;
        }

    }
}
