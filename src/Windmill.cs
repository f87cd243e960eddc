using UnityEngine;

/// <summary>
/// Turns the windmill behind a unit's value while it plays.
/// </summary>
public class Windmill : MonoBehaviour {
	// Degrees per second.
	public float speed = 90f;

	private bool isPlay;

	public void Play() {
		isPlay = true;
	}

	public void Stop() {
		isPlay = false;
	}

	public void angleValue(int a) {
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, a);
	}

	void Update() {
		if (isPlay) {
			transform.localEulerAngles += new Vector3(0, 0, speed * Time.deltaTime);
		}
	}
}
