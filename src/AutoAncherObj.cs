/*
 * On start, moves alignObj to x = offsetX, keeping y and z, but only when the display resolution
 * is 1024x768 or 2048x1536.
 */
using UnityEngine;

public class AutoAncherObj : MonoBehaviour
{
	public GameObject alignObj;
	public float offsetX;

	void Start () {

		if(Screen.currentResolution.width == 1024 && Screen.currentResolution.height== 768||
		   Screen.currentResolution.width == 2048 && Screen.currentResolution.height== 1536){
			alignObj.transform.position = new Vector3(offsetX,alignObj.transform.position.y,alignObj.transform.position.z);
		}
	}
}
