using UnityEngine;

/// <summary>
/// Component with no behaviour. Both Unity callbacks are empty.
/// </summary>
public class MovieShow : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
