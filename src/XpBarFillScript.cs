using UnityEngine;

/// <summary>
/// The XP progress bar of a scene: its fill is widened to the given percent of the full width.
/// </summary>
public class XpBarFillScript : MonoBehaviour {

	public static XpBarFillScript xpBarInstance;

	public RectTransform fillBar;
	public float fullWidth = 300;

	void Awake()
	{
		xpBarInstance = this;
	}

	public void CallXpBar(int percent)
	{
		Debug.Log("XpBar: " + percent);
		fillBar.sizeDelta = new Vector2(fullWidth * percent / 100f, fillBar.sizeDelta.y);
	}
}
