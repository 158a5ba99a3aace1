/*
 * Moves a card that the local player dropped onto the action area out of their hand and into play.
 * It records the card in the deck and in Firebase, then starts that card's effect. The hand list
 * is picked by seat id. The card is reparented under the action-area dummy and made inert, and for
 * most cards a move is used up. A long chain on cardName then either calls a play_ helper or opens
 * the opponent-selection panel. For targeted cards in a 1on1 game, the code picks the only
 * opponent and calls confirmMsg_yes at once; in larger games it waits for a tap. dragCard,
 * tempCardObj, selectedOpponentList and revealUserId hold shared state that later handlers read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Firebase;
using Firebase.Auth;
using ArabicSupport;

public partial class ActionCardsLogicLib : MonoBehaviour
{
    /// <summary>
    /// Entry point for a placed action card. cardObj must have Cards, DragHandlerForCard,
    /// BoxCollider2D and ActionCardZoom components, because each is fetched and used without a null
    /// check. cardType is only passed on to play_passGo and play_PlayAgain. The method returns
    /// after setting up the card's effect; for targeted cards the effect finishes later, when an
    /// opponent is confirmed.
    /// </summary>
    public void actionCardPlaced(GameObject cardObj, string cardType)
    {
        // The empty list covers a MyID outside P1 to P5. In that case both removals below find
        // nothing, and the GameManager lists are left untouched.
        List<int> currentUserCardList = new List<int>();

        // Each branch assigns a reference to GameManager's own list for that seat, not a copy. So
        // the later RemoveAt and Remove change the stored hand directly. For example, MyID "P3"
        // makes every change below apply to user3.
        if (GameManager._instance.MyID == "P1")
        {
            currentUserCardList = GameManager._instance.user1;

        }
        else if (GameManager._instance.MyID == "P2")
        {
            currentUserCardList = GameManager._instance.user2;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            currentUserCardList = GameManager._instance.user3;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            currentUserCardList = GameManager._instance.user4;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            currentUserCardList = GameManager._instance.user5;
        }
               

        // Only logs whether cardObj is null. Nothing is returned here, and the next lines read
        // cardObj either way.
        if (cardObj == null)
        {
            Debug.Log("card obj is null");
        }
        else
        {
            Debug.Log("card obj is not null " + cardObj.name);
        }

        //remove carId from   currentUserCardList
        Debug.Log("cardList  count " + currentUserCardList.Count);
        // IndexOf returns -1 when the id is missing, so the check skips removal when the card's
        // indexId is not in the hand. Only the first matching entry is removed. With a hand of [4,
        // 9, 4] and indexId 4, the result is [9, 4].
        if (currentUserCardList.IndexOf(cardObj.GetComponent<Cards>().indexId) > -1)
        {
            currentUserCardList.RemoveAt(currentUserCardList.IndexOf(cardObj.GetComponent<Cards>().indexId));
        }

        // Drops the card from the on-screen hand collection, so later hand handling no longer
        // treats it as held.
        GameManager._instance.myHandsCards.Remove(cardObj);

        //move the card to action card position
        cardObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);

        //add card to dummy
        cardObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
        // Resets the scale after SetParent, so the card shows at the dummy's scale whatever size
        // it had in the hand.
        cardObj.transform.localScale = new Vector3(1, 1, 1);

        // Turning off the drag handler stops the card from being dragged back out of the action
        // area.
        DragHandlerForCard tempScriptDragHandler = cardObj.GetComponent<DragHandlerForCard>();
        tempScriptDragHandler.enabled = false;

        //now disable collider for bottom card holder
        BoxCollider2D boxCollider2D = cardObj.GetComponent<BoxCollider2D>();
        // With its collider off, the card no longer takes hits meant for the bottom hand holder.
        boxCollider2D.enabled = false;

        //now closed all select buton for panel
        cardObj.GetComponent<Cards>().closeAllButtons();

        // Disabling a Unity component stops only its update callbacks. Its fields such as
        // cardName, indexId and colorId can still be read, and the dispatch below relies on that.
        Cards cardToPlacePropertyCard = cardObj.GetComponent<Cards>();
        cardToPlacePropertyCard.enabled = false;

        //show zoom
        ActionCardZoom tempZoomScript = cardObj.GetComponent<ActionCardZoom>();
        // Enables ActionCardZoom on the placed card now that it sits in the action area.
        tempZoomScript.enabled = true;


        // Runs only after the card has left myHandsCards and been reparented, so the refresh sees
        // the hand without it.
        GameManager._instance.refreshCardPosition();

        //add to deck list
        Deck_firebase._instance.addCardToDeckToFirebase(cardObj.GetComponent<Cards>().indexId);

        //for common purpose
        dragCard = cardObj;
        // The same indexId goes both to Firebase through addCardToDeckToFirebase and to the local
        // deckCards list, keeping the two deck records in step.
        GameManager._instance.deckCards.Add(cardObj.GetComponent<Cards>().indexId);
        // dragCard must be set above before this line and before the dispatch, because every
        // branch below reads cardName through dragCard, not cardObj.
        placedCardName = dragCard.GetComponent<Cards>().cardName;

        //hide the marker
        if (cardObj.GetComponent<Cards>().cardName != "JustSayNo"
            && cardObj.GetComponent<Cards>().cardName != "PowerfulNo"
            && cardObj.GetComponent<Cards>().cardName != "RentRejector"
            && cardObj.GetComponent<Cards>().cardName != "NoProperties"
            //for no payment card
            && cardObj.GetComponent<Cards>().cardName != "YouPayNotMe"
            )
        {

            //hide all marker
            for (int i = 0; i < GameManager._instance.my_propertycard_count_text.Length; i++)
            {
                // Indexed with the length of my_propertycard_count_text, so propertyCardMarker
                // needs at least that many entries or this throws IndexOutOfRangeException. This
                // block runs for every card except the five names listed, which neither clear
                // markers nor use a move.
                GameManager._instance.propertyCardMarker[i].SetActive(false);
            }
            //hide marker orange
            GameManager._instance.cardPayerIdListForMarker.Clear();
            // Clears the property-card payer ids and their card lists so the orange markers for
            // the last request no longer show.
            GameManager._instance.cardListForMarkerList.Clear();

            //hide the money marker
            GameManager._instance.moneyCardPayerIdListForMarker.Clear();
            // Clears the money-card equivalents as well, so no old money marker stays after an
            // action card is played.
            GameManager._instance.moneyCardListForMarkerList.Clear();


            //update my moveCount
            Globals.tempMoveCount = Globals.tempMoveCount - 1;
            // Clamps the move count at zero. With 1 move left, 1 - 1 = 0 is kept; with 0 left, 0 -
            // 1 = -1 is raised back to 0.
            if (Globals.tempMoveCount < 0)
            {
                Globals.tempMoveCount = 0;
            }

            //show the updated move count
            if (Globals.tempMoveCount >= 0)
            {
                // After the clamp the value is never negative, so this label update always runs.
                GameManager._instance.userMoveCountTxt.text = Globals.tempMoveCount.ToString();
            }
        }

     
        //for rent panel bg
        Transform chidlRentPanel = GameManager._instance.rentPanel.gameObject.transform.FindChild("bg");
        // FindChild returns null when there is no child named "bg". Unity's Transform-to-bool
        // check is false for null, so a missing child is skipped. The Rent branch may hide this
        // background again for a card that charges every player.
        if (chidlRentPanel)
        {
            chidlRentPanel.gameObject.SetActive(true);
        }

        //add timer according to requirement for play
        if (GameManager._instance.timeLeft < 20)
        {
            // Extends the turn timer only when it is low. 15 seconds becomes 45; 20 or more is
            // left unchanged, so repeated plays cannot pile time onto a full timer.
            GameManager._instance.timeLeft += 30;
        }

        // PassGo and PlayAgain do not sync hand cards here. For every other card the hand list is
        // pushed to Firebase after the removals above, before the effect is set up.
        if (dragCard.GetComponent<Cards>().cardName != "PassGo"
            && dragCard.GetComponent<Cards>().cardName != "PlayAgain")
        {
            //update hand card list to firebase
            PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");

        }

        // Each placed card takes exactly one of the branches below, matched by exact,
        // case-sensitive cardName. A name matching none gets only the common steps above and the
        // final removal.
        if (dragCard.GetComponent<Cards>().cardName == "PassGo")
        {
            play_passGo(currentUserCardList, cardObj, cardType);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "Rent")
        {
            //reset the bool for double rent and force payment play able
            isDoubleRentPlayable = false;
            // All four double-rent and force-payment flags are reset before any popup, so choices
            // from an earlier rent card do not carry over.
            isDoubleRentPlayed = false;
            isForcePaymentPlayable = false;
            isForcePaymentPlayed = false;

            int forcePaymentIndex = GameManager._instance.checkForCardExistance("ForcePayment");
            int doubleRentIndex = GameManager._instance.checkForCardExistance("DoubleTheRent");
            //check whether double rent pop up works
            if (Globals.tempMoveCount > 0)
            {
                // The double-rent popup is offered only while a move remains after this card's own
                // move was used.
                showPopupFor_doubleRent();
            }
            List<string> cardColor_list = new List<string>();
            string cardColor = dragCard.GetComponent<Cards>().colorId;
            // colorId is a comma-separated list. "Red" gives 1 item and "Red,Blue" gives 2. That
            // count decides below whether one opponent is charged or everyone is.
            cardColor_list = cardColor.Split(',').ToList();

            //image for user selection update
            Image userImage;


            // A fresh list rather than Clear, so any other holder of the old list reference keeps
            // its contents.
            selectedOpponentList = new List<string>();
            tempCardObj = dragCard;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                // Alpha 150 of 255 dims every opponent slot image, so a slot can be shown as
                // selected later against the dimmed rest.
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color
               
            }

            //show the panel for selecting user to give money
            GameManager._instance.rentPanel.SetActive(true);
           
            if (Globals.languageChoosen == "Arabic")
            {
                // The Arabic prompt goes through MyArabicFixer.Fix before display; the English
                // branch sets plain text.
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم المطلوب");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Tap to select opponent";
            }

            // Starts as false so a single-target rent is the default. It is set to true only for a
            // two-colour card.
            sendtoAllFlag = false;
            //for all user
            if (cardColor_list.Count != 2)
            {
                // Any colour count other than 2 charges one chosen opponent. This includes 3 or
                // more colours, and a colorId with no commas, which Split returns as a single
                // item.
                noOfPlayerHasToBePaid = 1;
                selectedOpponentList = new List<string>();//clear opponent list

                // playerOption sets how many opponent slots appear, from userList[0] for 1on1 up
                // to userList[0..3] for 1on4. userList needs at least that many entries. An
                // unlisted option shows no slot.
                if(Globals.playerOption == "1on1")
                {
                    userList[0].SetActive(true);
                }
                else if (Globals.playerOption == "1on2")
                {
                    userList[0].SetActive(true);
                    userList[1].SetActive(true);
                }
                else if (Globals.playerOption == "1on3")
                {
                    userList[0].SetActive(true);
                    userList[1].SetActive(true);
                    userList[2].SetActive(true);
                }
                else if (Globals.playerOption == "1on4")
                {
                    userList[0].SetActive(true);
                    userList[1].SetActive(true);
                    userList[2].SetActive(true);
                    userList[3].SetActive(true);
                }
            }
            else
            {
                //for rent panel bg
                Transform chidlRentPanel1 = GameManager._instance.rentPanel.gameObject.transform.FindChild("bg");
                if (chidlRentPanel1)
                {
                    // A two-colour rent needs no opponent choice, so the "bg" child shown earlier
                    // is hidden again.
                    chidlRentPanel1.gameObject.SetActive(false);
                }

                sendtoAllFlag = true;
                // Everyone but the player pays. With 4 ids in playerIdList, 4 - 1 = 3 payers are
                // expected.
                noOfPlayerHasToBePaid = GameManager._instance.playerIdList.Count - 1;
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "ItsMyBirthDay")
        {

            // tempCardObj keeps the placed card for confirmMsg_yes and the popup handlers, which
            // run after this method returns.
            tempCardObj = dragCard;

            //reset the bool for force payment play able
            isForcePaymentPlayable = false;
            isForcePaymentPlayed = false;
            int forcePaymentIndex = GameManager._instance.checkForCardExistance("ForcePayment");
            // The force-payment popup is offered only when a move remains and a ForcePayment card
            // is in the hand; the code treats -1 as not found. Otherwise the birthday charge goes
            // straight to confirmMsg_yes with no opponent selection.
            if (Globals.tempMoveCount > 0 && forcePaymentIndex > -1)
            {
                showPopupFor_forcePayment(false);
            }
            else
            {
                // No opponent is chosen for this card: confirmMsg_yes runs with whatever
                // selectedOpponentList holds at this point.
                confirmMsg_yes();
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "TrafficFine")
        {

            //for common
            isForcePaymentPlayable = false;
            isForcePaymentPlayed = false;

            // Unlike ItsMyBirthDay, the popup here depends only on remaining moves, not on holding
            // ForcePayment. The hand check comes after it.
            if (Globals.tempMoveCount > 0)
            {
                showPopupFor_forcePayment(true);
            }

            int forcePaymentIndex = GameManager._instance.checkForCardExistance("ForcePayment");
           
            //image for user selection update
            Image userImage;

            selectedOpponentList = new List<string>();
            tempCardObj = dragCard;
            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user to give money
            GameManager._instance.rentPanel.SetActive(true);

           
            selectedOpponentList = new List<string>();
           if(Globals.playerOption == "1on1")
            {
                
                // In 1on1, holding ForcePayment makes the single opponent slot tappable. Without
                // it the opponent is chosen automatically below.
                if (forcePaymentIndex >= 0)
                {
                    userList[0].SetActive(true);
                }
                else
                {
                    // Auto-target path: revealUserId 0 and playerArr[0].name both point at the
                    // only opponent. The list is cleared first so exactly one name is present when
                    // confirmMsg_yes reads it.
                    revealUserId = 0;
                    selectedOpponentList.Clear();
                    selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                    confirmMsg_yes();
                }
                

            }
            else if (Globals.playerOption == "1on2")
            {
                // Multi-opponent games set the prompt here. The 1on1 path sets no text, so the
                // panel keeps whatever rentPanelTxt already showed.
                if (Globals.languageChoosen == "Arabic")
                {
                    GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم المطلوب");
                }
                else
                {
                    GameManager._instance.rentPanelTxt.text = "Tap to select opponent.";
                }

                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
                if (Globals.languageChoosen == "Arabic")
                {
                    GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم المطلوب");
                }
                else
                {
                    GameManager._instance.rentPanelTxt.text = "Tap to select opponent.";
                }

                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
                if (Globals.languageChoosen == "Arabic")
                {
                    GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم المطلوب");
                }
                else
                {
                    GameManager._instance.rentPanelTxt.text = "Tap to select opponent.";
                }

                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "DebtCollector")
        {

            //for common
            isForcePaymentPlayable = false;
            isForcePaymentPlayed = false;


            // Same pattern as TrafficFine: the popup depends only on moves left. DebtCollector
            // sets no prompt text in any player mode.
            if (Globals.tempMoveCount > 0)
            {
                showPopupFor_forcePayment(true);
            }

            selectedOpponentList = new List<string>();
            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            int forcePaymentIndex = GameManager._instance.checkForCardExistance("ForcePayment");
            //show the panel for selecting user to give money
            GameManager._instance.rentPanel.SetActive(true);


            selectedOpponentList = new List<string>();
            // In 1on1, ForcePayment in hand lets the player tap the lone opponent; otherwise that
            // opponent is picked and confirmed right away.
            if (Globals.playerOption == "1on1")
            {
                if (forcePaymentIndex >= 0)
                {
                    userList[0].SetActive(true);
                }
                else
                {
                    // revealUserId 0 matches playerArr[0], the only opponent in 1on1, so
                    // confirmMsg_yes sees a consistent target.
                    revealUserId = 0;
                    selectedOpponentList.Clear();
                    selectedOpponentList.Add(GameManager._instance.playerArr[0].name);
                    confirmMsg_yes();
                }
            }
            else if (Globals.playerOption == "1on2")
            {

                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {

                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {

                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "RevealTheHidden")
        {

            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);

            // The prompt is set before the mode check, so in 1on1 it is written even though
            // confirmMsg_yes follows at once.
            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم الذي تريد كشف بطاقات يده");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Tap to select opponent to view opponent's hand";
            }

            //clear the select opponent
            selectedOpponentList.Clear();


            // With one opponent there is nothing to pick: the card resolves against playerArr[0]
            // at once. Larger games stop here and wait for a slot tap.
            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }
             else if (Globals.playerOption == "1on2")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
              
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
            
        }
        else if (dragCard.GetComponent<Cards>().cardName == "ActionCardReturner")
        {
            // ActionCardReturner, GreenLight, PlayAgain and RentRejector hand the whole effect to
            // their play_ helpers; this method does no panel setup for them.
            play_ActionCardReturner(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "GreenLight")
        {
            play_GreenLight(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "PlayAgain")
        {
            // PlayAgain gets the hand list and cardType as well as the card, like PassGo. Both use
            // the same list reference that the final Remove acts on.
            play_PlayAgain(currentUserCardList, cardObj, cardType);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "RentRejector")
        {
            play_RentRejector(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "HandExchanger")
        {

            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);

            if (Globals.languageChoosen == "Arabic")
            {
                // This card swaps the player's hand with the chosen opponent's hand. Its target is
                // picked the same way as the other single-opponent cards.
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم الذي تريد تبديل بطاقاتك معه");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Tap to select opponent to change your's hand cards with this user's hand cards.";
            }

            //clear the select opponent
            selectedOpponentList.Clear();


            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }else if (Globals.playerOption == "1on2")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "TakeANap" || dragCard.GetComponent<Cards>().cardName == "PlayOnce")
        {
            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);
            // TakeANap and PlayOnce share one branch; only the prompt text differs, chosen again
            // by cardName. Target selection is the same for both.
            if (Globals.languageChoosen == "Arabic")
            {

                if(dragCard.GetComponent<Cards>().cardName == "TakeANap")
                {
                    GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم الذي تريد تعطيل دوره في دوره القادم");
                }else if (dragCard.GetComponent<Cards>().cardName == "PlayOnce")
                {
                    GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم الذي تريد تقليص حركاته المقبلة إلى واحدة");
                }
            }
            else
            {
                
                if (dragCard.GetComponent<Cards>().cardName == "TakeANap")
                {
                    GameManager._instance.rentPanelTxt.text = "Tap to select opponent to disable for this round.";
                }else if (dragCard.GetComponent<Cards>().cardName == "PlayOnce")
                {
                    GameManager._instance.rentPanelTxt.text = "Tap to select opponent to reduce the move count to 1.";
                }
            }

            //clear the select opponent
            selectedOpponentList.Clear();


            // Auto-resolves in 1on1 against playerArr[0]; otherwise waits for the player to tap
            // one of the shown opponent slots.
            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }
            else if (Globals.playerOption == "1on2")
            {

                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {

                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {

                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }

        }
        else if (dragCard.GetComponent<Cards>().cardName == "CardThief")
        {

            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);

            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم الذي تريد أن تسرق منه بطاقة");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Tap to select opponent to steale a card";
            }

            //clear the select opponent
            selectedOpponentList.Clear();

            // In 1on1, CardThief resolves at once against the single opponent; in larger games it
            // waits for a tapped slot.
            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }else if (Globals.playerOption == "1on2")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "CharityDonation")
        {
            // CharityDonation, NoProperties, JustSayNo, PowerfulNo and YouPayNotMe go straight to
            // their play_ helpers. The last four also skipped the move cost and marker reset
            // above.
            play_CharityDonation(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "NoProperties")
        {
            play_NoProperties(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "JustSayNo")
        {
            play_JustSayNo(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "PowerfulNo")
        {
            play_PowerfulNo(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "YouPayNotMe")
        {
            play_YouPayNotMe(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "ConfiscationDeal")
        {
          
            // ConfiscationDeal uses the shared targeted-card setup: keep the card in tempCardObj,
            // dim the slots, show the panel, then confirm automatically or wait for a tap.
            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);

            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر اللاعب الذي تريد إعادة بطاقته لأوراق اللعب");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Select opponent to confiscate card.";
            }
            //clear the select opponent
            selectedOpponentList.Clear();

            // selectedOpponentList was already cleared just above; the second Clear before Add
            // still leaves exactly one name.
            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }
             else if (Globals.playerOption == "1on2")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
              
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "SlyDeal")
        {
            // SlyDeal and PowerfulSlyDeal share the same Arabic prompt and differ only in the
            // English text. Both select targets like the other targeted cards.
            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);
            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر اللاعب الذي تريد سرقة أرضه");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Select opponent to use Sly Deal.";
            }
            //clear the select opponent
            selectedOpponentList.Clear();

            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }
             else if (Globals.playerOption == "1on2")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "PowerfulSlyDeal")
        {
            // Same selection flow as SlyDeal. The effect difference lies in confirmMsg_yes and its
            // handlers, which read the card through tempCardObj.
            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);
            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر اللاعب الذي تريد سرقة أرضه");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Select opponent to use Powerful Sly Deal.";
            }
            //clear the select opponent
            selectedOpponentList.Clear();

            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }
            else if (Globals.playerOption == "1on2")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {

               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {

                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "JokerDeal")
        {
            // JokerDeal selects its target the same way; only the prompt wording is specific to
            // it.
            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);
            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر اللاعب الذي تريد سرقة الجوكر منه");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Select opponent to use Joker Deal.";
            }
            //clear the select opponent
            selectedOpponentList.Clear();

            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }
            else if (Globals.playerOption == "1on2")
            {
              
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "MonopolyDeal")
        {

            // Only 1on1 is checked before the deal. In larger games play_MonopolyDeal is called
            // with no opponent chosen or checked here.
            if (Globals.playerOption == "1on1")
            {
                //check only for 1on1
                int oppLowestVal = 0;

                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);
                // Loads the sole opponent's cards by name. selectedOpponent_PropCard is read right
                // after, so this call must come first.
                returnSelectedUsersCard(selectedOpponentList[0]);
                // A result of 100 marks an opponent with no usable property card. Any smaller
                // value lets the deal go ahead.
                oppLowestVal = GameManager._instance.checkForOpponentLowestCardValue(selectedOpponent_PropCard);
                if (oppLowestVal == 100)
                {
                    GameManager._instance.userComment.SetActive(true);
                    if (Globals.languageChoosen == "Arabic")
                    {
                        GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("الخصم لا يملك أرض مناسبة لبطاقتك");
                    }
                    else
                    {
                        GameManager._instance.userCommentTxt.text = "Chosen opponent has no property cards to use your action.";
                    }

                    GameManager._instance.rentPanel.SetActive(false);
                    // The card goes back to the hand through revertTheActionCardToHand. The return
                    // also skips play_MonopolyDeal and the final hand-list Remove.
                    revertTheActionCardToHand(cardObj);
                    return;
                }
            }
            // Reached in 1on1 when the opponent has a usable property, and always in 1on2, 1on3
            // and 1on4.
            play_MonopolyDeal(cardObj);
        }
        else if (dragCard.GetComponent<Cards>().cardName == "MerchantDeal")
        {
            int oppLowestVal = 0;
            // Takes the first space-separated token of the money label. For "7 M" that is "7",
            // which is parsed as 7 below. If the token is not a whole number, int.Parse throws
            // FormatException.
            string[] myMoneyArr = GameManager._instance.myTotalMoneyTxt.text.Split(' ');
           

            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);

            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر اللاعب الذي تريد أن تشتري أرضه");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Select opponent to use Merchant Deal.";
            }
            //clear the select opponent
            selectedOpponentList.Clear();

            // Only the 1on1 path checks affordability before confirming. In larger games the slots
            // are shown and no property or money check runs here.
            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);
                // Must run before checkForOpponentLowestCardValue, which reads
                // selectedOpponent_PropCard for this opponent.
                returnSelectedUsersCard(selectedOpponentList[0]);
                oppLowestVal = GameManager._instance.checkForOpponentLowestCardValue(selectedOpponent_PropCard);
                // A value of 100 means no usable property. In that case, or when the property costs
                // more than the player's money, the panel closes and the card goes back to hand.
                if (oppLowestVal == 100)
                {
                    GameManager._instance.userComment.SetActive(true);
                    if (Globals.languageChoosen == "Arabic")
                    {
                        GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("الخصم لا يملك أرض مناسبة لبطاقتك");
                    }
                    else
                    {
                        GameManager._instance.userCommentTxt.text = "Chosen opponent has no property cards to use your action.";
                    }

                    GameManager._instance.rentPanel.SetActive(false);
                    revertTheActionCardToHand(cardObj);
                    return;
                } else if (oppLowestVal > int.Parse(myMoneyArr[0]))
                {
                    // For example, with a money label of "7 M" and a cheapest opponent property of
                    // 9, 9 > 7 rejects the deal. A value of 5 would reach confirmMsg_yes.
                    GameManager._instance.userComment.SetActive(true);
                    if (Globals.languageChoosen == "Arabic")
                    {
                        GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("لا تملك المال الكافي");
                    }
                    else
                    {
                        GameManager._instance.userCommentTxt.text = "Don't have enough money to use this action on this player.";
                    }

                    GameManager._instance.rentPanel.SetActive(false);
                    revertTheActionCardToHand(cardObj);
                    return;
                }
                else
                {
                    // Reached only when the opponent has a usable property and its value is at
                    // most the player's money. The single opponent is confirmed without a tap.
                    confirmMsg_yes();
                }
            }
            else if (Globals.playerOption == "1on2")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "DealBreaker")
        {
            // DealBreaker uses the common targeted setup: keep the card, dim the slots, show the
            // panel, then confirm or wait.
            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);
            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر اللاعب الذي تريد سرقة مجموعته");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Select opponent to use Deal Breaker.";
            }
            //clear the select opponent
            selectedOpponentList.Clear();

            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }else if (Globals.playerOption == "1on2")
            {
               
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
                
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "ForcedDeal")
        {
            // ForcedDeal follows the same target selection as DealBreaker; only its prompt
            // differs.
            tempCardObj = dragCard;

            //image for user selection update
            Image userImage;

            //make all the opponent color to grey
            for (int i = 0; i < userList.Count; i++)
            {
                userImage = userList[i].GetComponent<Image>();
                userImage.color = new Color32(255, 255, 255, 150); //Force your color

            }

            //show the panel for selecting user
            GameManager._instance.rentPanel.SetActive(true);
            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر اللاعب الذي تريد مبادلة أرض معه");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Select opponent to use Forced Deal.";
            }
            //clear the select opponent
            selectedOpponentList.Clear();

            if (Globals.playerOption == "1on1")
            {
                revealUserId = 0;
                selectedOpponentList.Clear();
                selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                confirmMsg_yes();
            }
             else if (Globals.playerOption == "1on2")
            {
              
                userList[0].SetActive(true);
                userList[1].SetActive(true);
            }
            else if (Globals.playerOption == "1on3")
            {

                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
            }
            else if (Globals.playerOption == "1on4")
            {
              
                userList[0].SetActive(true);
                userList[1].SetActive(true);
                userList[2].SetActive(true);
                userList[3].SetActive(true);
            }
        }
        else if (dragCard.GetComponent<Cards>().cardName == "GiveMeTheChange")
        {
            // GiveMeTheChange is handled entirely by play_GiveMeTheChange.
            play_GiveMeTheChange(cardObj);
        }

        // Runs after the dispatch on every path except the MonopolyDeal and MerchantDeal early
        // returns. List.Remove deletes the first matching id and returns false when none is left.
        // After the earlier RemoveAt this changes the list only if the id was held more than once.
        currentUserCardList.Remove(cardObj.GetComponent<Cards>().indexId);
    }
}
