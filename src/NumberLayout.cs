using UnityEngine;

/// <summary>
/// Shows a number with digit sprites: the first digit on the object's own SpriteRenderer,
/// further digits on child objects "digit1", "digit2"... placed to its right.
/// </summary>
public class NumberLayout : MonoBehaviour {
	// The ten digit sprites, 0 to 9.
	public Sprite[] digits;
	// Distance between neighbouring digits, in local units.
	public float spacing = 0.4f;

	public void SetNumber(int number) {
		string s = number.ToString();
		GetComponent<SpriteRenderer>().sprite = digits[s[0] - '0'];
		for (int i = 1; i < s.Length; i++) {
			Digit(i).sprite = digits[s[i] - '0'];
			Digit(i).gameObject.SetActive(true);
		}
		// Digits left from a longer number are hidden, kept for reuse.
		for (int i = s.Length; transform.Find("digit" + i) != null; i++) {
			transform.Find("digit" + i).gameObject.SetActive(false);
		}
	}

	public void SetColor(Color c) {
		GetComponent<SpriteRenderer>().color = c;
		for (int i = 1; transform.Find("digit" + i) != null; i++) {
			transform.Find("digit" + i).GetComponent<SpriteRenderer>().color = c;
		}
	}

	public void SetScale(float f) {
		transform.localScale = new Vector3(f, f, 1);
	}

	// The renderer of digit i, made on first use.
	SpriteRenderer Digit(int i) {
		Transform t = transform.Find("digit" + i);
		if (t == null) {
			GameObject go = new GameObject("digit" + i);
			go.AddComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(i * spacing, 0, 0);
			go.transform.localScale = Vector3.one;
			t = go.transform;
		}
		return t.GetComponent<SpriteRenderer>();
	}
}
