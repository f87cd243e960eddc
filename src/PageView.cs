using UnityEngine;

/// <summary>
/// Drags Content along one axis with the finger; with paging it settles on the nearest page
/// when released.
/// </summary>
public class PageView : MonoBehaviour {
	public bool isAble;
	public bool isPage;
	public bool isXAxis;
	public GameObject Content;
	// Page distance in Content's parent space (one screen width on the canvas).
	public float pageSize = 720f;
	public int pageCount = 3;

	private bool isDrag;
	private Vector3 lastMouse;

	void Update() {
		if (!isAble) {
			isDrag = false;
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			isDrag = true;
			lastMouse = Input.mousePosition;
		}
		if (isDrag && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))) {
			// Screen pixels to world, then to the parent's local units.
			Vector3 d = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.ScreenToWorldPoint(lastMouse);
			Vector3 s = Content.transform.parent.lossyScale;
			Vector3 p = Content.transform.localPosition;
			if (isXAxis) {
				p.x += d.x / s.x;
			} else {
				p.y += d.y / s.y;
			}
			Content.transform.localPosition = p;
			lastMouse = Input.mousePosition;
		}
		if (isDrag && Input.GetMouseButtonUp(0)) {
			isDrag = false;
			if (isPage) {
				Vector3 p = Content.transform.localPosition;
				if (isXAxis) {
					p.x = -Page(-p.x) * pageSize;
				} else {
					p.y = -Page(-p.y) * pageSize;
				}
				Content.transform.localPosition = p;
			}
		}
	}

	// The nearest page to a distance along the axis.
	int Page(float distance) {
		int page = Mathf.RoundToInt(distance / pageSize);
		return (int)Mathf.Max(0, Mathf.Min(pageCount - 1, page));
	}
}
