using UnityEngine;

public class Cloud : MonoBehaviour {

	public int slowRate;
	public float speed;
	void Start () {
	}

	void Update () {
		// The cloud moves left by speed units a second, whatever the frame rate; slowRate is not
		// used.
		this.gameObject.transform.position = new Vector3 (this.gameObject.transform.position.x - speed * Time.deltaTime, this.gameObject.transform.position.y,this.gameObject.transform.position.z);
	}
}
