/*
 * Pulses three dots by setting each one's scale to the cosine of a shared clock, each later dot
 * lagging by half a radian.
 */
using UnityEngine;

public class LoadingDotMotion : MonoBehaviour {
	public GameObject dot0;
	public GameObject dot1;
	public GameObject dot2;
	
	private float t; 
	
	// Update is called once per frame
	void Update () {
		if(gameObject.activeSelf){
	        // At 2 radians per second a cycle takes about 3.14 seconds; negative cosines mirror
	        // each dot.
	        t += Time.deltaTime * 2; 
	        var scale = Mathf.Cos(t);
	        dot0.transform.localScale = new Vector3(scale , scale , 1);
	        
	        scale = Mathf.Cos(t + 0.5f);
	        dot1.transform.localScale = new Vector3(scale , scale , 1);
	        
	        scale = Mathf.Cos(t + 1.0f);
	        dot2.transform.localScale = new Vector3(scale , scale , 1);
	    }
	}
}
