/*
 * On tap, logs and passes this card object and the cardType that Awake read once to
 * GameManager.showCardPanel_level2.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardTap : MonoBehaviour 
{
	private GameObject me;
	private Button btn;
	public Button dummyLargeBtn;
	public LayerMask LayerMask = -5;
	private string cardType = string.Empty;
	
	void Awake()
	{
		me = gameObject; 
		cardType = GetComponent<Cards> ().cardType;
		btn = GetComponent<Button> ();
	}
	
	void Start()
	{
		btn.onClick.AddListener(() =>
		                        {
			Debug.Log ("btn.onClick");
			GameManager._instance.showCardPanel_level2(me,cardType);
		});
	}
}
