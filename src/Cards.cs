/*
 * Holds one game card's data (color IDs, value, index) and drives how the card behaves on screen.
 * Start picks the card's sprites by the chosen language. It also wires each assigned action button
 * to the shared ActionCardsLogicLib and GameManager instances, so every handler acts on this
 * card's own GameObject. A double click on a hand card zooms it up and turns off dragging for the
 * whole hand; a later double click shrinks it, and EndOfZooming turns dragging back on.
 * SetPropertyBeforeDestroy and CopyButtonProperty carry button visibility and flip state from a
 * card about to be destroyed to its replacement, and the rotate methods flip a two-color card
 * between color1 and color2.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Timers;

public class Cards : MonoBehaviour {

	//assigned in editor
	public GameObject bonusCardImage;

	//assigned in editor
	public GameObject dualCardRotateBtn;

	//assigned in editor
	public GameObject addWildCardBtn;

	//assigned in editor
	public GameObject moveToDiffSet;

    //this needed for card internal id
	public string colorId = string.Empty;
    //this needed for card category 
    public string cat;

    //this needed for card name
    public string cardName;
    //this needed for card id
    public string id;

    //this needed for card index
    public int indexId;

    //card money value 
    public int eachCardValue;

    //card total money value with all cards are existed in a group
    public int moneyValue;

    //card money value , total 'sum' money value with all cards are existed in a 'set' group
    public int totalSetValue;

    // Rainbowcard check
    public bool isDuelColor;

    // Rotate after change color
    public float angle;

    // theam Arr
    public Sprite[] theamArr;

    /// <summary>
    /// Each button is optional. Start adds a click listener only to the buttons that are assigned,
    /// and closeAllButtons, SetPropertyBeforeDestroy and CopyButtonProperty skip any that are null.
    /// btnChangePositionForSingleColor is wired in Start but none of those three touch it.
    /// </summary>
    public Button btnPay,
                  btnRemove,
                  btnChangePositionForSingleColor,
                  btnReturn,
                  btnPlayNow,
                  btnGiveBackToPropertyPile;

    // self gameobject
    public GameObject me;

    //action card pay
    public string color1 = string.Empty, color2 = string.Empty;
    /// <summary>
    /// Defaults to an empty array rather than null, so matchValues returns an array even when
    /// nothing is assigned in the editor.
    /// </summary>
    public string[] matchArray = new string[] { };

    //different color card value rotate scale
    public float rotateScale = 1.0f;

    //whenever to be do a real copy of this object take bool and paste on new object
    public bool btnPlayBool;
    /// <summary>
    /// SetPropertyBeforeDestroy fills these from the buttons' active states, and they are then
    /// passed to CopyButtonProperty on the replacement card; btnPlayBool belongs to btnPay.
    /// </summary>
    public bool btnRemoveBool, btnReturnBool, btnPlayNowBool, btnGiveBackToPropertyPileBool;

    //count how much times a card clicked for zoom
    public bool isAtivated;
    /// <summary>
    /// True while this card is scaled up. ZoomCards reads it to choose between zooming in and out,
    /// and EndOfZooming and CardZoomMinus clear it.
    /// </summary>
    public bool isCardZoomDone = false;
    /// <summary>
    /// Counts the clicks since the last reset. checkForDoubleClickOnCards zeroes it 0.5 seconds
    /// after a click, so a value of 2 means two clicks inside that window.
    /// </summary>
    int clickNum;

    /// <summary>
    /// Reads and writes colorId directly with no checks; ChildRotate and NoNeedChildRotate change
    /// the same field.
    /// </summary>
    public string ColorId{
        get{
            return colorId;
        }
        set {
            colorId = value;
        }
    }

    public int IndexId
    {
        get
        {
            return indexId;
        }
        set
        {
            indexId = value;
        }
    }

    public string cardType
    {
        get
        {
            return cat;
        }
    }

    public string[] matchValues
    {
        get
        {
            return matchArray;
        }
    }

    public string ID
    {
        get
        {
            return id;
        }
    }

    public int CardValue
    {
        get
        {
            return eachCardValue;
        }
    }

    void Start()
    {
        me = gameObject;
        isCardZoomDone = false;

        // Index 0 of theamArr is the English sprite and index 1 is the sprite for any other
        // language, so theamArr needs at least two entries. The same choice is repeated below for
        // the btnImg and Button children.
        if (Globals.languageChoosen == "English")
        {
           gameObject.GetComponent<Image>().sprite = theamArr[0];

        }
        else
        {
           gameObject.GetComponent<Image>().sprite = theamArr[1];
        }
        

        // Assigleng action card button functionality

        if(btnPay != null)
        {
            // The handlers capture me, which is set at the top of Start, so each one acts on this
            // card's own GameObject.
            btnPay.onClick.AddListener(() => ActionCardsLogicLib._instance.actionCardAddToRentTray(me));
        }
        
        if(btnRemove != null)
        {
           btnRemove.onClick.AddListener(() => ActionCardsLogicLib._instance.removeActionCardFromRentTray(me)); 
        }

        if(btnReturn != null)
        {
            btnReturn.onClick.AddListener(() => ActionCardsLogicLib._instance.removeActionCardFromMoneyPanel(me));
        }

        if(btnPlayNow != null)
        {
            // Moves this card to the action panel for the local player, then broadcasts the card's
            // name as a PlayedActionCard move.
            btnPlayNow.onClick.AddListener(() =>
            {
                Debug.Log("me playnow>>"+me.GetComponent<Cards>().indexId);
	            ActionCardsLogicLib._instance.addCardsToActionPanel(me , GameManager._instance.MyID);

	               GameManager._instance.broadCastUserMoveDetail("PlayedActionCard", me.GetComponent<Cards>().cardName);

            });
        }

        if (btnChangePositionForSingleColor != null)
        {
            // Does the same steps as wildCardPairToOther, but with no confiscation or move-count
            // check, and always on this card itself.
            btnChangePositionForSingleColor.onClick.AddListener(() =>
            {
                GameManager._instance.specialcardObj = me;
                GameManager._instance.specialCardChangingPanel.SetActive(true);
                GameManager._instance.specialCardChangingPanel.GetComponent<RentPanel>().setPostion();
                GameManager._instance.tempSubSetCardsPanel.SetActive(false);
            });
        }

        // give back to propeeeyPile
        if(btnGiveBackToPropertyPile != null)
        {
            btnGiveBackToPropertyPile.onClick.AddListener(()=>
            {
                // The click is ignored unless Globals.actionIsOn is -1.
                if(Globals.actionIsOn != -1) 
                {return;}

                // A merchant deal is checked before a forced deal, and it passes this card's
                // moneyValue along. A forced deal needs both isForcedDeal and
                // Globals.tempForcedDeal. Only when neither applies is the card added to the
                // property pile.
                if (GameManager._instance.isMerchantDeal)
                {
	               Debug.Log("========isMerchantDeal");
	               ActionCardsLogicLib._instance.MerchantDealFunctionality(me, GameManager._instance.MyID,moneyValue);
                    return;
	            }

	            if (GameManager._instance.isForcedDeal && Globals.tempForcedDeal)
	            {
		            Debug.Log("========isForcedDeal");
		            ActionCardsLogicLib._instance.ForcedDealFunctionalityMyPart(me, GameManager._instance.MyID);
                    return;
	            }

                        ActionCardsLogicLib._instance.addCardsToPropertyPile(me, GameManager._instance.MyID);
            });
        }
        
        // The children are looked up by name, so a card without a btnImg or Button child just
        // skips that step.
        Transform t = gameObject.transform.Find("btnImg");
        if (t != null)
        {
            if(Globals.languageChoosen == "English"){
                t.GetComponent<Image>().sprite = me.GetComponent<Cards>().theamArr[0];
            }else{
                t.GetComponent<Image>().sprite = me.GetComponent<Cards>().theamArr[1];
            }
        }

        Transform makeActiveBtn = gameObject.transform.Find("Button");
        if (makeActiveBtn != null)
        {
            if (Globals.languageChoosen == "English")
            {
                makeActiveBtn.GetComponent<Image>().sprite = me.GetComponent<Cards>().theamArr[0];
            }
            else
            {
                makeActiveBtn.GetComponent<Image>().sprite = me.GetComponent<Cards>().theamArr[1];
            }
        }

        //Functionality zoom animation , add event and check for single , double click event
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The position index is taken first, but the zoom runs only for cards in the player's
            // hand; a click on any other card does nothing here.
            int p = GameManager._instance.ReturnPosIndexOfMyHandCards(me);
            if(GameManager._instance.myHandsCards.Contains(me)){
                ZoomCards(p);
            }
        });
    }

    /// <summary>
    /// Opens the special card changing panel with GameManager.specialcardObj set to the card to
    /// change. It does nothing during confiscation or when Globals.tempMoveCount is zero or below.
    /// It acts only on a card in the hand or on one that GameManager.isRotateWildCard accepts.
    /// </summary>
    public void wildCardPairToOther(){

        if(GameManager._instance.isConfiscation){return;}

        if(Globals.tempMoveCount <= 0){return;}

        if(GameManager._instance.myHandsCards.Contains(me) || (GameManager._instance.isRotateWildCard(me)))
        {
            // The placed property card with this card's indexId is used; with none (a card still in
            // the hand), this card itself.
            int index = -1;
            for (int k = 0; k < GameManager._instance.myPropertyCardObjList.Count; k++)
            {
                // Cards are matched by indexId, and the loop stops at the first match, so the
                // first placed card with the same index is chosen.
                if (gameObject.GetComponent<Cards>().indexId == GameManager._instance.myPropertyCardObjList[k].GetComponent<Cards>().indexId)
                {
                    index = k;
                    break;
                }
            }

            GameManager._instance.specialcardObj = index < 0 ? gameObject : GameManager._instance.myPropertyCardObjList[index];
            GameManager._instance.specialCardChangingPanel.SetActive(true);
            GameManager._instance.specialCardChangingPanel.GetComponent<RentPanel>().setPostion();
            GameManager._instance.tempSubSetCardsPanel.SetActive(false);
        }
    }

    // reset buttons animation
    public void closeAllButtons(){
        
        // Hides each assigned action button; btnChangePositionForSingleColor is left as it is.
        if (btnPay != null)
        {
            btnPay.gameObject.SetActive(false);
        }

        if (btnRemove != null)
        {
            btnRemove.gameObject.SetActive(false);
        }


        if (btnReturn != null)
        {
            btnReturn.gameObject.SetActive(false);
        }


        if (btnPlayNow != null)
        {
            btnPlayNow.gameObject.SetActive(false);
        }


        if (btnGiveBackToPropertyPile != null)
        {
            btnGiveBackToPropertyPile.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Saves which action buttons are showing, plus the rotate child's y scale, into this card's
    /// fields before the card is destroyed, so CopyButtonProperty can restore them on the card that
    /// replaces it. A button that is not assigned leaves its field unchanged.
    /// </summary>
    public void SetPropertyBeforeDestroy()
    {
        if (btnPay != null)
        {
            btnPlayBool = btnPay.gameObject.activeSelf;
        }

        if (btnRemove != null)
        {
            btnRemoveBool = btnRemove.gameObject.activeSelf;
        }

        if (btnReturn != null)
        {
            btnReturnBool = btnReturn.gameObject.activeSelf;
        }


        if (btnPlayNow != null)
        {
            btnPlayNowBool = btnPlayNow.gameObject.activeSelf;
        }


        if (btnGiveBackToPropertyPile != null)
        {
            btnGiveBackToPropertyPileBool = btnGiveBackToPropertyPile.gameObject.activeSelf;
        }

        CardPropertyRotateTap cardPropertyRotateTap = gameObject.GetComponent<CardPropertyRotateTap>();
        if(cardPropertyRotateTap != null)
        {
            // Only the y scale is saved, and CopyButtonProperty uses just its sign.
            rotateScale = cardPropertyRotateTap.childObj.transform.localScale.y;
        }

    }

    /// <summary>
    /// this method is copy the button properties whenever  property check to hand card 
    /// </summary>
    /// <param name="btnPlayBool"></param>
    /// <param name="btnRemoveBool"></param>
    /// <param name="btnReturnBool"></param>
    /// <param name="btnPlayNowBool"></param>
    /// <param name="btnGiveBackToPropertyPileBool"></param>
    public void CopyButtonProperty(bool btnPlayBool, bool btnRemoveBool, bool btnReturnBool, bool btnPlayNowBool, bool btnGiveBackToPropertyPileBool, float rotateScale)
    {
        // btnPlayBool drives btnPay; each other flag drives the button with the matching name, and
        // unassigned buttons ignore their flag.
        if (btnPay != null)
        {
            btnPay.gameObject.SetActive(btnPlayBool);
        }

        if (btnRemove != null)
        {
            btnRemove.gameObject.SetActive(btnRemoveBool);
        }


        if (btnReturn != null)
        {
            btnReturn.gameObject.SetActive(btnReturnBool);
        }


        if (btnPlayNow != null)
        {
            btnPlayNow.gameObject.SetActive(btnPlayNowBool);
        }


        if (btnGiveBackToPropertyPile != null)
        {
            btnGiveBackToPropertyPile.gameObject.SetActive(btnGiveBackToPropertyPileBool);
        }

        CardPropertyRotateTap cardPropertyRotateTap = gameObject.GetComponent<CardPropertyRotateTap>();
        if(cardPropertyRotateTap != null)
        {
            // A rotateScale above zero sets the child's scale to (1, 1). Zero or below sets it to
            // (-1, -1), the flipped look; for example, a saved -1 gives (-1, -1). The z scale is
            // kept.
            if(rotateScale > 0)
            {
                Vector3 sc1 = cardPropertyRotateTap.childObj.transform.localScale;
                sc1.y = 1;
                sc1.x = 1;
                cardPropertyRotateTap.childObj.transform.localScale = sc1;
            }
            else{
                Vector3 sc1 = cardPropertyRotateTap.childObj.transform.localScale;
                sc1.y = -1;
                sc1.x = -1;
                cardPropertyRotateTap.childObj.transform.localScale = sc1;
            }
        }
    }

    // hand card zoom functionality
    public void ZoomCards(int i, GameObject card, GameObject[] cardsRealPos,
                          bool isZoomed, int numberOfClick, int yTransform)
    {
        
        // Toggles on isCardZoomDone. The first call scales the card to 1.8 and raises it by
        // yTransform over 0.15 seconds. The next call scales it back to 1 and moves it to
        // cardsRealPos[i], so cardsRealPos needs an entry at index i.
        if (!isCardZoomDone)
        {
            Vector3 positionAbove = new Vector3(card.transform.position.x, card.transform.position.y + yTransform
                                                , card.transform.position.z);
            iTween.ScaleTo(card, iTween.Hash("scale", new Vector3(1.8f, 1.8f, 1.8f),
                                           "easetype", "linear", "time", 0.15f));
            iTween.MoveTo(card, iTween.Hash("position", positionAbove, "easetype", iTween.EaseType.linear, "time", 0.15f));

            isCardZoomDone = true;
            numberOfClick = 0;
        }
        else
        {
            iTween.ScaleTo(card, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f),
                                             "easetype", "linear", "time", 0.15f));
            // iTween calls EndOfZooming on the moving card when the move finishes, so
            // isCardZoomDone is cleared only then, not when the shrink starts.
            iTween.MoveTo(card, iTween.Hash("position", cardsRealPos[i].transform.position, "easetype", iTween.EaseType.linear, "time", 0.15f, "oncomplete", "EndOfZooming"));

            numberOfClick = 0;
        }

    }

    /// <summary>
    /// Turns dragging back on for every hand card that has a DragHandlerForCard, undoing the
    /// disable done on a double click, and clears this card's zoom flag.
    /// </summary>
    public void EndOfZooming()
    {
        for (int i = 0; i < GameManager._instance.myHandsCards.Count; i++)
        {
            var animationScriptobj = GameManager._instance.myHandsCards[i].GetComponent<DragHandlerForCard>();
            if (animationScriptobj)
            {
                animationScriptobj.enabled = true;
            }
            isCardZoomDone = false;
        }
    }
    
    /// <summary>
    /// ZoomCards schedules this through Invoke 0.5 seconds after each click; zeroing clickNum
    /// closes the double-click window.
    /// </summary>
    void checkForDoubleClickOnCards()
    {
        clickNum = 0;
    }
    
    /// <summary>
    /// Moves every card in cards back to scale 1 at cardPos[i], so cardPos must have at least as
    /// many entries as cards. It also sets each card's sibling index to i + 1 and turns its
    /// dragging back on. It clears this card's zoom flag at once, not when the move completes.
    /// </summary>
    private void CardZoomMinus(List<GameObject> cards, bool zoomDone, GameObject[] cardPos)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            iTween.ScaleTo(cards[i], iTween.Hash("scale", new Vector3(1f, 1f, 1f), "easetype", "linear", "time", 0.15f));
            iTween.MoveTo(cards[i], iTween.Hash("position", cardPos[i].transform.position, "easetype", iTween.EaseType.linear,
                                             "time", 0.15f, "oncomplete", "EndOfZoomingAll", "oncompletetarget", cards[i], "oncompleteparams", cards[i]));
            cards[i].transform.SetSiblingIndex(i + 1);

            var animationScriptobj = cards[i].GetComponent<DragHandlerForCard>();
            if (animationScriptobj)
            {
                animationScriptobj.enabled = true;
            }
        }
        isCardZoomDone = false;
    }
    
    /// <summary>
    /// This is the completion target for each card's move in CardZoomMinus, and its body is empty.
    /// </summary>
    public void EndOfZoomingAll(GameObject obj)
    {
        
    }

    //Functionality zoom animation , add event and check for single , double click event
    public void ZoomCards(int i)
    {
        // Each click adds one and schedules a reset 0.5 seconds later. Clicks at 0 and 0.3 seconds
        // make clickNum 2 and trigger the zoom; the reset scheduled by the first click then sets
        // it back to 0 at 0.5 seconds.
        clickNum++;

        // A click on any card other than the last double-clicked one first shrinks every hand card
        // back to its slot.
        if (GameManager._instance.zoomedId != i)
        {
            CardZoomMinus(GameManager._instance.myHandsCards, isCardZoomDone, GameManager._instance.myCardsPosHolder);
        }
        Invoke("checkForDoubleClickOnCards", .5f);

        if (clickNum == 2)
        {
            // Dragging is turned off for the whole hand while a card is zoomed; EndOfZooming or
            // CardZoomMinus turns it back on.
            for (int k = 0; k < GameManager._instance.myHandsCards.Count; k++)
            {
                var animationScriptobj = GameManager._instance.myHandsCards[k].GetComponent<DragHandlerForCard>();
                if (animationScriptobj)
                {
                    animationScriptobj.enabled = false;
                }
            }
            GameManager._instance.zoomedId = i;
            Transform child = GameManager._instance.posHolder.transform;
            // The lift is the posHolder's world y rounded up. With the card at y 100 and posHolder
            // at 42.3, the lift is 43 and the card moves to 143.
            ZoomCards(i, me, GameManager._instance.myCardsPosHolder, isCardZoomDone,
                    clickNum, (int)Mathf.Ceil(child.position.y));
        }
    }

    //card image if two colors are there
    public void ChildRotate()
    {

        if (rotateChild == null)
        {return;}

        // Negating both the x and y scale shows the child turned 180 degrees. Going from a
        // positive y scale, such as (1, 1) to (-1, -1), gives the card color2 and angle 180; going
        // from a negative one gives color1 and angle 0. Either way the special card panel is shown
        // again.
        if (rotateChild.transform.localScale.y > 0)
        {
            Vector3 sc = rotateChild.transform.localScale;
            sc.y = -rotateChild.transform.localScale.y;
            sc.x = -rotateChild.transform.localScale.x;
            rotateChild.transform.localScale = sc;
            me.GetComponent<Cards>().colorId = me.GetComponent<Cards>().color2;
            me.GetComponent<Cards>().angle = 180.0f;
            GameManager._instance.specialCardChangingPanel.SetActive(true);
            GameManager._instance.specialCardChangingPanel.GetComponent<RentPanel>().setPostion();
        }
        else
        {
            Vector3 sc = rotateChild.transform.localScale;
            sc.y = -rotateChild.transform.localScale.y;
            sc.x = -rotateChild.transform.localScale.x;
            rotateChild.transform.localScale = sc;
            me.GetComponent<Cards>().colorId = me.GetComponent<Cards>().color1;
            me.GetComponent<Cards>().angle = 0.0f;
            GameManager._instance.specialCardChangingPanel.SetActive(true);
            GameManager._instance.specialCardChangingPanel.GetComponent<RentPanel>().setPostion();
        }
    }

    /// <summary>
    /// Does the same flip and color switch as ChildRotate, without opening the special card panel;
    /// rotateChild must be assigned before this is called.
    /// </summary>
    public void NoNeedChildRotate()
    {
        if (rotateChild.transform.localScale.y > 0)
        {
            Vector3 sc = rotateChild.transform.localScale;
            sc.y = -rotateChild.transform.localScale.y;
            sc.x = -rotateChild.transform.localScale.x;
            rotateChild.transform.localScale = sc;
            me.GetComponent<Cards>().colorId = me.GetComponent<Cards>().color2;
            me.GetComponent<Cards>().angle = 180.0f;
        }
        else
        {
            Vector3 sc = rotateChild.transform.localScale;
            sc.y = -rotateChild.transform.localScale.y;
            sc.x = -rotateChild.transform.localScale.x;
            rotateChild.transform.localScale = sc;
            me.GetComponent<Cards>().colorId = me.GetComponent<Cards>().color1;
            me.GetComponent<Cards>().angle = 0.0f;
        }
    }

    /// <summary>
    /// The child image that the rotate methods flip; ChildRotate returns early when it is null.
    /// </summary>
    public GameObject rotateChild;
}
