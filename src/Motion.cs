using UnityEngine;

/// <summary>
/// The tutorial's pointing finger: taps up and down where it is put, glides to a new spot.
/// The tap moves the finger by the change of its offset each frame, so moves made by others
/// (iTween) still add up.
/// </summary>
public class Motion : MonoBehaviour {
	// Depth of a tap, in local units.
	public float tapDistance = 0.2f;
	// Taps per second.
	public float tapSpeed = 1.5f;
	// Seconds the glide to a new spot takes.
	public float moveTime = 0.5f;

	private bool isPlay;
	private float t;
	private float lastOffset;
	private float moveLeft;
	private Vector3 from;
	private Vector3 to;

	public void SetStartPos(Vector2 p) {
		transform.localPosition = new Vector3(p.x, p.y, transform.localPosition.z);
		isPlay = true;
		moveLeft = 0;
		t = 0;
		lastOffset = 0;
	}

	public void SetNewPos(Vector2 p) {
		from = transform.localPosition;
		to = new Vector3(p.x, p.y, from.z);
		moveLeft = moveTime;
	}

	public void DestorySelf() {
		// The caller fades the finger out over 1 second first.
		Invoke("destroySelf", 1f);
	}

	private void destroySelf() {
		Destroy(gameObject);
	}

	void Update() {
		if (!isPlay) {
			return;
		}
		if (moveLeft > 0) {
			moveLeft -= Time.deltaTime;
			transform.localPosition = Vector3.Lerp(from, to, Mathf.Clamp01(1 - moveLeft / moveTime));
			t = 0;
			lastOffset = 0;
			return;
		}
		t += Time.deltaTime;
		float offset = Mathf.Abs(Mathf.Sin(t * tapSpeed * Mathf.PI)) * tapDistance;
		transform.localPosition -= new Vector3(0, offset - lastOffset, 0);
		lastOffset = offset;
	}
}
