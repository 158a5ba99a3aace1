/*
 * Message popup: setDescriptionTxt sets its text, and ok_press destroys it and unloads unused
 * assets.
 */
using UnityEngine;
using UnityEngine.UI;

public class Msgbox : MonoBehaviour {

	public Text description;

	// Use this for initialization
	void Start () {
		
	}

	public void setDescriptionTxt(string txtDesc)
	{
		description.text = txtDesc;
	}

	public void ok_press()
	{
		Destroy (gameObject);
		Resources.UnloadUnusedAssets ();


	}

}
