using UnityEngine;

public class Cloud : MonoBehaviour {

	public int slowRate;
	public float speed;
	void Start () {
	}

	void Update () {
		// The cloud moves left by one unit per frame, so its speed depends on the frame rate;
		// slowRate and speed are not used.
		this.gameObject.transform.position = new Vector3 (this.gameObject.transform.position.x - 1.0f, this.gameObject.transform.position.y,this.gameObject.transform.position.z);
	}
}
