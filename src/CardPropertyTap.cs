/*
 * Makes a tap ask GameManager to show the property subset for this card. The listener is added in
 * Start, after Awake has cached the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardPropertyTap : MonoBehaviour 
{
	private bool selected;
	private GameObject me;
	private Button btn;
	private string cardType = string.Empty;
	private string cardColorId = string.Empty;
	
	void Awake()
	{
		me = gameObject; 
		cardType = GetComponent<Cards> ().cardType;
		cardColorId = GetComponent<Cards> ().colorId;
		btn = GetComponent<Button> ();

	}

	void Start()
	{
		btn.onClick.AddListener(() => GameManager._instance.mySubSetPropertyCardShow(me));
	}
}
