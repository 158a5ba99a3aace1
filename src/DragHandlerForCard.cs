/*
 * Lets a hand card be dragged by the pointer and dropped on one of three trigger areas: the
 * property area (HitAreaP), the bank ("M") or the action area. The drag callbacks record the start
 * position, show the drop areas and move the card. OnTriggerStay2D acts once the mouse button is
 * released while the card overlaps an area, and hands the card to GameManager or
 * ActionCardsLogicLib. A card that no handler accepts goes back to startPosition, and isMouseDown
 * tells OnEndDrag whether a drop zone has already taken the card.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class DragHandlerForCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Static, so every card using this class shares one reference.
    /// </summary>
    public static GameObject itemBeingDragged;
    Vector3 startPosition;
    GameObject me;
    bool isMouseDown = false;
    string cardType = string.Empty;
    string cardName = string.Empty;

    /// <summary>
    /// Caches the type and name from the Cards component on the same object. A card with an empty
    /// cardType is never placed by the trigger handler.
    /// </summary>
    void Start()
    {
        me = this.gameObject;
        cardType = this.GetComponent<Cards>().cardType;
        cardName = this.GetComponent<Cards>().cardName;
    }

    /// <summary>
    /// Runs on each physics step while the card overlaps another collider. The
    /// !Input.GetMouseButton(0) tests make each branch act only after the button is up. Nothing
    /// happens when no moves remain, during confiscation or while the card is zoomed.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        if (Globals.tempMoveCount <= 0)
            return;
        if (GameManager._instance.isConfiscation)
            return;
        if (this.gameObject.GetComponent<Cards>().isCardZoomDone)
            return;

        if (col.name == "HitAreaP" && !Input.GetMouseButton(0) && cardType.Length>0)
        {
            isMouseDown = false;
            // GameManager decides whether the card is placed, and a false result sends the card
            // back.
            bool isPlaced = GameManager._instance.sendPropertyCardDetails(me, cardType);
            if (!isPlaced)
            {
                transform.position = startPosition;
            }
            GameManager._instance.propertyHitArea.SetActive(false);
        }
       if (col.name == "M" && !Input.GetMouseButton(0) && cardType.Length > 0)
        {
            // The bank refuses zero-value cards, except OpenCheque.
            if (me.GetComponent<Cards>().eachCardValue > 0 || cardName =="OpenCheque")
            {
                GameManager._instance.addToBank(me, cardType);
                isMouseDown = false;
                GameManager._instance.broadCastUserMoveDetail("PlayedToBank", me.GetComponent<Cards>().cardName);
            }
            else
            {
                transform.position = startPosition;
            }
        }
        if (col.name == "ActionCardArea" && !Input.GetMouseButton(0) && cardType.Length > 0 && cardType == "Action")
        {
            // When timeLeft is under 3 the drop is ignored and the card is not sent back.
            if (GameManager._instance.timeLeft < 3)
            {
                Debug.Log("time restriction to make move >>" + GameManager._instance.timeLeft);
                return;
            }
            // These eight counter cards are accepted only while isRentFlag is set; otherwise the
            // method returns early.
            if (me.GetComponent<Cards>().cardName == "PowerfulNo" || me.GetComponent<Cards>().cardName == "JustSayNo" ||
                me.GetComponent<Cards>().cardName == "GiveMeTheChange" || me.GetComponent<Cards>().cardName == "DoubleTheRent" ||
                me.GetComponent<Cards>().cardName == "ForcePayment" || me.GetComponent<Cards>().cardName == "RentRejector" ||
                me.GetComponent<Cards>().cardName == "NoProperties" || me.GetComponent<Cards>().cardName == "YouPayNotMe")
            {
                if (!GameManager._instance.isRentFlag)
                    return;
            }
              // Property count of the local player, chosen by MyID. An ID other than P1 to P5
              // leaves it at 0.
              int propCount = 0;
            if (GameManager._instance.MyID == "P1")
                propCount = GameManager._instance.user1_propertyCards.Count;
            else if (GameManager._instance.MyID == "P2")
                propCount = GameManager._instance.user2_propertyCards.Count;
            else if (GameManager._instance.MyID == "P3")
                propCount = GameManager._instance.user3_propertyCards.Count;
            else if (GameManager._instance.MyID == "P4")
                propCount = GameManager._instance.user4_propertyCards.Count;
            else if (GameManager._instance.MyID == "P5")
                propCount = GameManager._instance.user5_propertyCards.Count;
            
            if(me.GetComponent<Cards>().cardName =="ForcedDeal" && propCount==0) 
            {
                GameManager._instance.userComment.SetActive(true);
                if (Globals.languageChoosen == "Arabic")
                    GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("ليس لديك أرض لتستخدمها");
                else
                    GameManager._instance.userCommentTxt.text = "You have no property card to play it.";
                return;

            }
            // Only the first space-separated token of the money label is parsed. int.Parse throws
            // if that token is not an integer.
            string[] moneyArr = GameManager._instance.myTotalMoneyTxt.text.Split(' ');

            if (me.GetComponent<Cards>().cardName == "MerchantDeal" && int.Parse(moneyArr[0])<=0)
            {
                GameManager._instance.userComment.SetActive(true);
                if (Globals.languageChoosen == "Arabic")
                    GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("ليس لديك أموال لتستخدمها");
                else
                    GameManager._instance.userCommentTxt.text = "You have no money to play it.";
                return;

            }
            // Accepts a card with positive value, unless it is a Rent card whose colorId
            // checkToPlayRentCard rejects. CharityDonation is accepted even at value 0. For
            // example, a Rent card worth 1 that fails the check goes back to startPosition.
            if ((me.GetComponent<Cards>().eachCardValue > 0 && (me.GetComponent<Cards>().cardName != "Rent" || ActionCardsLogicLib._instance.checkToPlayRentCard(me.GetComponent<Cards>().colorId))) || me.GetComponent<Cards>().cardName == "CharityDonation")
            {
                ActionCardsLogicLib._instance.addCardsToActionPanel(me, cardType);
                isMouseDown = false;
                GameManager._instance.broadCastUserMoveDetail("PlayedActionCard", me.GetComponent<Cards>().cardName);
            }
            else
            {
                transform.position = startPosition;
            }
            GameManager._instance.actionCardArea.SetActive(false);
        }
        
    }



    /// <summary>
    /// Nothing starts unless isPlay is set. In that case isMouseDown stays false and OnEndDrag will
    /// not move the card.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (GameManager._instance.isPlay)
        {
            isMouseDown = true;
            itemBeingDragged = gameObject;
            startPosition = transform.position;
            // Showing both drop areas enables their colliders for the trigger checks.
            GameManager._instance.propertyHitArea.SetActive(true);
            GameManager._instance.actionCardArea.SetActive(true);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        
        if (GameManager._instance.isPlay)
        {
            // Writes the pointer's screen position straight into the world position.
            transform.position = Input.mousePosition;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {      
        // If isMouseDown is still set, no drop zone took the card, so it snaps back.
        if (isMouseDown)
        {
            isMouseDown = false;
            itemBeingDragged = null;
            transform.position = startPosition;
        }
        
        // The drop areas are hidden whether or not the card was placed.
        GameManager._instance.propertyHitArea.SetActive(false);
        GameManager._instance.actionCardArea.SetActive(false);
        
    }


}
