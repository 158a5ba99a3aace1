using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; its Start does nothing.
/// </summary>
public class MenuTransition : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
}
