/*
 * Replaces the clouds under this object when it starts. Every existing child is destroyed. Only on
 * devices whose system memory is above Globals.RAMSize is the Clouds prefab loaded from Resources,
 * parented here and stretched to fill this object.
 */
using UnityEngine;

public class CloudAdd : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Debug.Log("SYSTEM MEMORY SIZE >> " + SystemInfo.systemMemorySize);
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < gameObject.transform.childCount; ++i)
        {
            Debug.Log("remove from parent Cloud >>" + gameObject.transform.GetChild(i));
            Destroy(gameObject.transform.GetChild(i).gameObject);
        }

        if (SystemInfo.systemMemorySize > Globals.RAMSize)
        {
            GameObject gObj = null;
            gObj = Resources.Load<GameObject>("myprefab/Clouds");
            gObj = GameObject.Instantiate(gObj);
            gObj.transform.SetParent(this.gameObject.transform);
            gObj.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            gObj.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            gObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {

        }
    }
}
