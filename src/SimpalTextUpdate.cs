/*
 * Each AddText call makes a new Text object from textPrefab. It right-aligns the line for Arabic
 * and left-aligns it otherwise, then appends it under prefabParent.
 */
using UnityEngine;
using UnityEngine.UI;
public class SimpalTextUpdate : MonoBehaviour {

    public GameObject textPrefab;
    public Transform prefabParent;
    public void AddText(string text)
    {
   
            GameObject ourText = Instantiate<GameObject>(textPrefab);
            ourText.GetComponent<Text>().text = text;
            if (Globals.languageChoosen == "Arabic")
            {
                ourText.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
            }
            else
            {
                ourText.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
            }
            // Passing false keeps the prefab's local layout values instead of its world position.
            ourText.transform.SetParent(prefabParent, false);




    }
}
