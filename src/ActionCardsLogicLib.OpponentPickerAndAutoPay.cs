/*
 * Runs the local player's rent-card flow, the opponent choice for targeted action cards, and the
 * automatic payment of a rent charge from a player's money cards. checkToPlayRentCard matches the
 * rent card's colours against the player's filled property slots and opens the property panel.
 * selectRentCardSet then prices the chosen slot, sets rentAmountWillPay, fills
 * selectedOpponentList and calls press_send, which hands off to play_rent, play_DebtCollector or
 * play_TrafficFine. press_selectOpponent and confirmMsg_yes route the other targeted cards by
 * placedCardName, with revealUserId carrying the tapped opponent index between them.
 * AutoDeductMoneyCard, reached through invokeMyAutoDeductMoneyCard once the shared lock is free,
 * moves money cards covering rentAmountWillPay to rentTaker, or gives all it can and asks property
 * cards for the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System.Collections;

public partial class ActionCardsLogicLib : MonoBehaviour
{
    /// <summary>
    /// Returns true when the local player owns a property card of one of the comma-separated
    /// colours in a counted slot; true opens the property selection panel, false shows a message in
    /// the user comment box instead. For example, colors "Red,Blue" gives colorArr ["Red","Blue"].
    /// </summary>
    public bool checkToPlayRentCard(string colors)
    {
        // colorArr is kept as a field because selectRentCardSet later accepts a slot only if its
        // colour is in this list. Split keeps spaces, so "Red, Blue" yields " Blue", which will
        // not equal a card colour.
        colorArr.Clear();
        colorArr = colors.Split(',').ToList();

        bool isCard = false;

        // myCardArr is GameManager's own list for MyID, not a copy; for an unknown MyID it stays
        // empty and the method returns false.
        List<string> myCardArr = new List<string>();

        if (GameManager._instance.MyID == "P1")
        {
            myCardArr = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            myCardArr = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            myCardArr = GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            myCardArr = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            myCardArr = GameManager._instance.user5_propertyCards;
        }

        // Counts slots in enumeration order until the first empty colour, so only the leading
        // filled run is checked: values Red, Blue, empty, Green give 2, and the Green slot is
        // skipped.
        int filledSlotCount = 0;
        foreach (KeyValuePair<int, string> item in GameManager._instance.indexColorPropertyDictionary)
        {
            if (item.Value != string.Empty)
            {
                filledSlotCount++;
            }
            else
            {
                break;
            }
        }

        // For every wanted colour and every counted slot, scans the cards for one whose field 4
        // (slot index) equals the slot key and whose field 2 (colour) equals the colour. Once
        // isCard is true it stays true; the break leaves only the innermost loop.
        for (int _x = 0; _x < colorArr.Count; _x++)
        {
            for (int _id = 0; _id < filledSlotCount; _id++)
            {
                // ElementAt takes the slot by position, matching the order the counting loop used
                // above.
                KeyValuePair<int, string> item = GameManager._instance.indexColorPropertyDictionary.ElementAt(_id);

                int dummyCount = 0;
                for (int j = 0; j < myCardArr.Count; j++)          // cards in the user's property deck 
                {
                    string _propertyCardColor = GameManager._instance.convertSplitStrToStr(myCardArr[j], 2);
                    // int.Parse throws if a card string's field 4 is not a number.
                    int propertyCardPosIndex = int.Parse(GameManager._instance.convertSplitStrToStr(myCardArr[j], 4));

                    if (item.Key == propertyCardPosIndex && colorArr[_x] == _propertyCardColor)
                    {
                        isCard = true;
                        break;
                    }
                }
            }
        }

        if (isCard)
        {
            // setPostion is called only after the panel is active.
            selectPropertyCardPanel.SetActive(true);
            selectPropertyCardPanel.GetComponent<RentPanel>().setPostion();
        }
        else
        {
            GameManager._instance.userComment.SetActive(true);
            // The Arabic branch passes its text through MyArabicFixer.Fix before showing it; the
            // English branch sets plain text.
            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix ("ليس هناك أرض بهذا اللون");
                            
            }
            else
            {
              
           
                GameManager._instance.userCommentTxt.text = "Don't have any property of this color.";
            }

        }

        return isCard;
    }

    /// <summary>
    /// Prices rent for slot posId. The amount is the sum of any Church (moneyValue), Hotel, House
    /// and PrivateArea (eachCardValue) cards in that slot plus the rent-table entry for the slot's
    /// card count. If the slot's colour is in colorArr it sets rentAmountWillPay, picks opponents
    /// and calls press_send; otherwise it shows a MsgBox popup.
    /// </summary>
    public void selectRentCardSet(int posId)
    {
        // The indexer throws if posId is not a key of indexColorPropertyDictionary.
        string color = GameManager._instance.indexColorPropertyDictionary[posId];

        int churchCardValue = 0;
        int hotelCardValue = 0;
        int houseCardValue = 0;
        int soloCardValue = 0;
        int cardValue = 0;
        int valueOfCards = 0;

        List<string> tempPropertyCardList = new List<string>();

        // "Bonus", "all" and empty slot colours are resolved from the slot's cards;
        // tempPropertyCardList is still an empty list at this point.
        if (color == "Bonus" || color == "all" || color == string.Empty)
        {
            color = GameManager._instance.GetPropertyCardColorFromTheIndexNumber(posId, tempPropertyCardList);
        }


        // If the colour stays empty or "all", nothing is added, valueOfCards stays 0, and the
        // colorArr test below decides what happens.
        if (color != string.Empty && color != "all")
        {

            if (GameManager._instance.MyID == "P1")
            {
                tempPropertyCardList = GameManager._instance.user1_propertyCards;
            }
            else if (GameManager._instance.MyID == "P2")
            {
                tempPropertyCardList = GameManager._instance.user2_propertyCards;
            }
            else if (GameManager._instance.MyID == "P3")
            {
                tempPropertyCardList = GameManager._instance.user3_propertyCards;
            }
            else if (GameManager._instance.MyID == "P4")
            {
                tempPropertyCardList = GameManager._instance.user4_propertyCards;
            }
            else if (GameManager._instance.MyID == "P5")
            {
                tempPropertyCardList = GameManager._instance.user5_propertyCards;
            }


            for (int i = 0; i < tempPropertyCardList.Count; i++)
            {
                // Field 0 of a card string is its key into CardsInfo; field 4 is its slot index.
                int cardGivenIndex = int.Parse(GameManager._instance.convertSplitStrToStr(tempPropertyCardList[i], 0));
                int propertyCardPosIndex = int.Parse(GameManager._instance.convertSplitStrToStr(tempPropertyCardList[i], 4));

                Hashtable hashTable = (Hashtable)GameManager._instance.CardsInfo[cardGivenIndex];

                string cardNameFirebase = hashTable["cardName"].ToString();

                // Only cards in the chosen slot count. Each match overwrites its variable, so with
                // two cards of one name the last one read wins.
                if (propertyCardPosIndex == posId)
                {
                    if (cardNameFirebase == "Church")
                    {
                        churchCardValue = Convert.ToInt32(hashTable["moneyValue"]);
                    }
                    if (cardNameFirebase == "Hotel")
                    {
                        hotelCardValue = Convert.ToInt32(hashTable["eachCardValue"]);
                    }
                    if (cardNameFirebase == "House")
                    {
                        houseCardValue = Convert.ToInt32(hashTable["eachCardValue"]);
                    }
                    if (cardNameFirebase == "PrivateArea")
                    {
                        soloCardValue = Convert.ToInt32(hashTable["eachCardValue"]);
                    }
                }
            }

            // The rent table is indexed by card count minus one, capped at the full set size. With
            // colorSetDic["X"] = 3, two cards read cardColorCountRent["X"][1], and four cards read
            // ["X"][2].
            int actionCardPropertyCount = GameManager._instance.GetPropertyCardNumberFromTheIndexNumber(posId, tempPropertyCardList);

            if (actionCardPropertyCount < GameManager._instance.colorSetDic[color])
            {
                cardValue = GameManager._instance.cardColorCountRent[color][actionCardPropertyCount - 1];
            }
            else{
                cardValue = GameManager._instance.cardColorCountRent[color][GameManager._instance.colorSetDic[color] - 1];
            }
        }


        valueOfCards = churchCardValue + hotelCardValue + houseCardValue + soloCardValue + cardValue;


        Debug.Log(cardValue + "XXXXXXXXXXXXXX  Total cards value >>" + valueOfCards);

        // ------------------ check if the property card has proper rent card color ---------------------

        if (colorArr.IndexOf(color) > -1)
        {

            // Reached only when the resolved colour is one of the rent card's colours; the
            // property panel closes before opponents are chosen.
            selectPropertyCardPanel.SetActive(false);


            // In a 1on1 game without send-to-all, playerArr[0] is the only possible target, so it
            // is chosen directly and the rent panel stays hidden.
            if (!sendtoAllFlag)
            {
                
                //default set true for 1&1 game play
                if (Globals.playerOption == "1on1")
                {
                    GameManager._instance.rentPanel.SetActive(false);
                    revealUserId = 0;

                    selectedOpponentList.Clear();
                    selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                }
            }

            // Send-to-all adds the first N players in playerArr, N being the opponent count in
            // playerOption ("1on3" adds three). The list is not cleared first here.
            if (sendtoAllFlag)
            {
                if (Globals.playerOption == "1on1")
                {
                    selectedOpponentList.Add(GameManager._instance.playerArr[0].name);
                }
                else if (Globals.playerOption == "1on2")
                {
                    selectedOpponentList.Add(GameManager._instance.playerArr[0].name);
                    selectedOpponentList.Add(GameManager._instance.playerArr[1].name);
                }
                else if (Globals.playerOption == "1on3")
                {
                    selectedOpponentList.Add(GameManager._instance.playerArr[0].name);
                    selectedOpponentList.Add(GameManager._instance.playerArr[1].name);
                    selectedOpponentList.Add(GameManager._instance.playerArr[2].name);
                }
                else if (Globals.playerOption == "1on4")
                {
                    selectedOpponentList.Add(GameManager._instance.playerArr[0].name);
                    selectedOpponentList.Add(GameManager._instance.playerArr[1].name);
                    selectedOpponentList.Add(GameManager._instance.playerArr[2].name);
                    selectedOpponentList.Add(GameManager._instance.playerArr[3].name);
                }
            }

            // Double rent doubles the price; valueOfCards 6 gives rentAmountWillPay 12.
            if (isDoubleRentPlayed)
            {
                rentAmountWillPay = valueOfCards * 2;
            }
            else
            {
                rentAmountWillPay = valueOfCards;
            }

            Debug.Log(valueOfCards + "XXXXXXXXXXXXXX  Total cards value >>" + rentAmountWillPay);

           
            // press_send acts only if selectedOpponentList is non-empty. In a multi-opponent game
            // without send-to-all, nothing is sent until press_selectOpponent supplies a player.
            press_send();
        }
        else
        {

            // The MsgBox prefab is parented under msgBox with zero offsets, so it stretches over
            // the parent's rect; the scale is reset to 1 after parenting.
            GameObject tableyObject = (GameObject)Instantiate(Resources.Load("myprefab/popup/MsgBox"));
            tableyObject.transform.SetParent(GameManager._instance.msgBox.transform);

            tableyObject.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            tableyObject.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;

            tableyObject.transform.localScale = new Vector3(1f, 1f, 1f);

            if (Globals.languageChoosen == "Arabic")
            {
                tableyObject.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix ("اختر البطاقة المناسبة"));
            }
            else
            {
                tableyObject.GetComponent<Msgbox>().setDescriptionTxt("Please select proper card.");
            }
        }
    }

    /// <summary>
    /// Handles a tap on opponent button id. Ids in blockLeavePlayerRentSelectionPanel are ignored.
    /// Otherwise it highlights that button alone and makes that player the only selected opponent.
    /// MerchantDeal first checks that the target has property and that the player can afford it.
    /// Listed cards then go on to press_send or confirmMsg_yes.
    /// </summary>
    public void press_selectOpponent(int id)
    {
        if(UIHandlerFirebase._instance.blockLeavePlayerRentSelectionPanel.IndexOf(id) > -1)
        {
            return;
        }

        revealUserId = 0;

        Image img = null;

        // Because the list is cleared first, every tap replaces the previous pick, and the list
        // then holds just the tapped player's name.
        selectedOpponentList.Clear();

        // Every button is reset to translucent white before the chosen one is tinted dark.
        for (int i = 0; i < userList.Count; i++)
        {
            img = userList[i].GetComponent<Image>();
            img.color = new Color32(255, 255, 255, 150);
        }

        if (selectedOpponentList.IndexOf(GameManager._instance.playerArr[id].name) == -1)
        {
            img = userList[id].GetComponent<Image>();
            img.color = new Color32(0, 0, 0, 150);

            selectedOpponentList.Add(GameManager._instance.playerArr[id].name);
        }
        else
        {
            img = userList[id].GetComponent<Image>();
            img.color = new Color32(255, 255, 255, 150);
            selectedOpponentList.Remove(GameManager._instance.playerArr[id].name);
        }

        if (placedCardName == "MerchantDeal")
        {
            // The first space-separated token of the money text is taken as the player's total;
            // int.Parse throws if it is not numeric.
            string[] totalStr = GameManager._instance.myTotalMoneyTxt.text.Split(' ');
            returnSelectedUsersCard(selectedOpponentList[0]);
            // The lowest value is read from selectedOpponent_PropCard right after
            // returnSelectedUsersCard runs for the chosen name, so these two calls must stay in
            // this order.
            int lowestCardValue = GameManager._instance.checkForOpponentLowestCardValue(selectedOpponent_PropCard);

            // A result of 100 leads to the no-property message. A lowest value above the player's
            // total leads to the not-enough-money message. Both close the rent panel and return
            // before anything is played.
            if (lowestCardValue == 100)
            {
                GameManager._instance.userComment.SetActive(true);
                if (Globals.languageChoosen =="Arabic"){
                             GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix ("الخصم لا يملك أرض مناسبة لبطاقتك");
                            }
                else{

                    
                GameManager._instance.userCommentTxt.text = "Chosen opponent has no property cards to use your action.";
                }
                GameManager._instance.rentPanel.SetActive(false);
                return;
            }
            else
            {
                if(lowestCardValue > int.Parse(totalStr[0]))
                {
                    GameManager._instance.userComment.SetActive(true);
                    if (Globals.languageChoosen =="Arabic"){
                             GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix ("لا تملك المال الكافي");
                            }
                else{

                        GameManager._instance.userCommentTxt.text = "Don't have enough money to use this action on this player.";
                }
                    GameManager._instance.rentPanel.SetActive(false);
                    return;
                }
            }
        }

        ///Action Cards which require selection of the opponent come inside this function
        {
            // Only these card names go on to be played; for any other name the tap just changes
            // the highlight and the selection.
            if (
            (placedCardName == "Rent" || placedCardName == "RevealTheHidden" || 
                placedCardName == "HandExchanger" || placedCardName == "TakeANap" || 
                placedCardName == "CardThief" || placedCardName == "PlayOnce" ||
                placedCardName == "ConfiscationDeal" || placedCardName == "SlyDeal" || 
                placedCardName == "PowerfulSlyDeal" || placedCardName == "JokerDeal" || 
                placedCardName == "MerchantDeal" || placedCardName == "DealBreaker" || 
                placedCardName == "YouPayNotMe" || placedCardName == "ForcedDeal" || 
                placedCardName == "ForcePayment" || placedCardName == "ItsMyBirthDay" || 
                placedCardName == "DebtCollector" || placedCardName == "TrafficFine") 
            )
            {
                // Rent in 1on1 without send-to-all ignores id, targets playerArr[0] and sends at
                // once.
                if (placedCardName == "Rent" && Globals.playerOption == "1on1" && !sendtoAllFlag) 
                {
                    revealUserId = 0;

                    selectedOpponentList.Clear();
                    selectedOpponentList.Add(GameManager._instance.playerArr[0].name);

                    press_send();
                }
                else
                {
                    // Other cards keep the tapped index in revealUserId; most branches of
                    // confirmMsg_yes use it and then reset it to 0.
                    revealUserId = id;
                    confirmMsg_yes ();
                }
            }
        }
    }

    /// <summary>
    /// Plays placedCardName against the opponent index in revealUserId and then always calls
    /// press_send. press_send only acts for Rent, DebtCollector and TrafficFine, and only when
    /// selectedOpponentList has entries, in which case it also closes the rent panel this method
    /// may have just opened.
    /// </summary>
    public void confirmMsg_yes()
    {
        confirmMsg.SetActive(false);
        if (placedCardName == "RevealTheHidden")
        {
            GameManager._instance.rentPanel.SetActive(false);
            // RevealTheHidden, unlike the other opponent branches, leaves revealUserId unchanged
            // afterwards.
            play_RevealTheHidden(revealUserId);

        }
        else if (placedCardName == "HandExchanger")
        {
            GameManager._instance.rentPanel.SetActive(false);
            play_HandExchanger(revealUserId);
            revealUserId = 0;
        }
        else if (placedCardName == "TakeANap")
        {
            GameManager._instance.rentPanel.SetActive(false);
            play_TakeANap(revealUserId);

            revealUserId = 0;
        }
        else if (placedCardName == "PlayOnce")
        {
            GameManager._instance.rentPanel.SetActive(false);
            play_PlayOnce(revealUserId);

            revealUserId = 0;
        }
        else if (placedCardName == "CardThief")
        {
            GameManager._instance.rentPanel.SetActive(false);
            play_CardThief(revealUserId);
            revealUserId = 0;

        }
        else if (placedCardName == "Rent")
        {
            // The first confirmation of a playable double rent marks it played and reopens the
            // opponent picker; selectRentCardSet later reads isDoubleRentPlayed to double the
            // price. When moves remain, the force-payment popup is shown as well.
            if (isDoubleRentPlayable && !isDoubleRentPlayed)
            {
                isDoubleRentPlayed = true;

                if (Globals.tempMoveCount > 0) 
                {
                    showPopupFor_forcePayment (true);
                }

                GameManager._instance.rentPanel.SetActive(true);

                if (Globals.languageChoosen == "Arabic")
                {
                    GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم المطلوب");
                }
                else
                {
                    GameManager._instance.rentPanelTxt.text = "Tap to select opponent.";
                }
            }

            // The force-payment flag is set at most once, and only while it is playable and not
            // yet played.
            if (isForcePaymentPlayable && !isForcePaymentPlayed) 
            {
                isForcePaymentPlayed = true;
            }
        }
        else if (placedCardName == "DebtCollector" || placedCardName == "TrafficFine" || placedCardName == "MonopolyDeal")
        {
            GameManager._instance.rentPanel.SetActive(true);

            if (Globals.languageChoosen == "Arabic")
            {
                GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم المطلوب");
            }
            else
            {
                GameManager._instance.rentPanelTxt.text = "Tap to select opponent.";
            }

            if (isForcePaymentPlayable && !isForcePaymentPlayed) 
            {
                isForcePaymentPlayed = true;
            }
        }
        else if (placedCardName == "ItsMyBirthDay")
        {
            if (isForcePaymentPlayable && !isForcePaymentPlayed) 
            {
                isForcePaymentPlayed = true;
            }

            // The birthday card is played with tempCardObj and no opponent index.
            play_ItsMyBirthDay (tempCardObj);
        }
        else if (placedCardName == "ConfiscationDeal")
        {

            GameManager._instance.rentPanel.SetActive(false);
            play_ConfiscationDeal(revealUserId);

            revealUserId = 0;
        }
        else if (placedCardName == "SlyDeal")
        {
            GameManager._instance.rentPanel.SetActive(false);
            play_SlyDeal(revealUserId);

            revealUserId = 0;
        }
        else if (placedCardName == "PowerfulSlyDeal")
        {

            GameManager._instance.rentPanel.SetActive(false);
            play_PowerfulSlyDeal(revealUserId);

            revealUserId = 0;
        }
        else if (placedCardName == "JokerDeal")
        {

            GameManager._instance.rentPanel.SetActive(false);
            play_JokerDeal(revealUserId);

            revealUserId = 0;
        }
        else if (placedCardName == "MerchantDeal")
        {
            GameManager._instance.rentPanel.SetActive(false);
            play_MerchantDeal(revealUserId);

            revealUserId = 0;
        }
        else if (placedCardName == "DealBreaker")
        {

            GameManager._instance.rentPanel.SetActive(false);
            play_DealBreaker(revealUserId);

            revealUserId = 0;
        }
        else if (placedCardName == "YouPayNotMe")
        {
            GameManager._instance.rentPanel.SetActive(false);

            List<string> afterPlayOpponentList = new List<string>();
            // The target id is "P" plus the last character of the entry at revealUserId, so
            // "Player3" gives "P3". That id is removed from youPayNotMeSenderList, and the action
            // is written with rentAmountWillPay as its amount.
            string sendingUser = youPayNotMeSenderList[revealUserId];
            string newUser = "P" + sendingUser.Substring(sendingUser.Length - 1);
            afterPlayOpponentList.Add(newUser);
            youPayNotMeSenderList.Remove(newUser);

            ActioncardData_firebase._instance.changeActionCardDataToFirebase(dragCard, rentAmountWillPay.ToString(), GameManager._instance.MyID, afterPlayOpponentList, "0");

            revealUserId = 0;
        }
        else if (placedCardName == "ForcedDeal")
        {

            GameManager._instance.rentPanel.SetActive(false);
            play_ForcedDeal(revealUserId);
            revealUserId = 0;

        }

        // Runs after every branch, including cards with no match above.
        press_send();
    }

    /// <summary>
    /// Declining clears the double-rent and force-payment playable flags. When double rent was
    /// playable and moves remain, it shows the force-payment popup; a birthday card is still
    /// played.
    /// </summary>
    public void confirmMsg_no()
    {
        confirmMsg.SetActive(false);

        if (isDoubleRentPlayable)
        {
            isDoubleRentPlayable = false;
            if (Globals.tempMoveCount > 0) 
            {
                showPopupFor_forcePayment (true);
            }
        }

        if (isForcePaymentPlayable)
        {
            isForcePaymentPlayable = false;
        }

        if (placedCardName == "ItsMyBirthDay")
        {
            play_ItsMyBirthDay (tempCardObj);
        }
    }

    /// <summary>
    /// IAP===============justSayNo and powerfull No POPUP
    /// </summary>
    /// <param name="id"></param>
    public void press_selectOpponent_justSayNo_powerfulNo_panel(int id)
    {
        // Highlights only the tapped button and stores id in revealUserId for
        // justSayNo_powerfulNo_panel_send. Unlike press_selectOpponent, it has no blocked-id check
        // and changes no opponent list.
        Image img = null;

        for (int i = 0; i < justSayNo_PowerfulNo_button.Count; i++)
        {
            img = justSayNo_PowerfulNo_button[i].GetComponent<Image>();
            img.color = new Color32(255, 255, 255, 150);
        }

        img = justSayNo_PowerfulNo_button[id].GetComponent<Image>();
        img.color = new Color32(0, 0, 0, 150);

        revealUserId = id;
    }

    public void justSayNo_powerfulNo_panel_send()
    {
        // Cancels any pending restartTimer and schedules it again after TotalAdditionalTime plus
        // TotalEvtBufferTime seconds.
        GameManager._instance.CancelInvoke("restartTimer");

        GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);

        GameManager._instance.rentPanel.SetActive(false);
        justSayNo_PowerfulNo_panel.SetActive(false);

        List<string> _opponentList = new List<string> ();

        // Maps playerArr[revealUserId].name "PlayerN" to "PN"; any other name leaves _opponentList
        // empty, and the write below still happens with it.
        if (GameManager._instance.playerArr[revealUserId].name == "Player1") 
        {
            _opponentList.Add ("P1");
        }
        else if (GameManager._instance.playerArr[revealUserId].name == "Player2") 
        {
            _opponentList.Add ("P2");
        }
        else if (GameManager._instance.playerArr[revealUserId].name == "Player3") 
        {
            _opponentList.Add ("P3");
        }
        else if (GameManager._instance.playerArr[revealUserId].name == "Player4") 
        {
            _opponentList.Add ("P4");
        }
        else if (GameManager._instance.playerArr[revealUserId].name == "Player5") 
        {
            _opponentList.Add ("P5");
        }

        ActioncardData_firebase._instance.changeActionCardDataToFirebase (dragCard, string.Empty, GameManager._instance.MyID, _opponentList, "0");

        // Reset so the next opponent selection starts from index 0.
        revealUserId = 0;
    }

    public void confirmMsg_justSayNo_powerfulNo_panel_no()
    {
        confirmMsg.SetActive(false);
    }

    public void close_rentPanel()
    {
        GameManager._instance.rentPanel.SetActive(false);
    }

    public void no_confirm()
    {
        GameManager._instance.rentConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// Dispatches the three charging cards to their play methods with the current selection; with
    /// no opponent selected it does nothing and leaves the rent panel as it is.
    /// </summary>
    public void press_send()
    {
        if (selectedOpponentList.Count > 0)
        {
            if (placedCardName == "Rent")
            {
                play_rent(tempCardObj, selectedOpponentList);
            }
            else if (placedCardName == "DebtCollector")
            {
                play_DebtCollector(tempCardObj, selectedOpponentList);
            }
            else if (placedCardName == "TrafficFine")
            {
                play_TrafficFine(tempCardObj, selectedOpponentList);
            }

            GameManager._instance.rentPanel.SetActive(false);
        }
    }


    /// <summary>
    /// Does nothing while Globals.lockPlayerId holds another id. Once the lock is empty, it stops
    /// further invokes of itself by name, claims the lock with MyID and runs the payment for the
    /// local player.
    /// </summary>
    private void invokeMyAutoDeductMoneyCard()
    {
        Debug.Log("========================invokeMyAutoDeductMoneyCard>>");

        if (Globals.lockPlayerId == string.Empty)
        {
            CancelInvoke("invokeMyAutoDeductMoneyCard");
            LockPlayer_firebase._instance.setLockPlayerIdToFirebase(GameManager._instance.MyID);
            AutoDeductMoneyCard(GameManager._instance.MyID);
        }
    }


    //-----SECTION RELATED TO AUTO DEDUCT MONEY FROM CARD STARTS HERE

    private void AutoDeductMoneyCard(string deductedUserId)
    {
        // Pays rentAmountWillPay from deductedUserId's money cards to rentTaker. With enough
        // money, two greedy searches each pick a card set and the one with the smaller total is
        // sent. Otherwise every card with a non-zero moneyValue is handed over and the shortfall
        // is sought from property cards. isRentFlag is cleared and the rent timer stopped on every
        // path after the early return.
        GameManager._instance.payRentMoneyPanel.SetActive(false);

        if (!GameManager._instance.isRentFlag)
        {
            // A counter card ended the charge: give back the lock invokeMyAutoDeductMoneyCard took.
            LockPlayer_firebase._instance.setLockPlayerIdToFirebase(string.Empty);
            return;
        }

        List<string> tempArr = new List<string>();

        List<int> rentPayCardArrForBigger = new List<int>();

        List<int> tempRentArr1 = new List<int>();
        List<int> tempRentArr2 = new List<int>();

        int tempVal = 0;
        int _checkVal = 0;
        Dictionary<int, int> myMoneyDetails1 = new Dictionary<int, int>();
        Dictionary<int, int> sorted1 = new Dictionary<int, int>();
        Dictionary<int, int> sortedAsc1 = new Dictionary<int, int>();
        int totalMoneyValue = 0;
        int sendMoneyValue = 0;

        // tempArr is the payer's own list in GameManager, not a copy, so the Remove and Clear
        // calls in the shortfall branch change that list directly.
        if (deductedUserId == "P1")
        {
            tempArr = GameManager._instance.user1_moneyCards;
        }
        else if (deductedUserId == "P2")
        {
            tempArr = GameManager._instance.user2_moneyCards;
        }
        else if (deductedUserId == "P3")
        {
            tempArr = GameManager._instance.user3_moneyCards;
        }
        else if (deductedUserId == "P4")
        {
            tempArr = GameManager._instance.user4_moneyCards;
        }
        else if (deductedUserId == "P5")
        {
            tempArr = GameManager._instance.user5_moneyCards;
        }

        //clear the array
        rentAutoDeductCardList.Clear();
        // Maps card key to eachCardValue and sums it; Dictionary.Add throws if the same card key
        // appears twice.
        for (int i = 0; i < tempArr.Count; i++)
        {
            int cardNumber = int.Parse(GameManager._instance.convertSplitStrToStr(tempArr[i], 0));

            int moneyValue = Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[cardNumber])["eachCardValue"]);
            myMoneyDetails1.Add(cardNumber, moneyValue);

            totalMoneyValue += moneyValue;
        }

        Debug.Log(string.Format("--- totalMoneyValue {0} and rentAmountWillPay{1} ", totalMoneyValue, rentAmountWillPay));

        {
            if (totalMoneyValue >= rentAmountWillPay)
            {
                // sorted1 receives entries by descending value; the searches walk it by position
                // with ElementAt and rely on that insertion order being kept.
                foreach (KeyValuePair<int, int> pair1 in myMoneyDetails1.OrderByDescending(key => key.Value))
                {
                    sorted1.Add(pair1.Key, pair1.Value);
                }

                foreach (KeyValuePair<int, int> pair1 in myMoneyDetails1.OrderBy(key => key.Value))
                {
                    sortedAsc1.Add(pair1.Key, pair1.Value);
                }

                // The search removes the cards it picks from sorted1, so sorted1 is rebuilt before
                // the second search. Picked keys reach tempRentArr1 and tempRentArr2 because the
                // lists are shared by reference; sendMoneyValue is an int passed by value and
                // stays 0.
                checkForCardToGiveRent(sorted1, rentAmountWillPay, rentPayCardArrForBigger, sendMoneyValue, rentAmountWillPay, tempRentArr1);
                sendMoneyValue = 0;
                rentPayCardArrForBigger.Clear();

                sorted1.Clear();
                foreach (KeyValuePair<int, int> pair1 in myMoneyDetails1.OrderByDescending(key => key.Value))
                {
                    sorted1.Add(pair1.Key, pair1.Value);
                }

                checkForCardToGiveRent_OtherWay(sorted1, rentAmountWillPay, rentPayCardArrForBigger, sendMoneyValue, rentAmountWillPay, tempRentArr2);

                int cardValue_1 = 0;
                int cardValue_2 = 0;

                for (int i = 0; i < tempRentArr1.Count; i++)
                {
                    cardValue_1 += Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[tempRentArr1[i]])["eachCardValue"]);
                }

                for (int i = 0; i < tempRentArr2.Count; i++)
                {
                    cardValue_2 += Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[tempRentArr2[i]])["eachCardValue"]);
                }


                printTheList(tempRentArr1);
                printTheList(tempRentArr2);

                // Keeps the selection with the smaller total, so the payer overpays less; on a tie
                // tempRentArr2 is used. For example, totals 6 and 5 choose tempRentArr2.
                if (cardValue_1 >= cardValue_2)
                {
                    rentAutoDeductCardList = tempRentArr2;
                }
                else
                {
                    rentAutoDeductCardList = tempRentArr1;
                }

                printTheList(rentAutoDeductCardList);

                // newArr holds the card strings that getTheRealArray builds from the chosen keys
                // and tempArr; these are appended to rentTaker's money list.
                List<string> newArr = getTheRealArray(rentAutoDeductCardList, tempArr, "Money");

                // rentTaker may be in either "PN" or "PlayerN" form. Any other value leaves sendId
                // empty and adds nothing to any list, yet the writes below still run.
                string sendId = string.Empty;

                //*************get the real card value based on the `tempRentArr1`***************
                if (rentTaker == "P1" || rentTaker == "Player1")
                {
                    sendId = "P1";
                    GameManager._instance.user1_moneyCards.AddRange(newArr);
                }
                else if (rentTaker == "P2" || rentTaker == "Player2")
                {
                    sendId = "P2";
                    GameManager._instance.user2_moneyCards.AddRange(newArr);
                }
                else if (rentTaker == "P3" || rentTaker == "Player3")
                {
                    sendId = "P3";
                    GameManager._instance.user3_moneyCards.AddRange(newArr);
                }
                else if (rentTaker == "P4" || rentTaker == "Player4")
                {
                    sendId = "P4";
                    GameManager._instance.user4_moneyCards.AddRange(newArr);
                }
                else if (rentTaker == "P5" || rentTaker == "Player5")
                {
                    sendId = "P5";
                    GameManager._instance.user5_moneyCards.AddRange(newArr);
                }

                // Set true ahead of the two writes below; the shortfall branch sets it false only
                // when it has nothing to write.
                Globals.canResetLockPlayer = true;


                // Money totals are recomputed after the lists change and before the player's money
                // cards are sent out.
                GameManager._instance.moneyCardValuation();

                //================sending my money cards details to the firebase==================
                PlayerData_firebase._instance.changePlayerDataToFirebase("moneycards");

                MoneyCardUpdateFirebase._instance.ChangeMoneyCardToFirebase(sendId, GameManager._instance.MyID, newArr);


                //================sending my money cards details to the firebase==================


            }
            else
            {
                if (totalMoneyValue > 0)
                {
                    // Cards whose moneyValue is 0 are held back. With moneyValues 2, 0 and 3, the
                    // cards worth 2 and 3 go to rentTaker and the 0 card stays with the payer.
                    List<string> dummyCell = new List<string>();
                    for (int i = 0; i < tempArr.Count; i++)
                    {
                        int cardNumber = int.Parse(GameManager._instance.convertSplitStrToStr(tempArr[i], 0));

                        int moneyValue = Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[cardNumber])["moneyValue"]);
                        if (moneyValue == 0)
                        {
                            string moneyid = tempArr[i];
                            dummyCell.Add(moneyid);
                        }
                    }

                    for (int i = 0; i < dummyCell.Count; i++)
                    {
                        tempArr.Remove(dummyCell[i]);
                    }

                    string sendId = string.Empty;

                    if (rentTaker == "P1" || rentTaker == "Player1")
                    {
                        sendId = "P1";
                        GameManager._instance.user1_moneyCards.AddRange(tempArr);
                    }
                    else if (rentTaker == "P2" || rentTaker == "Player2")
                    {
                        sendId = "P2";
                        GameManager._instance.user2_moneyCards.AddRange(tempArr);
                    }
                    else if (rentTaker == "P3" || rentTaker == "Player3")
                    {
                        sendId = "P3";
                        GameManager._instance.user3_moneyCards.AddRange(tempArr);
                    }
                    else if (rentTaker == "P4" || rentTaker == "Player4")
                    {
                        sendId = "P4";
                        GameManager._instance.user4_moneyCards.AddRange(tempArr);
                    }
                    else if (rentTaker == "P5" || rentTaker == "Player5")
                    {
                        sendId = "P5";
                        GameManager._instance.user5_moneyCards.AddRange(tempArr);
                    }

                    // _tempArr keeps a copy of what was given, because tempArr, the payer's list,
                    // is then emptied and refilled with only the held-back cards.
                    List<string> _tempArr = new List<string>();
                    _tempArr.AddRange(tempArr);

                    //******* CLEAR AND RE-ADD THE LIST ********

                    tempArr.Clear();
                    if (dummyCell.Count > 0)
                    {
                        tempArr.AddRange(dummyCell);
                    }


                    GameManager._instance.moneyCardValuation();

                    //================sending my money cards details to the firebase==================
                    PlayerData_firebase._instance.changePlayerDataToFirebase("moneycards");

                    MoneyCardUpdateFirebase._instance.ChangeMoneyCardToFirebase(sendId, GameManager._instance.MyID, _tempArr);


                    //================sending my money cards details to the firebase==================
                }

                // The shortfall rentAmountWillPay − totalMoneyValue is asked from property cards;
                // rent 8 with money worth 5 asks for 3. totalMoneyValue is the eachCardValue sum
                // over all money cards, including any held back above.
                if (!GameManager._instance.isNoProperties)
                {
                    GiveRestOfTheRentFromPropertyCards(rentAmountWillPay - (totalMoneyValue));

                    // Nothing to give makes no write whose completion would give the lock back.
                    if (totalMoneyValue == 0 && rentAutoDeductPropertyCardList.Count == 0)
                    {
                        Globals.canResetLockPlayer = false;
                        LockPlayer_firebase._instance.setLockPlayerIdToFirebase(string.Empty);
                    }
                }
                else
                {
                    // With no properties the flag is reset and nothing further is paid.
                    GameManager._instance.isNoProperties = false;
                }
            }

        }

        // Runs after both the full-payment and shortfall paths.
        GameManager._instance.isRentFlag = false;
        GameManager._instance.rentGameTimerStop();
    }

    /// <summary>
    /// Sends only the player's money-card data, with no card transfer.
    /// </summary>
    public void sendMoneyCardsDetailsEventFromActionCards()
    {
        PlayerData_firebase._instance.changePlayerDataToFirebase("moneycards");
    }


    /// <summary>
    /// Fills mainArr, the same list as cardToGive, by repeatedly taking the first card in _cardList
    /// order whose value equals _val and removing it from _cardList. After a match it targets the
    /// exact remainder; with no match it tries _val − 1, and at 1 it uses checkClosestBiggerValue
    /// on the remainder. Trace for rent 5 with cards 3, 3, 2: tries 5, 4, takes a 3, then takes the
    /// 2 to reach 5.
    /// </summary>
    public void checkForCardToGiveRent(Dictionary<int, int> _cardList, int _val, List<int> cardToGive, int dummy, int totalVal, List<int> mainArr)
    {
        // Both parameters refer to the caller's list, so the additions below are what the caller
        // sees afterwards.
        cardToGive = mainArr;

        int cardIndex = 0;
        int moneyValue = 0;
        List<int> tempCardIndex = new List<int>();

        for (int j = 0; j < _cardList.Count; j++)
        {
            KeyValuePair<int, int> kvp = _cardList.ElementAt(j);

            cardIndex = kvp.Key;
            moneyValue = kvp.Value;

            // Only exact value matches are taken; the break keeps each call to at most one card.
            if (moneyValue == _val)
            {
                dummy += moneyValue;
                cardToGive.Add(cardIndex);

                tempCardIndex.Add(cardIndex);
                _cardList.Remove(cardIndex);
                break;
            }
        }

        mainArr = cardToGive;

        // dummy is the running total of picked cards; reaching totalVal ends the recursion, and an
        // overshoot is allowed.
        if (dummy >= totalVal)
        {
            return;
        }
        else
        {
            if (tempCardIndex.Count == 0)
            {
                // Counting down has reached 1 with no card of value 1 found, so the target
                // switches to the value checkClosestBiggerValue returns for the remainder.
                if (_val - 1 == 0)
                {
                    if (dummy < totalVal)
                    {
                        _val = checkClosestBiggerValue(totalVal - dummy, _cardList);

                        checkForCardToGiveRent(_cardList, _val, cardToGive, dummy, totalVal, mainArr);

                    }
                }
                else
                {
                    checkForCardToGiveRent(_cardList, _val - 1, cardToGive, dummy, totalVal, mainArr);
                }
            }
            else
            {
                // After a match, the next call looks for exactly the remaining amount, totalVal −
                // dummy.
                _val = totalVal - dummy;

                checkForCardToGiveRent(_cardList, _val, cardToGive, dummy, totalVal, mainArr);

            }
        }
    }


    /// <summary>
    /// Same picking as checkForCardToGiveRent, except that when no card equals _val it skips
    /// counting down and asks checkClosestBiggerValue for a target from the remainder at once.
    /// Picked keys go into the shared mainArr list, and picked entries are removed from _cardList.
    /// </summary>
    public void checkForCardToGiveRent_OtherWay(Dictionary<int, int> _cardList, int _val, List<int> cardToGive, int dummy, int totalVal, List<int> mainArr)
    {
        cardToGive = mainArr;

        int cardIndex = 0;
        int moneyValue = 0;
        List<int> tempCardIndex = new List<int>();


        for (int j = 0; j < _cardList.Count; j++)
        {
            KeyValuePair<int, int> kvp = _cardList.ElementAt(j);

            cardIndex = kvp.Key;
            moneyValue = kvp.Value;

            if (moneyValue == _val)
            {
                dummy += moneyValue;
                cardToGive.Add(cardIndex);

                tempCardIndex.Add(cardIndex);
                _cardList.Remove(cardIndex);
                break;
            }
        }

        mainArr = cardToGive;

        // Stops once the picked cards reach or pass totalVal.
        if (dummy >= totalVal)
        {
            return;
        }
        else
        {

            if (tempCardIndex.Count == 0)
            {
                if (dummy < totalVal)
                {
                    _val = checkClosestBiggerValue(totalVal - dummy, _cardList);

                    checkForCardToGiveRent_OtherWay(_cardList, _val, cardToGive, dummy, totalVal, mainArr);

                }
               
            }
            else
            {
                // After a match, the next call targets the exact remainder totalVal − dummy.
                _val = totalVal - dummy;

                checkForCardToGiveRent_OtherWay(_cardList, _val, cardToGive, dummy, totalVal, mainArr);

            }

        }
    }
    //-----SECTION RELATED TO AUTO DEDUCT MONEY FROM CARD ENDS HERE
}
