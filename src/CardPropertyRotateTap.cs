/*
 * Flips a property card between its two colours by negating a child's x and y scale, which turns
 * the image 180 degrees. press_rotate records the chosen colour and angle on the card's Cards
 * component. For a card outside the player's hand, it also opens the special card panel and
 * broadcasts the move. rotate_180 and rotate_0 set the flip directly, and Start picks the child's
 * sprite from the chosen language.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardPropertyRotateTap : MonoBehaviour 
{
	private GameObject me;
	private Button btn;
	private string cardType = string.Empty;

	private int btnClickCount;
	public GameObject childObj;
	void Awake()
	{	
		me = gameObject; 
		cardType = GetComponent<Cards> ().cardType;
		btn = GetComponent<Button> ();

	}

	void Start()
	{
		if (Globals.languageChoosen == "English") {
			childObj.GetComponent<Image> ().sprite = me.GetComponent<Cards> ().theamArr [0];
		} else {
			childObj.GetComponent<Image> ().sprite = me.GetComponent<Cards> ().theamArr [1];
		}
	}

	public void press_rotate(GameObject rotateChild){

		// Does nothing when no moves are left, during a confiscation, or when the card is neither
		// in hand nor accepted by isRotateWildCard.
		if(Globals.tempMoveCount <=0)
		{
			return;
		}
		if(GameManager._instance.isConfiscation == true)
		{
			return;
		}
		if(GameManager._instance.myHandsCards.Contains(me) == false && GameManager._instance.isRotateWildCard (me) == false)
		{
			return;
		}

		

		// A positive y scale means the child is upright now, so it turns to color2 and angle 180.
		// Otherwise it turns back to color1 and angle 0.
		if (rotateChild.transform.localScale.y > 0) {

			Vector3 temp = rotateChild.transform.localScale;
			temp.y = -(rotateChild.transform.localScale.y);
			temp.x = -(rotateChild.transform.localScale.x);
			rotateChild.transform.localScale = temp;
			me.GetComponent<Cards> ().colorId = me.GetComponent<Cards> ().color2;
			me.GetComponent<Cards> ().angle = 180;
			if (GameManager._instance.myHandsCards.Contains(me)) 
			{
				Debug.Log ("pressrotate if part");
			} 
			else 
			{
				GameManager._instance.specialcardObj = me;
				GameManager._instance.specialCardChangingPanel.SetActive(true);
				GameManager._instance.specialCardChangingPanel.GetComponent<RentPanel>().setPostion();
				GameManager._instance.tempSubSetCardsPanel.SetActive(false);
				GameManager._instance.broadCastUserMoveDetail("CardRotate",me.GetComponent<Cards>().cardName);
			}
		} 
		else 
		{
			Vector3 temp = rotateChild.transform.localScale;
			temp.y = -1 * (rotateChild.transform.localScale.y);
			temp.x = -1 * (rotateChild.transform.localScale.x);
			rotateChild.transform.localScale = temp;
			me.GetComponent<Cards> ().colorId = me.GetComponent<Cards> ().color1;
			me.GetComponent<Cards> ().angle = 0;
			if (GameManager._instance.myHandsCards.Contains(me)) 
			{
				Debug.Log ("pressrotate else part");
			} 
			else 
			{
				GameManager._instance.specialcardObj = me;
				GameManager._instance.specialCardChangingPanel.SetActive(true);
				GameManager._instance.specialCardChangingPanel.GetComponent<RentPanel>().setPostion();
				GameManager._instance.tempSubSetCardsPanel.SetActive(false);
				
				GameManager._instance.broadCastUserMoveDetail("CardRotate",me.GetComponent<Cards>().cardName);
			}
		}
		Invoke ("checkForDblClick", 2.0f);
	}

	/// <summary>
	/// Sets the child's scale to exactly -1 on x and y, dropping any other magnitude. The card's
	/// colorId and angle are left unchanged.
	/// </summary>
	public void rotate_180()
	{
		Vector3 tempo = childObj.transform.localScale;
		tempo.y = -1;
		tempo.x = -1;
		childObj.transform.localScale = tempo;	}

	public void rotate_0 ()
	{
		Vector3 tempo = childObj.transform.localScale;
		tempo.y = 1;
		tempo.x = 1;
		childObj.transform.localScale = tempo;
	}

	void checkForDblClick(){
		btnClickCount = 0;
	}
}
