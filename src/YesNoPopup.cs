using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question with Yes and No buttons on the game table; the answer goes to the caller's callback
/// (0 = no, 1 = yes).
/// </summary>
public class YesNoPopup : MonoBehaviour
{
	public static YesNoPopup _instance;

	public GameObject popupPanel;
	public Text messageTxt;

	Action<int> callback;

	void Awake()
	{
		_instance = this;
	}

	public void showPopUp(string message, Action<int> callBack)
	{
		callback = callBack;
		messageTxt.text = message;
		popupPanel.SetActive(true);
	}

	public void press_yes()
	{
		answer(1);
	}

	public void press_no()
	{
		answer(0);
	}

	void answer(int status)
	{
		Action<int> toCall = callback;
		DeactivetePopup();
		if (toCall != null)
		{
			toCall(status);
		}
	}

	/// <summary>
	/// Hides the popup without an answer; safe to call when it is not shown.
	/// </summary>
	public void DeactivetePopup()
	{
		callback = null;
		popupPanel.SetActive(false);
	}
}
