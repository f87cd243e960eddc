/*
 * Sprite that is flattened onto z 0 when it starts and, when fall runs, drifts down along a random
 * three-point curve over two seconds while iTween shrinks it to nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flower : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.position = new Vector3(transform.position.x, transform.position.y, 0);
	}

	void fall ()
	{
		List<Vector3> path = new List<Vector3>();
		path.Add(this.gameObject.transform.position);
		// Each leg drops 1 to 4 and then 1 to 5 units while drifting right.
		Vector3 next = this.gameObject.transform.position + new Vector3(Random.value*1.5f, -1f + -Random.value * 3f, 0f);
		path.Add(next);
		path.Add(next + new Vector3(2f+Random.value * 2f, -1f + -Random.value * 4f, 0f));
		iTween.MoveTo(this.gameObject, iTween.Hash("path", path.ToArray(),
		                                           "time", 2f,
		                                           "easetype", iTween.EaseType.easeOutQuad,
		                                           "movetopath", true));
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.zero, "time", 2f));
	}
}
