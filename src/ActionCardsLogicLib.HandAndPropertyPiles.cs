/*
 * Keeps the local player's hand and property pile in step with the per-player card lists held by
 * GameManager, rebuilding card GameObjects from prefabs whenever a list changes. Almost every
 * method first picks the user1 to user5 list (hand, money or property) that matches
 * GameManager._instance.MyID, "P1" to "P5", then works on that list and pushes the changed section
 * to Firebase through PlayerData_firebase or ConfiscationPropertyCardDetailsEvent.
 * addCardsToPropertyPile dispatches on deal flags set on GameManager, and a forced deal is
 * finished later by ForcedDealFunctionalityMyPart, which clears the flags the first call leaves
 * set. The rent helpers share the class fields noOfPlayerPaid, noOfPlayerHasToBePaid, rentTaker
 * and rentAmountWillPay with the rest of this partial class. Money and property entries are
 * strings whose fields are read with convertSplitStrToStr, and field 0 is the card index used with
 * totalPrefabCardArr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public partial class ActionCardsLogicLib : MonoBehaviour
{
    //===========> to be called from firebase
    public void handCardRefreshed()
    {
        // Rebuilds the visible hand from the MyID hand list in three steps: save the button state
        // of the current card objects, destroy them, then instantiate one prefab per index in the
        // list and restore saved state onto new cards with a matching ID. If MyID is none of "P1"
        // to "P5", the list stays empty and the hand is simply cleared.
        List<int> tempHandCards = new List<int>();
        if (GameManager._instance.MyID == "P1")
        {
            tempHandCards = GameManager._instance.user1;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempHandCards = GameManager._instance.user2;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempHandCards = GameManager._instance.user3;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempHandCards = GameManager._instance.user4;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempHandCards = GameManager._instance.user5;
        }
        //=====> temporary storage of card in handcard 

        tempCardList.Clear();

        //=====> Copy the property of card temporarily
        for (int i = 0; i < GameManager._instance.myHandsCards.Count; i++)
        {
            // Null slots are skipped when saving, but Destroy is still called for each slot, and
            // myHandsCards is cleared afterwards so the rebuilt hand starts again from index 0.
            if (GameManager._instance.myHandsCards[i] != null)
            {
                Cards card = GameManager._instance.myHandsCards[i].GetComponent<Cards>();
                if (card != null)
                {
                    // Unity defers Destroy until the end of the frame, so the saved Cards
                    // components can still be read by CopyPropertyIfApplicable while the new cards
                    // are built below.
                    card.SetPropertyBeforeDestroy();
                    tempCardList.Add(card);
                }
            }
            Destroy(GameManager._instance.myHandsCards[i]);
        }
        GameManager._instance.myHandsCards.Clear();
        GameObject newCardObj = null;
        for (int i = 0; i < tempHandCards.Count; i++)
        {
            // Each entry of the hand list is an index into totalPrefabCardArr, which names a
            // prefab under the Resources path "myprefab/cards/". The i-th card goes into holder i,
            // so myCardsPosHolder needs at least as many entries as the hand list: six cards use
            // holders 0 to 5.
            newCardObj = Resources.Load<GameObject>("myprefab/cards/" + PrefabRef._instance.totalPrefabCardArr[tempHandCards[i]]);
            Debug.Log("?????? >>" + PrefabRef._instance.totalPrefabCardArr[i]);
            newCardObj = Instantiate(newCardObj);

            //=====>Assigned Index of Cards==========//
            newCardObj.GetComponent<Cards>().IndexId = tempHandCards[i];

            //==========>Card Rotation for Cards==========//
            if (newCardObj.GetComponent<Cards>().dualCardRotateBtn != null)
            {
                // Only prefabs that define dualCardRotateBtn have the rotate button, and every
                // hand card that has one gets it switched on.
                newCardObj.GetComponent<Cards>().dualCardRotateBtn.SetActive(true);
            }
            //====>whether card Properties needs to be copied or not
            CopyPropertyIfApplicable(newCardObj.GetComponent<Cards>());



            // myHandsCards is refilled in the same order as the hand list, so index i in one
            // matches index i in the other.
            GameManager._instance.myHandsCards.Add(newCardObj);
            newCardObj.transform.position = new Vector3(GameManager._instance.myCardsPosHolder[i].transform.position.x, GameManager._instance.myCardsPosHolder[i].transform.position.y, GameManager._instance.myCardsPosHolder[i].transform.position.z);
            newCardObj.transform.SetParent(GameManager._instance.myCardsPosHolder[i].transform);
            // SetParent keeps the world transform by default, so localScale is reset to one to
            // take on the holder's scale.
            newCardObj.transform.localScale = Vector3.one;
        }
        //====>temporarily Stored data are destroyed
        for (int i = 0; i < tempCardList.Count; i++)
        {
            // The saved cards are the objects handed to Destroy in the first loop; emptying the
            // list afterwards means the next refresh and CopyPropertyIfApplicable start with no
            // saved state.
            Destroy(tempCardList[i].gameObject);
        }
        tempCardList.Clear();
    }

    //============> copy the card properties if the card has been used by other player
    void CopyPropertyIfApplicable(Cards card)
    {
        // Linear search over the cards saved by handCardRefreshed. The first saved card with the
        // same ID supplies all five button flags and rotateScale, and a card with no match keeps
        // its prefab defaults. If two saved cards share an ID, every new card with that ID copies
        // from the first of them.
        for (int i = 0; i < tempCardList.Count; i++)
        {
            if (card.ID == tempCardList[i].ID)
            {
                card.CopyButtonProperty(tempCardList[i].btnPlayBool,
                    tempCardList[i].btnRemoveBool,
                    tempCardList[i].btnReturnBool,
                    tempCardList[i].btnPlayNowBool,
                    tempCardList[i].btnGiveBackToPropertyPileBool,
                    tempCardList[i].rotateScale);
                break;
            }
        }
    }

    // add action card from Money Panel
    public void removeActionCardFromMoneyPanel(GameObject cardObj)
    {
        //============> converted card to hand card 
        int index = cardObj.GetComponent<Cards>().indexId;
        // Turns a card shown in the money panel back into a hand card: a fresh prefab is
        // instantiated from the card's index, added to myHandsCards and the MyID hand list, the
        // money panels are closed and "handcards" is pushed, and then every money entry with the
        // same index is dropped and "moneycards" is pushed.
        GameObject newCardObj = Resources.Load<GameObject>("myprefab/cards/" + PrefabRef._instance.totalPrefabCardArr[index]);
        newCardObj = Instantiate(newCardObj);
        newCardObj.GetComponent<Cards>().IndexId = cardObj.GetComponent<Cards>().indexId;
        if (newCardObj.GetComponent<Cards>().dualCardRotateBtn != null)
        {
            newCardObj.GetComponent<Cards>().dualCardRotateBtn.SetActive(true);
        }
        GameManager._instance.myHandsCards.Add(newCardObj);
        // count is taken after the Add, so the new card goes into the last used holder: with 3
        // cards already in hand it goes into holder 3.
        int count = GameManager._instance.myHandsCards.Count - 1;
        newCardObj.transform.position = new Vector3(GameManager._instance.myCardsPosHolder[count].transform.position.x, GameManager._instance.myCardsPosHolder[count].transform.position.y, GameManager._instance.myCardsPosHolder[count].transform.position.z);
        newCardObj.transform.SetParent(GameManager._instance.myCardsPosHolder[count].transform);
        newCardObj.transform.localScale = Vector3.one;

        //============> checking id and mapping handcards and firebase data
        if (GameManager._instance.MyID == "P1")
        {
            // Adding the index to the hand list keeps it aligned with myHandsCards, which
            // handCardRefreshed depends on when it rebuilds the hand from this list.
            GameManager._instance.user1.Add(cardObj.GetComponent<Cards>().indexId);
        }
        else if (GameManager._instance.MyID == "P2")
        {
            GameManager._instance.user2.Add(cardObj.GetComponent<Cards>().indexId);
        }
        else if (GameManager._instance.MyID == "P3")
        {
            GameManager._instance.user3.Add(cardObj.GetComponent<Cards>().indexId);
        }
        else if (GameManager._instance.MyID == "P4")
        {
            GameManager._instance.user4.Add(cardObj.GetComponent<Cards>().indexId);
        }
        else if (GameManager._instance.MyID == "P5")
        {
            GameManager._instance.user5.Add(cardObj.GetComponent<Cards>().indexId);
        }

        GameManager._instance.refreshCardPosition();
        //============> boolean variable set up
        GameManager._instance.isReturnFlag = false;
        // The subset panel, money panel and cover are closed before the Firebase push, so the view
        // returns to the hand regardless of what follows.
        GameManager._instance.tempSubSetCardsPanel.SetActive(false);
        GameManager._instance.my_moneycard_panel.SetActive(false);
        GameManager._instance.cover.SetActive(false);

        //============> firebase call-up 
        PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");
    
        //==========> money card associate with the card is returned and cross check with the index 
        List<string> tempMoneyCardList = new List<string>();
        // Picks the MyID money list; with any other MyID it stays a new empty list and nothing is
        // removed.
        if (GameManager._instance.MyID == "P1")
        {
            tempMoneyCardList = GameManager._instance.user1_moneyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempMoneyCardList = GameManager._instance.user2_moneyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempMoneyCardList = GameManager._instance.user3_moneyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempMoneyCardList = GameManager._instance.user4_moneyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempMoneyCardList = GameManager._instance.user5_moneyCards;
        }

        List<string> removableList = new List<string>();
        int cardIdIndex = cardObj.GetComponent<Cards>().indexId;
        // Matching entries are collected first and removed in a second loop, because removing
        // inside this index loop would shift the list and skip the entry after each removal.
        // int.Parse throws FormatException if field 0 of an entry is not a whole number.
        for (int i = 0; i < tempMoneyCardList.Count; i++)
        {
            // Example: with index 7 and entries whose field 0 reads 7, 12 and 7, both entries for
            // 7 are collected and later removed, leaving only the entry for 12.
            int localindex = int.Parse(GameManager._instance.convertSplitStrToStr(tempMoneyCardList[i], 0));
            if (cardIdIndex == localindex)
            {
                removableList.Add(tempMoneyCardList[i]);
            }
        }

        //===========> remove the Money Cards
        for (int i = 0; i < removableList.Count; i++)
        {
            // List.Remove deletes the first equal string each time, so an entry that appears twice
            // was also collected twice and both copies go.
            tempMoneyCardList.Remove(removableList[i]);
        }

        GameManager._instance.moneyCardValuation();
        // The pruned list is written back into the money field for MyID before "moneycards" is
        // sent to Firebase.
        if (GameManager._instance.MyID == "P1")
        {
            GameManager._instance.user1_moneyCards = tempMoneyCardList;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            GameManager._instance.user2_moneyCards = tempMoneyCardList;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            GameManager._instance.user3_moneyCards = tempMoneyCardList;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            GameManager._instance.user4_moneyCards = tempMoneyCardList;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            GameManager._instance.user5_moneyCards = tempMoneyCardList;
        }

        PlayerData_firebase._instance.changePlayerDataToFirebase("moneycards");
    }


    //===============> ADD CARDS TO CUSTOMPROPERTY PILE
    public void addCardsToPropertyPile1(int opponentCardId, string myId)
    {
      
        //==========================>Specific to My Portion  GameManager._instance.MyID==========================//


        List<string> tempPropertyList = new List<string>();
        // Places a single card index taken from an opponent into the MyID property pile, credited
        // to GameManager.slyId, then clears isSly and reports the index under slyId. Unlike
        // addCardsToPropertyPile it receives the index directly, places it without comparing myId
        // with MyID, and closes no panels.
        if (GameManager._instance.MyID == "P1")
        {
            tempPropertyList = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempPropertyList = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempPropertyList =GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempPropertyList = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempPropertyList = GameManager._instance.user5_propertyCards;
        }
        GameManager._instance.autoPropertyCardPlacement(tempPropertyList, opponentCardId, true, GameManager._instance.slyId);
        GameManager._instance.isSly = false;
        ConfiscationPropertyCardDetailsEvent._instance.ConfiscatedDataToFirebase(GameManager._instance.slyId, new List<int>() {opponentCardId});
    }

    /// <summary>
    /// Finishes a deal after a card is picked from an opponent's pile. Each deal type has its own
    /// flag on GameManager and is checked in its own if, so the branches are independent and every
    /// flag that is set runs its block. Inside a branch the card is placed only when myId equals
    /// MyID, while the flag reset, panel close and Firebase report run on every call; the opponent
    /// panel and cover are closed at the end in all cases.
    /// </summary>
    public void addCardsToPropertyPile(GameObject cardObj, string myId)
    {
        Debug.Log("hhhhhhhhhhhhhhhhhhhhhhhhhhhhhh>>>>>>");
        //==========================>Specific to My Portion==========================//
        //==========================>WhosenName  != myID==========================//
        // the card taken from Opponents Pile is assinged to other player's Pile

        //=================================================================================================================//
        //=======>Confiscation
        if (GameManager._instance.isConfiscation)
        {
            // Confiscation returns the card's index to deckCards instead of any pile, and reports
            // it under confiscationId.
            GameManager._instance.deckCards.Add(cardObj.GetComponent<Cards>().indexId);
            ConfiscationPropertyCardDetailsEvent._instance.ConfiscatedDataToFirebase(GameManager._instance.confiscationId, new List<int>() { cardObj.GetComponent<Cards>().indexId });
            GameManager._instance.isConfiscation = false;
            GameManager._instance.tempSubSetCardsPanel.SetActive(false);
        }
        //=================================================================================================================//
        //=======>sly Deal
        if (GameManager._instance.isSly)
        {
            // Sly, powerful sly, joker and forced deals follow one pattern: set
            // Globals.isCardTakenFromOpponent, pick the MyID property list, place the card
            // credited to the deal's id, and report the index under that id.
            Globals.isCardTakenFromOpponent = true;
            List<string> tempPropertyList = new List<string>();
            if (GameManager._instance.MyID == "P1")
            {
                tempPropertyList = GameManager._instance.user1_propertyCards;
            }
            else if (GameManager._instance.MyID == "P2")
            {
                tempPropertyList = GameManager._instance.user2_propertyCards;
            }
            else if (GameManager._instance.MyID == "P3")
            {
                tempPropertyList = GameManager._instance.user3_propertyCards;
            }
            else if (GameManager._instance.MyID == "P4")
            {
                tempPropertyList = GameManager._instance.user4_propertyCards;
            }
            else if (GameManager._instance.MyID == "P5")
            {
                tempPropertyList = GameManager._instance.user5_propertyCards;
            }
            if (myId == GameManager._instance.MyID)
            { 
                GameManager._instance.autoPropertyCardPlacement(tempPropertyList, cardObj.GetComponent<Cards>().indexId, true, GameManager._instance.slyId);

            }
           
            // The flag is cleared and the panel closed even when myId is not MyID, so a call for
            // another player still ends the sly deal on this client.
            GameManager._instance.isSly = false;
            GameManager._instance.tempSubSetCardsPanel.SetActive(false);
            ConfiscationPropertyCardDetailsEvent._instance.ConfiscatedDataToFirebase(GameManager._instance.slyId, new List<int>() { cardObj.GetComponent<Cards>().indexId });
        }

        //=================================================================================================================//
        //================> powerful SLY Deal
        if (GameManager._instance.isPowerfulSly)
        {
            Globals.isCardTakenFromOpponent = true;
            List<string> tempPropertyList = new List<string>();
            if (GameManager._instance.MyID == "P1")
            {
                tempPropertyList = GameManager._instance.user1_propertyCards;
            }
            else if (GameManager._instance.MyID == "P2")
            {
                tempPropertyList = GameManager._instance.user2_propertyCards;
            }
            else if (GameManager._instance.MyID == "P3")
            {
                tempPropertyList = GameManager._instance.user3_propertyCards;
            }
            else if (GameManager._instance.MyID == "P4")
            {
                tempPropertyList = GameManager._instance.user4_propertyCards;
            }
            else if (GameManager._instance.MyID == "P5")
            {
                tempPropertyList = GameManager._instance.user5_propertyCards;
            }
            if (myId == GameManager._instance.MyID)
            { 
                // Same steps as the sly branch, credited to and reported under powerfulSlyId.
                GameManager._instance.autoPropertyCardPlacement(tempPropertyList, cardObj.GetComponent<Cards>().indexId, true, GameManager._instance.powerfulSlyId);

            }
           
            GameManager._instance.isPowerfulSly = false;
            GameManager._instance.tempSubSetCardsPanel.SetActive(false);
            ConfiscationPropertyCardDetailsEvent._instance.ConfiscatedDataToFirebase(GameManager._instance.powerfulSlyId, new List<int>() { cardObj.GetComponent<Cards>().indexId });
        }

        //=================================================================================================================//
        //================> Joker Deal
        if (GameManager._instance.isJokerDeal)
        {
            Globals.isCardTakenFromOpponent = true;
            List<string> tempPropertyList = new List<string>();
            if (GameManager._instance.MyID == "P1")
            {
                tempPropertyList = GameManager._instance.user1_propertyCards;
            }
            else if (GameManager._instance.MyID == "P2")
            {
                tempPropertyList = GameManager._instance.user2_propertyCards;
            }
            else if (GameManager._instance.MyID == "P3")
            {
                tempPropertyList =GameManager._instance.user3_propertyCards;
            }
            else if (GameManager._instance.MyID == "P4")
            {
                tempPropertyList = GameManager._instance.user4_propertyCards;
            }
            else if (GameManager._instance.MyID == "P5")
            {
                tempPropertyList =GameManager._instance.user5_propertyCards;
            }
            if (myId == GameManager._instance.MyID)
            { 
                // Same steps again, using jokerDealId.
                GameManager._instance.autoPropertyCardPlacement(tempPropertyList, cardObj.GetComponent<Cards>().indexId, true, GameManager._instance.jokerDealId);

            }
           
            GameManager._instance.isJokerDeal = false;
            GameManager._instance.tempSubSetCardsPanel.SetActive(false);
            ConfiscationPropertyCardDetailsEvent._instance.ConfiscatedDataToFirebase(GameManager._instance.jokerDealId, new List<int>() { cardObj.GetComponent<Cards>().indexId });
        }

        //=================================================================================================================//
        //================> Deal Breaker
        if (GameManager._instance.isDealBreaker)
        {
            // Deal breaker moves a whole set rather than one card: GetAlltheIdsFromOnePosition
            // returns the entries from dealBreakerCards that go with cardObj, and each of them is
            // rebuilt as a new object in one free property slot of the local player.
            List<int> confischateIndexList = new List<int>();
            List<string> transferableCardList = new List<string>(); 
            GameObject newCardObj = null;
            List<string> tempPropertyList = new List<string>();
            //======> for copying the card for Deal Breaker 
            if (GameManager._instance.MyID == "P1")
            {
                tempPropertyList = GameManager._instance.user1_propertyCards;
            }
            else if (GameManager._instance.MyID == "P2")
            {
                tempPropertyList = GameManager._instance.user2_propertyCards;
            }
            else if (GameManager._instance.MyID == "P3")
            {
                tempPropertyList =GameManager._instance.user3_propertyCards;
            }
            else if (GameManager._instance.MyID == "P4")
            {
                tempPropertyList = GameManager._instance.user4_propertyCards;
            }
            else if (GameManager._instance.MyID == "P5")
            {
                tempPropertyList =GameManager._instance.user5_propertyCards;
            }
            transferableCardList = GameManager._instance.GetAlltheIdsFromOnePosition(cardObj, GameManager._instance.dealBreakerCards);


            
            
            int tempIndex = 0;
            if (myId == GameManager._instance.MyID)
            {
                //=====> Checking the empty Index position To Place The card 
                for (int i = 0; i < GameManager._instance.indexColorPropertyDictionary.Count; i++)
                {
                    // The first key whose value is string.Empty is taken as the free slot; if
                    // every slot has a value, tempIndex stays 0 and the set is stacked into slot
                    // 0.
                    KeyValuePair<int, string> kvp = GameManager._instance.indexColorPropertyDictionary.ElementAt(i);
                    if (kvp.Value == string.Empty)
                    {
                        tempIndex = kvp.Key;
                        break;
                    }
                }
                int mainIndex = 0; 
                for(int i =0;i<transferableCardList.Count ;i++)
                {
                    // Field 0 of the entry is the card index; field 2 is the key name that is
                    // later compared with the card's color2 and stored as the slot's dictionary
                    // value.
                    mainIndex = int.Parse(GameManager._instance.convertSplitStrToStr(transferableCardList[i], 0)); // taking from the earlier full list containing single time
                    confischateIndexList.Add(mainIndex);
                    newCardObj = Resources.Load<GameObject>("myprefab/cards/" + PrefabRef._instance.totalPrefabCardArr[mainIndex]);
                    newCardObj = Instantiate(newCardObj);
                    newCardObj.GetComponent<Cards>().IndexId = int.Parse(GameManager._instance.convertSplitStrToStr(transferableCardList[i], 0));
                    string keyName = GameManager._instance.convertSplitStrToStr(transferableCardList[i], 2);
                    // Cards in a property pile are tapped rather than dragged, so the drag handler
                    // is switched off and the tap handler on, wherever the prefab has them.
                    DragHandlerForCard childDrag = newCardObj.GetComponent<DragHandlerForCard>(); 
                    if (childDrag)
                        childDrag.enabled = false;
                    CardPropertyTap cardTap = newCardObj.GetComponent<CardPropertyTap>();
                    if (cardTap)
                        cardTap.enabled = true;
                    newCardObj.transform.position = new Vector3(GameManager._instance.myPropertyCardHolder[tempIndex].transform.position.x, GameManager._instance.myPropertyCardHolder[tempIndex].transform.position.y, GameManager._instance.myPropertyCardHolder[tempIndex].transform.position.z);
                    newCardObj.transform.SetParent(GameManager._instance.myPropertyCardHolder[tempIndex].transform);
                    // Property pile cards are shown at three quarters scale, unlike hand cards,
                    // which are set to full scale.
                    newCardObj.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                    GameManager._instance.myPropertyCardObjList.Add(newCardObj);
                    // Bonus cards hide their full image and large button and show the small view
                    // when they sit in a pile.
                    if (newCardObj.GetComponent<Cards>().cat == "Bonus")
                    {
                        newCardObj.GetComponent<Image>().enabled = false;
                        newCardObj.GetComponent<SpecialBonusCardhandler>().LargeBtn.SetActive(false);
                        newCardObj.GetComponent<SpecialBonusCardhandler>().small.gameObject.SetActive(true);
                    }
                    Debug.Log("&&&&&&&&&&&&&&&&&&&&&Chutiya kaika.....>>" + keyName);
                    // A dual-colour card whose color2 equals the entry's key name is turned with
                    // ChildRotate so the face shown matches the set it came from.
                    if (newCardObj.GetComponent<Cards>().isDuelColor)
                    {
                        //===> Logic is From FistProperty card attributes


                        if (newCardObj.GetComponent<Cards>().color2 == keyName)
                        {
                            newCardObj.GetComponent<Cards>().me = newCardObj.gameObject;
                            newCardObj.GetComponent<Cards>().ChildRotate();
                        }

                        // For every dual-colour card, rotated or not, the special-card colour
                        // panel is closed and its target object cleared.
                        GameManager._instance.specialCardChangingPanel.SetActive(false);
                        GameManager._instance.specialcardObj = null;
                    }
                    // The entry is rebuilt from fields 0 to 3 with the new slot appended as field
                    // 4, so an entry with fields "15", "x", "K", "y" moved into slot 3 becomes
                    // "15_x_K_y_3", and it is then added to the MyID property list.
                    transferableCardList[i] = GameManager._instance.convertSplitStrToStr(transferableCardList[i], 0) + "_" + GameManager._instance.convertSplitStrToStr(transferableCardList[i], 1) + "_" + GameManager._instance.convertSplitStrToStr(transferableCardList[i], 2) + "_" + GameManager._instance.convertSplitStrToStr(transferableCardList[i], 3) + "_" + tempIndex;
                    tempPropertyList.Add(transferableCardList[i]);
                    Debug.Log("--- added " + transferableCardList[i]);
                }

                //====> Refilling the result captured from gameObject
                GameManager._instance.indexColorPropertyDictionary[tempIndex] = GameManager._instance.convertSplitStrToStr(transferableCardList[0], 2); ;


                // Once every card is placed, the line above labels the slot with field 2 of the
                // first entry, which throws ArgumentOutOfRangeException if transferableCardList is
                // empty; each moved index then goes through propertyCardShifting credited to
                // dealBreakerId.
                for(int i = 0;i<confischateIndexList.Count;i++)
                {
                    GameManager._instance.propertyCardShifting(tempPropertyList, true, confischateIndexList[i], GameManager._instance.dealBreakerId);
                }
            }
            GameManager._instance.isDealBreaker = false;
            GameManager._instance.tempSubSetCardsPanel.SetActive(false);
            // dealBreakerCards is cleared on every call; confischateIndexList is filled only when
            // myId equals MyID, so on other calls the report sends an empty list.
            GameManager._instance.dealBreakerCards.Clear();
            ConfiscationPropertyCardDetailsEvent._instance.ConfiscatedDataToFirebase(GameManager._instance.dealBreakerId, confischateIndexList);
        }
        //=================================================================================================================//
        //================> Forced Deal
        if (GameManager._instance.isForcedDeal)
        {
            // Forced deal places the taken card like the sly branch, shows the MyID property list
            // through ForceDealCardShow after placement, and sets Globals.tempForcedDeal while
            // leaving isForcedDeal set; ForcedDealFunctionalityMyPart clears both when it runs.
            Globals.isCardTakenFromOpponent = true;
            List<string> tempPropertyList = new List<string>();
            if (GameManager._instance.MyID == "P1")
            {
                tempPropertyList = GameManager._instance.user1_propertyCards;
            }
            else if (GameManager._instance.MyID == "P2")
            {
                tempPropertyList = GameManager._instance.user2_propertyCards;
            }
            else if (GameManager._instance.MyID == "P3")
            {
                tempPropertyList =GameManager._instance.user3_propertyCards;
            }
            else if (GameManager._instance.MyID == "P4")
            {
                tempPropertyList = GameManager._instance.user4_propertyCards;
            }
            else if (GameManager._instance.MyID == "P5")
            {
                tempPropertyList = GameManager._instance.user5_propertyCards;
            }
            if (myId == GameManager._instance.MyID)
            { 
                GameManager._instance.autoPropertyCardPlacement(tempPropertyList, cardObj.GetComponent<Cards>().indexId, true, GameManager._instance.forcedDealId);

            }
            GameManager._instance.tempSubSetCardsPanel.SetActive(false);
            ConfiscationPropertyCardDetailsEvent._instance.ConfiscatedDataToFirebase(GameManager._instance.forcedDealId, new List<int>() { cardObj.GetComponent<Cards>().indexId });
            // display the forced deal cards
            GameManager._instance.ForceDealCardShow(tempPropertyList);
            Globals.tempForcedDeal = true;
        }
        //=================================================================================================================//
        GameManager._instance.opp_propertycard_panel.SetActive(false);
        // Reached on every call, including when no deal flag was set.
        GameManager._instance.cover.SetActive(false);
    }

    //Start of ForcedDealFunctionality
    public void ForcedDealFunctionalityMyPart(GameObject cardObj, string myId)
    {
        // Second half of a forced deal. When myId equals MyID, the chosen card's index and the
        // MyID property list go to ConfiscateCard and "propertycards" is pushed; on every call the
        // force-deal panel closes, isForcedDeal and Globals.tempForcedDeal are cleared, and the
        // force-deal event is sent with forcedDealId and the card index.
        List<string> tempPropertyList = new List<string>();

        // depends on the turn for deducting the card from player's pile
        if (GameManager._instance.MyID == "P1")
        {
            tempPropertyList = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempPropertyList = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempPropertyList =GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempPropertyList = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempPropertyList = GameManager._instance.user5_propertyCards;
        }
        if (myId == GameManager._instance.MyID)
        {
            GameManager._instance.ConfiscateCard(cardObj.GetComponent<Cards>().indexId, tempPropertyList);
            PlayerData_firebase._instance.changePlayerDataToFirebase("propertycards");
        }

        GameManager._instance.forceDealPanel.SetActive(false);
        GameManager._instance.isForcedDeal = false;
        Globals.tempForcedDeal = false;
        Debug.Log("YYYYYYYYYYYYYYYYYYYYYYYYYYY");
        ForceDealDetailsEvent_firebase._instance.changeForceDealDetailsEventToFirebase(GameManager._instance.forcedDealId, cardObj.GetComponent<Cards>().indexId);

    }

    //Start of Merchant Deal Functionality
    public void MerchantDealFunctionality(GameObject cardObj, string myId, int val)
    {
        // Merchant deal places the chosen card credited to merchantDealId, reports it, then turns
        // the deal into a rent charge of val that the local player pays through
        // AutoDeductMoneyCard.
        List<string> tempPropertyList = new List<string>();

        if (GameManager._instance.MyID == "P1")
        {
            tempPropertyList = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempPropertyList = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempPropertyList =GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempPropertyList = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempPropertyList =GameManager._instance.user5_propertyCards;
        }

        if (myId == GameManager._instance.MyID)
        {
            
            GameManager._instance.autoPropertyCardPlacement(tempPropertyList, cardObj.GetComponent<Cards>().indexId, true, GameManager._instance.merchantDealId);
        }
        GameManager._instance.tempSubSetCardsPanel.SetActive(false);
        ConfiscationPropertyCardDetailsEvent._instance.ConfiscatedDataToFirebase(GameManager._instance.merchantDealId, new List<int>() { cardObj.GetComponent<Cards>().indexId });

        // merchantDealId uses the form "PlayerN" while rentTaker uses "PN", so "Player3" becomes
        // "P3"; any other value leaves rentTaker as it was.
        if (GameManager._instance.merchantDealId == "Player1")
        {
            rentTaker = "P1";
        }
        else if (GameManager._instance.merchantDealId == "Player2")
        {
            rentTaker = "P2";
        }
        else if (GameManager._instance.merchantDealId == "Player3")
        {
            rentTaker = "P3";
        }
        else if (GameManager._instance.merchantDealId == "Player4")
        {
            rentTaker = "P4";
        }
        else if (GameManager._instance.merchantDealId == "Player5")
        {
            rentTaker = "P5";
        }
        // rentTaker, isRentFlag and rentAmountWillPay are all set before AutoDeductMoneyCard is
        // called with MyID; for example val 4 sets rentAmountWillPay to 4.
        GameManager._instance.isRentFlag = true;
        rentAmountWillPay = val;
        AutoDeductMoneyCard(GameManager._instance.MyID);
        GameManager._instance.isMerchantDeal = false;
        GameManager._instance.tempSubSetCardsPanel.SetActive(false);
        GameManager._instance.opp_propertycard_panel.SetActive(false);
        GameManager._instance.cover.SetActive(false);
    }

    //Start of recurruing random property cards
    public void placePropertyCardAutometically(string renTaker, List<int> rentedPropertyList, string otherUserName, Action<int> propertyCardCallback = null, string whoPayTheCard = "")
    {
        // Places property cards received as rent into the local pile and counts payments when the
        // local player is the rent taker. Whenever a callback is given, every path either calls it
        // with 0 or hands it to changePropertyDataToFirebaseWithCallback.
        for (int i = 0; i < rentedPropertyList.Count; i++)
        {
            Debug.Log("luga luga luga luga =======>>" + rentedPropertyList[i] + " :whoPayTheCard:"+ whoPayTheCard);
        }
        List<string> tempPropertyList = new List<string>();

        if (GameManager._instance.MyID == "P1")
        {
            tempPropertyList = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempPropertyList = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempPropertyList = GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempPropertyList = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempPropertyList = GameManager._instance.user5_propertyCards;
        }
        // Each call where renTaker equals MyID counts one payer; when the count reaches
        // noOfPlayerHasToBePaid exactly, the rent timer stops and any pending restartTimer invoke
        // is cancelled before restartTimer runs at once. With three payers expected, only the
        // third call restarts it.
        if (renTaker == GameManager._instance.MyID)
        {
            noOfPlayerPaid++;
            //compareing number of players
            if (noOfPlayerPaid == noOfPlayerHasToBePaid)
            {
                GameManager._instance.rentGameTimerStop();
                GameManager._instance.CancelInvoke("restartTimer");
                GameManager._instance.restartTimer();
            }
        }
        //===========================

        if (otherUserName == GameManager._instance.MyID)
        {
            // otherUserName equal to MyID means the local player receives the cards: each index is
            // placed with no deal id, and only a non-empty list leads to a "propertycards" push.
            for (int i = 0; i < rentedPropertyList.Count; i++)
            {
                GameManager._instance.autoPropertyCardPlacement(tempPropertyList, rentedPropertyList[i], false, string.Empty);
            }
            //======> card plcement auotomatocc

            if (rentedPropertyList.Count > 0)
            {
                if (propertyCardCallback == null)
                {
                    PlayerData_firebase._instance.changePlayerDataToFirebase("propertycards");
                }
                else
                {
                    PlayerData_firebase._instance.changePropertyDataToFirebaseWithCallback("propertycards", propertyCardCallback);
                }
            }
            else
            {
                // With no cards to place there is no Firebase write, so the callback is answered
                // directly with 0 and the caller still gets a reply.
                if (propertyCardCallback != null)
                {
                    propertyCardCallback(0);
                }
            }

            return;
        }
        else if (otherUserName.Trim().Length > 0)
        {
            // A non-blank otherUserName naming someone else means none of the cards come to this
            // player. otherUserName must not be null here, since Trim is called on it.
            if (propertyCardCallback != null)
            {
                propertyCardCallback(0);
            }
            return;
        }
        // With a blank otherUserName the cards go to the rent taker, matched in either form by the
        // last character of MyID: "P2" accepts a renTaker of "P2" or "Player2".
        string numbers = GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        string checkingUserName1 = "P" + numbers;
        string checkingUserName2 = "Player" + numbers;
        if (renTaker == checkingUserName1 || renTaker == checkingUserName2)
        {
            // A whitespace-only otherUserName passes the blank check above but fails this one, and
            // falls to the else that answers the callback with 0.
            if (otherUserName == string.Empty)
            {
                for (int i = 0; i < rentedPropertyList.Count; i++)
                {
                    // In this path the cards are credited to whoPayTheCard instead of an empty id.
                    GameManager._instance.autoPropertyCardPlacement(tempPropertyList, rentedPropertyList[i], false, whoPayTheCard);
                }

                if (rentedPropertyList.Count > 0)
                {
                    if (propertyCardCallback == null)
                    {
                        PlayerData_firebase._instance.changePlayerDataToFirebase("propertycards");
                    }
                    else
                    {
                        PlayerData_firebase._instance.changePropertyDataToFirebaseWithCallback("propertycards", propertyCardCallback);
                    }
                }
                else
                {
                    if (propertyCardCallback != null)
                    {
                        propertyCardCallback(0);
                    }
                }

            }
            else
            {
                if (propertyCardCallback != null)
                {
                    propertyCardCallback(0);
                }
            }
        }
        else
        {
            if (propertyCardCallback != null)
            {
                propertyCardCallback(0);
            }
        }

    }

    //Start of recurruing random land cards
    public void placeLandCardAutometically(string renTaker, List<int> getlandCardList)
    {
        // Counterpart of placePropertyCardAutometically for land cards: only when renTaker equals
        // MyID does it count the payer, restart the timer on reaching noOfPlayerHasToBePaid, and
        // place each index with the flag set to true. It makes no Firebase push and takes no
        // callback.
        List<string> tempPropertyList = new List<string>();
        if (GameManager._instance.MyID == "P1")
        {
            tempPropertyList = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempPropertyList = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempPropertyList =GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempPropertyList = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempPropertyList = GameManager._instance.user5_propertyCards;
        }
        if (renTaker == GameManager._instance.MyID)
        {
            noOfPlayerPaid++;
            //compareing number of players
            if (noOfPlayerPaid == noOfPlayerHasToBePaid)
            {
                GameManager._instance.rentGameTimerStop();
                GameManager._instance.CancelInvoke("restartTimer");
                GameManager._instance.restartTimer();
            }

            for (int i = 0; i < getlandCardList.Count; i++)
            {
                GameManager._instance.autoPropertyCardPlacement(tempPropertyList, getlandCardList[i], true, string.Empty);
            }
        }
    }

    /// <summary>
    /// Works out which of the local player's money cards would cover rentAmountWillPay, taking the
    /// highest values first, then closes the pay-rent panel.
    /// </summary>
    void endRentTime()
    {
        List<string> tempMoneyCardList = new List<string>();
        List<int> removelsIndexValue = new List<int>();

        Dictionary<int, int> cardIdwithCardValue = new Dictionary<int, int>();
        Dictionary<int, int> sortedList = new Dictionary<int, int>();
        int temp = 0, sum = 0;
       
        if (GameManager._instance.MyID == "P1")
        {
            tempMoneyCardList = GameManager._instance.user1_moneyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempMoneyCardList = GameManager._instance.user2_moneyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempMoneyCardList = GameManager._instance.user3_moneyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempMoneyCardList = GameManager._instance.user4_moneyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempMoneyCardList = GameManager._instance.user5_moneyCards;
        }



        for (int i = 0; i < tempMoneyCardList.Count; i++)
        {
            int intIndex = 0;
            int tempCardValue = 0;
            // Each entry's value is read from the eachCardValue key of the CardsInfo hashtable at
            // the card index, and temp sums all of them. Two entries with the same index make
            // Dictionary.Add throw ArgumentException.
            intIndex = int.Parse(GameManager._instance.convertSplitStrToStr(tempMoneyCardList[i], 0));
            tempCardValue = Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[intIndex])["eachCardValue"]);
            cardIdwithCardValue.Add(intIndex, tempCardValue);
            temp += tempCardValue;
        }
        // Cards are chosen only when the total covers the rent; when it falls short,
        // removelsIndexValue stays empty.
        if (temp >= rentAmountWillPay)
        {

            // Greedy pick by descending value until the running sum reaches the rent: values 5, 3,
            // 2, 1 against a rent of 6 take 5 (sum 5) and then 3 (sum 8) and stop, so two cards
            // are chosen even though 5 and 1 would make exactly 6.
            foreach (var item in cardIdwithCardValue.OrderByDescending(key => key.Value))
            {
                sortedList.Add(item.Key, item.Value);
            }
            int key=0, value=0;
            for (int i = 0; i < sortedList.Count; i++)
            {
                var item = sortedList.ElementAt(i);
                key = item.Key;
                value = item.Value;
                sum += value;
                removelsIndexValue.Add(key);
                if (sum >= rentAmountWillPay)
                {
                    break;
                }
            }
        }





        GameManager._instance.payRentMoneyPanel.SetActive(false);
    }

}
