using UnityEngine;

/// <summary>
/// Both methods are empty, so this component has no behaviour of its own.
/// </summary>
public class chatActions : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
