/*
 * Spins its object half a degree about Z each frame.
 */
using UnityEngine;

public class StatusCircle : MonoBehaviour {
    private void Update() {
        if (gameObject.activeSelf)
        {
            gameObject.transform.localEulerAngles += new Vector3(0, 0, .5f);
        }
    }
}
