using UnityEngine;

public class AnimationDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Destroys the whole GameObject, not just this component.
	/// </summary>
	public void Destroy()
	{
		Destroy (gameObject);
		
	}
}
