/*
 * Shows popups with the player's own property and cash cards and with an opponent's cash and
 * property cards, opening each one with iTween scale animations behind a cover. Start records the
 * resting position of every card in four lists, and each position list is read by the same index
 * as its card list. A double tap zooms a card to twice its size and lifts it. All card sets share
 * one isCardZoomDone flag and one clickNum counter, so a close press first un-zooms cards and only
 * a press with nothing zoomed closes the popup. PlaceMyCards animates back-face cards into hand
 * slots and swaps in the real cards as each one arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class Game : MonoBehaviour
{
    public GameObject[] opp_cash_panelArr;
    public GameObject[] opp_propertycard_panelArr;
    public GameObject opp_cash_panel;
    public GameObject opp_propertycard_panel;
    public GameObject opp_propertycard_type_panel;
    public GameObject showMyCardPopup;
    public GameObject myPropertyCardHolder;
    public GameObject myActionCardHolder;
    public GameObject posHolderForAnimation;
    public GameObject[] dummyBackCard;
    public GameObject cover;
    public List<GameObject> myCards;
    public List<Vector3> myHandCardPos;
    public float animationDelay = 0;
    public float animationDuration = 0;
    public GameObject myCardHolder;
    /// <summary>
    /// Tap counter shared by every Zoom method; checkForDoubleClickOnCards resets it to 0.
    /// </summary>
    int clickNum = 0;
    /// <summary>
    /// One zoom flag for all card lists. ZoomCards sets it and CardZoomMinus clears it.
    /// </summary>
    bool isCardZoomDone = false;
    int prevI;
	public static Game _instance;
    #region cash vars
    int clickNumCash = 0;
    int prevICash;
    public List<GameObject> myCardsCash;
    public List<Vector3> myHandCardPosCash;
    #endregion


    #region display property cards

    int clickNumProperty = 0;
    int prevIProperty;
    public List<GameObject> myCardsProperty;
    public List<Vector3> myHandCardPosProperty;

    #endregion

    #region display opponent property cards

    int clickNumOppProperty = 0;
    int prevIOppProperty;
    public List<GameObject> myCardsOppProperty;
    public List<Vector3> myHandCardPosOppProperty;

    #endregion

    #region display opponent Cash cards

    int clickNumOppCash = 0;
    int prevIOppCash;
    public List<GameObject> myCardsOppCash;
    public List<Vector3> myHandCardPosOppCash;

    #endregion

    void Start()
    {
		_instance = this;
        // Uses the length of opp_cash_panelArr for both arrays, so opp_propertycard_panelArr needs
        // at least as many entries.
        for (int i = 0; i < opp_cash_panelArr.Length; i++)
        {
            opp_cash_panelArr[i].SetActive(false);
            opp_propertycard_panelArr[i].SetActive(false);
        }

        // These timing values replace any values set in the Inspector.
        animationDelay = 0.1f;
        animationDuration = 0.15f;


        //cash
        for (int i = 0; i < myCardsCash.Count; i++)
        {
            // Positions are captured only here, so the card layout must be final when Start runs.
            // These are the targets that CardZoomMinus returns cards to.
            myHandCardPosCash.Add(myCardsCash[i].transform.position);
        }

        //displaying my property cards
        for (int i = 0; i < myCardsProperty.Count; i++)
        {
            myHandCardPosProperty.Add(myCardsProperty[i].transform.position);
        }
        //Opponent Property Cards
        for (int i = 0; i < myCardsOppProperty.Count; i++)
        {
            myHandCardPosOppProperty.Add(myCardsOppProperty[i].transform.position);
        }

        //Opponent Cash Cards
        for (int i = 0; i < myCardsOppCash.Count; i++)
        {
            myHandCardPosOppCash.Add(myCardsOppCash[i].transform.position);
        }



    }
    void resultWin()
    {
        SceneManager.LoadScene("Win");
    }
    void resultLost()
    {
        SceneManager.LoadScene("Lost");
    }
    /// <summary>
    /// While a card is zoomed, the first press only un-zooms the opponent cash cards. The next
    /// press hides the cover and both opponent panels.
    /// </summary>
    public void press_oponent__AllPanel_close()
    {
        if (!isCardZoomDone)
        {
            cover.SetActive(false);
            opp_cash_panel.SetActive(false);
            opp_propertycard_panel.SetActive(false);
        }
        else
        {
            //managing hand position
            CardZoomMinus(myCardsOppCash, isCardZoomDone, myHandCardPosOppCash);
        }

    }
    public void press_oponent__PropertyTypePanel_close()
    {
        if (!isCardZoomDone)
        {
            cover.SetActive(false);
            opp_propertycard_type_panel.SetActive(false);
        }
        else
        {
            //managing hand position
            CardZoomMinus(myCardsOppProperty, isCardZoomDone, myHandCardPosOppProperty);
        }

    }
    public void Show_oponent__PropertyTypePanel()
    {
        cover.SetActive(true);
        opp_propertycard_type_panel.SetActive(true);
    }
    /// <summary>
    /// A PlayerId from 1 to 4 shows panel PlayerId - 1. Any other value leaves every panel hidden.
    /// </summary>
    public void press_oponent_cash_info(int PlayerId)
    {
        cover.SetActive(true);
        opp_cash_panel.SetActive(true);
        opp_cash_panel.transform.localScale = new Vector3(0, 0, 0);
        // Tweening from zero scale to zero scale over 0.15 seconds only delays the call to
        // EndOfAnim, which grows the panel to full size.
        iTween.ScaleTo(opp_cash_panel, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", "linear", "time", 0.15f, "oncomplete", "EndOfAnim", "oncompletetarget", this.gameObject, "oncompleteparams", opp_cash_panel));
        //check which player is this
        for (int i = 0; i < opp_cash_panelArr.Length; i++)
        {
            opp_cash_panelArr[i].SetActive(false);
        }
        if (PlayerId == 1)
        {
            opp_cash_panelArr[0].SetActive(true);
        }
        else if (PlayerId == 2)
        {
            opp_cash_panelArr[1].SetActive(true);
        }
        else if (PlayerId == 3)
        {
            opp_cash_panelArr[2].SetActive(true);
        }
        else if (PlayerId == 4)
        {
            opp_cash_panelArr[3].SetActive(true);
        }
    }
    /// <summary>
    /// Resets isCardZoomDone without moving any cards; EndOfAnim then returns both the property and
    /// cash cards to their stored positions.
    /// </summary>
    public void showMyPropertyCard()
    {
        cover.SetActive(true);
        showMyCardPopup.transform.localScale = new Vector3(0, 0, 0);
        showMyCardPopup.SetActive(true);
        myPropertyCardHolder.SetActive(true);
        myActionCardHolder.SetActive(false);
        isCardZoomDone = false;



        iTween.ScaleTo(showMyCardPopup, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", "linear", "time", 0.15f, "oncomplete", "EndOfAnim", "oncompletetarget", this.gameObject, "oncompleteparams", showMyCardPopup));
    }
    public void showMyMoneyCard()
    {
        cover.SetActive(true);
        showMyCardPopup.transform.localScale = new Vector3(0, 0, 0);
        showMyCardPopup.SetActive(true);
        myPropertyCardHolder.SetActive(false);
        myActionCardHolder.SetActive(true);
        isCardZoomDone = false;

        iTween.ScaleTo(showMyCardPopup, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", "linear", "time", 0.15f, "oncomplete", "EndOfAnim", "oncompletetarget", this.gameObject, "oncompleteparams", showMyCardPopup));
    }
    /// <summary>
    /// Same two-step close as the opponent panels, but it un-zooms both the property list and the
    /// cash list.
    /// </summary>
    public void press_close_myShowCards()
    {
        if (!isCardZoomDone)
        {
            cover.SetActive(false);
            showMyCardPopup.SetActive(false);
            myPropertyCardHolder.SetActive(false);
            myActionCardHolder.SetActive(false);
        }
        else if (isCardZoomDone)
        {



            CardZoomMinus(myCardsProperty, isCardZoomDone, myHandCardPosProperty);
            CardZoomMinus(myCardsCash, isCardZoomDone, myHandCardPosCash);
        }


    }
    /// <summary>
    /// Stores the positions of myCards, not of cards, for each index of cards, appending on every
    /// call, so myCards needs at least cards.Count entries. Each dummyBackCard[i] flies to
    /// myHandCardPos[i] after a delay of animDelay * i, so with animDelay 0.1 the fourth card
    /// starts at 0.3 seconds. myHandCardPos must hold dummyBackCard.Length entries.
    /// </summary>
    public void PlaceMyCards(List<GameObject> cards, GameObject comingFromObj, float animduration, float animDelay)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            myHandCardPos.Add(myCards[i].transform.position);
            cards[i].SetActive(false);

        }
        for (int i = 0; i < dummyBackCard.Length; i++)
        {
            iTween.MoveTo(dummyBackCard[i], iTween.Hash("position", myHandCardPos[i], "easetype", iTween.EaseType.linear, "time", animduration, "delay", animDelay * i, "oncomplete", "placeMyCardsOnComplete", "oncompletetarget", this.gameObject, "oncompleteparams", i));

        }
    }
    /// <summary>
    /// iTween passes the card index as the oncomplete parameter, and the back card at that index is
    /// swapped for the real one.
    /// </summary>
    public void placeMyCardsOnComplete(int ite)
    {
        Debug.Log(ite);
        dummyBackCard[ite].SetActive(false);
        myCards[ite].SetActive(true);
    }
    /// <summary>
    /// Second stage of opening a popup: grows obj to full scale and resets any zoomed property or
    /// cash cards.
    /// </summary>
    public void EndOfAnim(GameObject obj)
    {
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(1, 1, 1), "easetype", "linear", "time", 0.15f));

        //managing hand position
        CardZoomMinus(myCardsProperty, isCardZoomDone, myHandCardPosProperty);
        CardZoomMinus(myCardsCash, isCardZoomDone, myHandCardPosCash);
    }
    /// <summary>
    /// The branch depends on the shared isCardZoomDone field. Zooming makes the card the last
    /// sibling so it draws on top, doubles its scale and lifts it by yTransform units. Unzooming
    /// restores the scale, the stored position cardsRealPos[i] and sibling index i + 1; for
    /// example, the card at index 2 returns to sibling index 3.
    /// </summary>
    public void ZoomCards(int i, int prev, GameObject holder, List<GameObject> cards, List<Vector3> cardsRealPos, bool isZoomed, int numberOfClick, int yTransform)
    {
        if (!isCardZoomDone)
        {
            cards[i].transform.SetSiblingIndex(9999);
           
            Vector3 pos = new Vector3(cards[i].transform.position.x, cards[i].transform.position.y + yTransform, cards[i].transform.position.z);
            
            iTween.ScaleTo(cards[i], iTween.Hash("scale", new Vector3(2, 2, 2), "easetype", "linear", "time", 0.15f));
            iTween.MoveTo(cards[i], iTween.Hash("position", pos, "easetype", iTween.EaseType.linear, "time", 0.15f));
			
            isCardZoomDone = true;
            numberOfClick = 0;
        }
        else
        {
            iTween.ScaleTo(cards[i], iTween.Hash("scale", new Vector3(1, 1, 1), "easetype", "linear", "time", 0.15f));
            iTween.MoveTo(cards[i], iTween.Hash("position", cardsRealPos[i], "easetype", iTween.EaseType.linear, "time", 0.15f));
            cards[i].transform.SetSiblingIndex(i + 1);
            isCardZoomDone = false;
            numberOfClick = 0;
        }


    }



    void checkForDoubleClickOnCards()
    {
        clickNum = 0;
    }



    /// <summary>
    /// cardPos needs at least cards.Count entries. Clears isCardZoomDone even when the zoomed card
    /// belongs to another list.
    /// </summary>
    void CardZoomMinus(List<GameObject> cards, bool zoomDone, List<Vector3> cardPos)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            iTween.ScaleTo(cards[i], iTween.Hash("scale", new Vector3(1, 1, 1), "easetype", "linear", "time", 0.15f));
            iTween.MoveTo(cards[i], iTween.Hash("position", cardPos[i], "easetype", iTween.EaseType.linear, "time", 0.15f));
            cards[i].transform.SetSiblingIndex(i + 1);
        }
        isCardZoomDone = false;
    }

    #region my cash zoom

    /// <summary>
    /// Each tap raises clickNum and schedules a reset 0.5 seconds later, so two taps inside that
    /// window reach 2 and toggle zoom on card i. A third tap before the reset makes 3 and does
    /// nothing. Tapping a card other than the last zoomed one first resets all cash cards.
    /// </summary>
    public void ZoomMyCashCards(int i)
    {
        clickNum++;

        //managing hand position
        if (prevICash != i)
        {
            CardZoomMinus(myCardsCash, isCardZoomDone, myHandCardPosCash);
        }

        Invoke("checkForDoubleClickOnCards", 0.5f);

        if (clickNum == 2)
        {
            // prevICash changes only on a double tap.
            prevICash = i;
            ZoomCards(i, prevICash, myActionCardHolder, myCardsCash, myHandCardPosCash, isCardZoomDone, clickNum, 100);

        }
    }
    #endregion

    /// <summary>
    /// Same double-tap handling, for the hand cards in myCards.
    /// </summary>
    public void ZoomMyPropertyCards(int i)
    {
        clickNum++;

        //managing hand position
        if (prevI != i)
        {
            CardZoomMinus(myCards, isCardZoomDone, myHandCardPos);
        }

        Invoke("checkForDoubleClickOnCards", 0.5f);

        if (clickNum == 2)
        {
            prevI = i;
            ZoomCards(i, prevI, myCardHolder, myCards, myHandCardPos, isCardZoomDone, clickNum, 100);

        }
    }


    #region display my property cards
    /// <summary>
    /// Same handling for the property cards in the own-cards popup.
    /// </summary>
    public void ZoomMyDisplayCards(int i)
    {
        clickNum++;
        Debug.Log("zoom My display cards: " + i + " //// " + clickNum);
        //managing hand position
        if (prevIProperty != i)
        {
            CardZoomMinus(myCardsProperty, isCardZoomDone, myHandCardPosProperty);
        }

        Invoke("checkForDoubleClickOnCards", 0.5f);

        if (clickNum == 2)
        {
            prevIProperty = i;
            ZoomCards(i, prevIProperty, myPropertyCardHolder, myCardsProperty, myHandCardPosProperty, isCardZoomDone, clickNum, 100);

        }
    }
    #endregion

    #region display opponent cash 
    /// <summary>
    /// Same handling for the opponent cash list, but a zoomed card is lifted only 25 units.
    /// </summary>
    public void ZoomOppCashCards(int i)
    {
        clickNum++;
        Debug.Log("zoom My display cards: " + i + " //// " + clickNumOppProperty);
        //managing hand position

        if (prevIOppCash != i)
        {
            CardZoomMinus(myCardsOppCash, isCardZoomDone, myHandCardPosOppCash);
        }

        Invoke("checkForDoubleClickOnCards", 0.5f);

        if (clickNum == 2)
        {
            prevIOppCash = i;
            ZoomCards(i, prevIOppCash, opp_cash_panel, myCardsOppCash, myHandCardPosOppCash, isCardZoomDone, clickNum, 25);

        }
    }
    #endregion

    #region display opponent property 
    /// <summary>
    /// Same handling for the opponent property list, with a 50-unit lift.
    /// </summary>
    public void ZoomOppPropertyCards(int i)
    {
        clickNum++;
        Debug.Log("zoom My display cards: " + i + " //// " + clickNumOppProperty);
        //managing hand position

        if (prevIOppProperty != i)
        {
            CardZoomMinus(myCardsOppProperty, isCardZoomDone, myHandCardPosOppProperty);
        }

        Invoke("checkForDoubleClickOnCards", 0.5f);

        if (clickNum == 2)
        {
            prevIOppProperty = i;
            ZoomCards(i, prevIOppProperty, opp_propertycard_type_panel, myCardsOppProperty, myHandCardPosOppProperty, isCardZoomDone, clickNum, 50);

        }
    }
    #endregion

}
