/*
 * Scrolls a texture offset on one of the renderer's materials. It runs only while the renderer is
 * visible, and the offset is kept near the range -1 to 1.
 */
using UnityEngine;
using System.Collections;

public class ScrollingUVs : MonoBehaviour {
 
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
    public string textureName = "_MainTex";
 
    Vector2 uvOffset = Vector2.zero;
 
	Renderer renderer;

    void Awake ()
	{
		renderer = GetComponent<Renderer>();
	}

    void OnBecameVisible()
    {
        // Any running loop is stopped before a new one starts, so repeated visibility events never
        // leave two loops adding to the offset. The string form is needed for stopping by name.
        StopCoroutine("UpdateRoutine");
        StartCoroutine("UpdateRoutine");
    }

    void OnBecameInvisible()
    {
        StopCoroutine("UpdateRoutine");
    }

    IEnumerator UpdateRoutine()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            uvOffset += ( uvAnimationRate * Time.deltaTime );
            // Shifting by a whole 2 keeps the offset bounded without changing how a repeating
            // texture looks. For example, 1.02 becomes -0.98.
            if (uvOffset.x > 1.0f)
            {
                uvOffset.x -= 2.0f;
            }
            else if (uvOffset.x < -1.0f)
            {
                uvOffset.x += 2.0f;
            }

            if (uvOffset.y > 1.0f)
            {
                uvOffset.y -= 2.0f;
            }
            else if (uvOffset.y < -1.0f)
            {
                uvOffset.y += 2.0f;
            }

            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
