/*
 * Keeps one card's number and sprite. SetCardValue stores the number and sets the sprite. ShowCard
 * then reveals the number as text and applies that sprite, so it should run after SetCardValue.
 */
using UnityEngine;

public class CardProperty : MonoBehaviour {

	public int CardNumber ;
	public Sprite[] AllCards ;

	public Sprite CardValueImage;

	public GameObject CardImage ;
	public GameObject CardText ;
	// Use this for initialization
	void Start () {
		CardText.SetActive (false);
	}
	
	public void SetCardValue(int cardnumber)
	{
		CardNumber = cardnumber ;
		SetCardValueSprite();
	}
	public void SetCardValueSprite()
	{
		CardValueImage = AllCards [0];
	
	}

	public void ShowCard()
	{
		// The text object was hidden in Start, so the number stays invisible until this call.
		CardText.SetActive(true);
		CardText.GetComponent<TextMesh> ().text = CardNumber.ToString();
		CardImage.GetComponent<SpriteRenderer> ().sprite = CardValueImage;
	}

}
