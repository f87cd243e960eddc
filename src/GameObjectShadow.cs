/*
 * Gives this object's sprite a black copy drawn as a child, shifted by position and faded by
 * alpha. Refresh can run again after a change, and it reuses the existing child and renderer.
 */
using UnityEngine;

public class GameObjectShadow : MonoBehaviour {
    public Vector3 position;
    public float alpha;
    GameObject shadow;
	
	// Use this for initialization
	void Start () {
        Refresh();
	}

    public void Refresh()
    {
        Sprite sp = gameObject.GetComponent<SpriteRenderer>().sprite;
        if (shadow == null)
        {
            shadow = new GameObject("shadow");
        }
        shadow.transform.parent = gameObject.transform;
        shadow.transform.localPosition = position;
        // The child turns with this object already.
        shadow.transform.localRotation = Quaternion.identity;
        if (shadow.GetComponent<SpriteRenderer>() == null)
        {
            shadow.AddComponent<SpriteRenderer>();
        }
        shadow.GetComponent<SpriteRenderer>().sprite = sp;
        // An alpha of 0.5 gives half-transparent black, since the RGB values are zero.
        shadow.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, alpha);
    }
}
