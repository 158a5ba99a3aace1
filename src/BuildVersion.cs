/*
 * Shows a fixed build label in buildText once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildVersion : MonoBehaviour
{
	public Text buildText;

	void Start ()
	{
		buildText.text = "27_April_2017_AV2";
	}
}
