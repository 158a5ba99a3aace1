/*
 * Settles rent from the local player's property cards, prompts for Double the Rent or Force
 * Payment, checks receivers' hands for rejector cards and finishes a pending action card when a
 * player leaves. Per-player hands, money and property lists live on the GameManager singleton and
 * are picked by MyID or a "PlayerN"/"PN" name; changes are made to those lists directly and then
 * sent through ActioncardSendData_firebase, PlayerData_firebase or EvPlayerLeave_firebase.
 * placedCardName chooses which leave handler runs. Most handlers cancel a method scheduled with
 * Invoke and call it at once. Globals.actionIsOn carries the target seat into ConfiscationDeal and
 * MerchantDeal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public partial class ActionCardsLogicLib : MonoBehaviour
{
    /// <summary>
    /// Returns the card value nearest to v. Values at or above v are always considered, and values
    /// below v only while the money text reads "0M" or "0 M". d starts at 999999 to mean no match
    /// yet. Example, v = 3 with values {5, 2}: with money, c = 2 sets d = 2 and 5 is returned; at
    /// zero money, c = -1 then sets d = -1 and 2 is returned.
    /// </summary>
    public int checkClosestBiggerValue(int v, Dictionary<int,int> _cardList)
    {
        int d = 999999;
        int c = 0;
        int cardIndex = 0;
        int cardValue = 0;

        for (int i = 0; i < _cardList.Count; i++)
        {
            cardIndex = _cardList.ElementAt(i).Key;
            cardValue = _cardList.ElementAt(i).Value;

            c = cardValue - v;

            if (c >= 0)
            {
                if (c <= System.Math.Abs(d))
                {
                    d = c;
                }
            }
            else if (c < 0)
            {
                if (GameManager._instance.myTotalMoneyTxt.text == "0M" || GameManager._instance.myTotalMoneyTxt.text == "0 M")
                {
                    if (-c < System.Math.Abs(d))
                    {
                        // The stored gap stays negative, so d + v still returns that card's value.
                        // Gaps are compared by size, so the nearest value wins, a higher one on a tie.
                        d = c;
                    }
                }
            }

        }


        // Reached when no card qualified and d is still 999999, or when the best gap is over 1000.
        // A negative d is never above 1000, so any gap above 1000 counts the same as no match.
        if (d > 1000)
        {
            return _cardList.ElementAt(0).Value;
        }


        return (d + v);
    }


    /// <summary>
    /// Logs each id in _list. It is used to trace the rent list that was chosen.
    /// </summary>
    public void printTheList(List<int> _list)
    {
        for(int i = 0;i < _list.Count; i++)
        {
            Debug.Log("--- printTheList rent cardId: " + _list[i]);
        }
    }


    /// <summary>
    /// Pays rent from the local player's property cards. A card is eligible if it has a color, a
    /// nonzero eachCardValue, and its color does not yet hold colorSetDic[color] cards. If the
    /// eligible cards' moneyValue total covers restOfTheRent, two searches run and the pick with
    /// the smaller total is used; if the total is short but above zero, every eligible card is
    /// given. A zero total removes and sends nothing.
    /// </summary>
    public void GiveRestOfTheRentFromPropertyCards(int restOfTheRent)
    {
        Debug.Log("GiveRestOfTheRentFromPropertyCards GiveRestOfTheRentFromPropertyCards  : " + restOfTheRent);

        // Leaves at once unless a rent is in progress; AutoMoveMonopolyDeal and
        // AutoMoveYouPayNotMe clear this flag.
        if (GameManager._instance.isRentFlag == false) return;

        Globals.canResetLockPlayer = true;


        Debug.Log("GiveRestOfTheRentFromPropertyCards GiveRestOfTheRentFromPropertyCards 22 : " + restOfTheRent);

        List<string> propertyCards = new List<string>();
        int totalValue = 0;

        List<int> propertyCardsAsRent1 = new List<int>();
        List<int> propertyCardsAsRent2 = new List<int>();

        List<int> propertyCardsAsRent = new List<int>();


        Dictionary<int,int> cardsList = new Dictionary<int, int>();

        Dictionary<int,int> cardsListWithValue = new Dictionary<int, int>();

        int sendPropertyValue = 0;

        // propertyCards refers to the GameManager list itself, so the Remove calls below change
        // the player's stored properties. If MyID matches no seat, it stays the new empty list and
        // no card is eligible.
        if(GameManager._instance.MyID == "P1")
        {
            propertyCards = GameManager._instance.user1_propertyCards;
        }

        else if(GameManager._instance.MyID == "P2")
        {
            propertyCards = GameManager._instance.user2_propertyCards;
        }

        else if (GameManager._instance.MyID == "P3")
        {
            propertyCards = GameManager._instance.user3_propertyCards;
        }

        else if (GameManager._instance.MyID == "P4")
        {
            propertyCards = GameManager._instance.user4_propertyCards;
        }

        else if (GameManager._instance.MyID == "P5")
        {
            propertyCards = GameManager._instance.user5_propertyCards;
        }




        // Cleared here, but the covering branch replaces this field with one of the local result
        // lists instead of filling it.
        rentAutoDeductPropertyCardList.Clear();


        for (int i = 0; i < propertyCards.Count; i++)
        {
            // Field 0 is the id used to look up CardsInfo and Cards.IndexId. Field 4 is the key
            // into indexColorPropertyDictionary.
            int actualCardId = int.Parse(GameManager._instance.convertSplitStrToStr(propertyCards[i], 0));
            int uniqueCardId = int.Parse(GameManager._instance.convertSplitStrToStr(propertyCards[i], 4));

            int v2 = System.Convert.ToInt32( ((Hashtable)GameManager._instance.CardsInfo[actualCardId])["eachCardValue"]);


            string color = GameManager._instance.indexColorPropertyDictionary[uniqueCardId];

            // An empty color is what the refresh loop below assigns to an index that no longer
            // holds any cards, so such indexes are skipped here.
            if (color == "Bonus" || color == string.Empty || color == "all")
            {
                continue;
            }

            if (v2 == 0)
            {
                continue;
            }


            // Example: with colorSetDic[color] = 3, holding 3 cards of that color gives count 3 >=
            // 3 and skips them. Holding 2 keeps them eligible.
            int count = GameManager._instance.GetPropertyCardNumberFromTheIndexNumber(uniqueCardId, propertyCards);

            if (count >= GameManager._instance.colorSetDic[color])
            {
                continue;
            }



            Hashtable _ht = (Hashtable)GameManager._instance.CardsInfo[actualCardId];

            Debug.Log(string.Format("--- adding id {0} of card {1} and card {2}", actualCardId, propertyCards[i], _ht["name"].ToString()));


            // Cards with the same actualCardId collapse into one dictionary entry, but totalValue
            // below still adds each card's moneyValue.
            if (cardsList.ContainsKey(actualCardId))
            {
                Debug.Log("--- already exits");
                cardsList[actualCardId] = System.Convert.ToInt32(_ht["moneyValue"]);
            }
            else
            {
                cardsList.Add(actualCardId, System.Convert.ToInt32(_ht["moneyValue"]));
            }


            totalValue += System.Convert.ToInt32(_ht["moneyValue"]);
        }

        // The eligible cards cover the rent, so a subset is chosen from them.
        if (totalValue >= restOfTheRent)
        {
            // Both searches receive the eligible cards in descending moneyValue order.
            foreach (KeyValuePair<int, int> key in cardsList.OrderByDescending(key => key.Value))
            {
                cardsListWithValue.Add(key.Key, key.Value);
            }


            // The first search's result is read from propertyCardsAsRent2.
            checkForCardToGiveRent(cardsListWithValue, restOfTheRent, propertyCardsAsRent1, sendPropertyValue, restOfTheRent, propertyCardsAsRent2);


            for (int i = 0; i < propertyCardsAsRent2.Count; i++)
            {
                Debug.Log("--- propertyCardsAsRent1 rent cardId: " + propertyCardsAsRent2[i]);
            }


            // The working list and the ordered dictionary are cleared and refilled, so the second
            // search starts from the same input as the first whatever that call left in them.
            sendPropertyValue = 0;
            propertyCardsAsRent1.Clear();
            cardsListWithValue.Clear();


            foreach (KeyValuePair<int, int> key in cardsList.OrderByDescending(key => key.Value))
            {
                cardsListWithValue.Add(key.Key, key.Value);
            }


            // The second search's result is read from propertyCardsAsRent.
            checkForCardToGiveRent_OtherWay(cardsListWithValue, restOfTheRent, propertyCardsAsRent1, sendPropertyValue, restOfTheRent, propertyCardsAsRent);


            for (int i = 0; i < propertyCardsAsRent.Count; i++)
            {
                Debug.Log("--- propertyCardsAsRent2 rent cardId: " + propertyCardsAsRent[i]);
            }



            // value1 and value2 are the moneyValue totals of the two picks.
            int value1 = 0;
            int value2 = 0;

            for (int i = 0; i < propertyCardsAsRent2.Count; i++)
            {
                value1 += System.Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[propertyCardsAsRent2[i]])["moneyValue"]);
            }

            for (int i = 0; i < propertyCardsAsRent.Count; i++)
            {
                value2 += System.Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[propertyCardsAsRent[i]])["moneyValue"]);
            }


            Debug.Log("GiveRestOfTheRentFromPropertyCards value1>> " + value1 + "  value2>>> " + value2);


            // Keeps the cheaper pick, and the second search's pick on a tie. Example: value1 = 5
            // and value2 = 4 choose propertyCardsAsRent, while value1 = 3 and value2 = 4 choose
            // propertyCardsAsRent2.
            if (value1 >= value2)
            {
                rentAutoDeductPropertyCardList = propertyCardsAsRent;
            }
            else
            {
                rentAutoDeductPropertyCardList = propertyCardsAsRent2;
            }
            printTheList(rentAutoDeductPropertyCardList);

            // Maps each chosen id back to card strings. Every held string whose field 0 matches is
            // added, scanning from the end of propertyCards.
            List<string> realList = new List<string>();


            for (int i = 0; i < rentAutoDeductPropertyCardList.Count; i++)
            {
                int id = rentAutoDeductPropertyCardList[i];

                for (int j = propertyCards.Count - 1; j >= 0; j--)
                {
                    int cardId = int.Parse(GameManager._instance.convertSplitStrToStr(propertyCards[j], 0));

                    if (id == cardId)
                    {
                        realList.Add(propertyCards[j]);
                    }
                }
            }


            // For each string, the first scene object whose Cards.IndexId equals field 0 is
            // gathered. Objects are then removed from myPropertyCardObjList and destroyed in the
            // next loop.
            List<GameObject> deleteObjList = new List<GameObject>();


            for (int i = 0; i < realList.Count; i++)
            {
                int id = int.Parse(GameManager._instance.convertSplitStrToStr(realList[i], 0));

                for (int j = 0; j < GameManager._instance.myPropertyCardObjList.Count; j++)
                {
                    int objId = GameManager._instance.myPropertyCardObjList[j].GetComponent<Cards>().IndexId;

                    if (id == objId)
                    {
                        Debug.Log("-- deleting card object " + realList[i] + " and id " + objId);
                        deleteObjList.Add(GameManager._instance.myPropertyCardObjList[j]);
                        break;
                    }
                }
            }


            for (int i = 0; i < deleteObjList.Count; i++)
            {
                GameManager._instance.myPropertyCardObjList.Remove(deleteObjList[i]);
                Destroy(deleteObjList[i]);

            }


            // List.Remove drops the first string equal to each entry, which changes the player's
            // list in GameManager.
            for (int i = 0; i < realList.Count; i++)
            {
                Debug.Log("--- property card removing " + realList[i]);
                propertyCards.Remove(realList[i]);
            }


            // Refreshes the color slots after removal. An index with no cards left gets
            // string.Empty, so later scans skip it; every other index is passed to
            // allCardSpecialFunc.
            for (int i = 0; i < GameManager._instance.indexColorPropertyDictionary.Count; i++)
            {
                KeyValuePair<int, string> kyp = GameManager._instance.indexColorPropertyDictionary.ElementAt(i);

                if (GameManager._instance.GetPropertyCardNumberFromTheIndexNumber(kyp.Key,propertyCards)  == 0)
                {
                    GameManager._instance.indexColorPropertyDictionary[kyp.Key] = string.Empty;
                }

                else
                {
                    GameManager._instance.allCardSpecialFunc(kyp.Key,propertyCards);
                }

            }


            // Lays out the remaining properties, then sends the chosen ids to Firebase for
            // rentTaker.
            GameManager._instance.propertyCardShifting(propertyCards, true, -1, string.Empty);


            ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, rentAutoDeductPropertyCardList, string.Empty);
        }
        else if(totalValue > 0)
        {
            int value = 0;

            rentAutoDeductPropertyCardList.Clear();

            for (int i = 0; i < propertyCards.Count; i++)
            {
                int actualCardId = int.Parse(GameManager._instance.convertSplitStrToStr(propertyCards[i], 0));
                int uniqueCardId = int.Parse(GameManager._instance.convertSplitStrToStr(propertyCards[i], 4));

                int v2 = System.Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[actualCardId])["eachCardValue"]);


                string color = GameManager._instance.indexColorPropertyDictionary[uniqueCardId];

                if (color == "Bonus" || color == string.Empty || color == "all")
                {
                    continue;
                }

                if (v2 == 0)
                {
                    continue;
                }


                int count = GameManager._instance.GetPropertyCardNumberFromTheIndexNumber(uniqueCardId, propertyCards);

                if (count >= GameManager._instance.colorSetDic[color])
                {
                    continue;
                }


                rentAutoDeductPropertyCardList.Add(actualCardId);
                value += v2;
            }


            // The following removal, refresh, layout and send steps match the covering branch.
            List<string> realList = new List<string>();


            for (int i = 0; i < rentAutoDeductPropertyCardList.Count; i++)
            {
                int id = rentAutoDeductPropertyCardList[i];

                for (int j = propertyCards.Count - 1; j >= 0; j--)
                {
                    int cardId = int.Parse(GameManager._instance.convertSplitStrToStr(propertyCards[j], 0));

                    if (id == cardId)
                    {
                        realList.Add(propertyCards[j]);
                    }
                }
            }


            List<GameObject> deleteObjList = new List<GameObject>();


            for (int i = 0; i < realList.Count; i++)
            {
                int id = int.Parse(GameManager._instance.convertSplitStrToStr(realList[i], 0));

                for (int j = 0; j < GameManager._instance.myPropertyCardObjList.Count; j++)
                {
                    int objId = GameManager._instance.myPropertyCardObjList[j].GetComponent<Cards>().IndexId;

                    if (id == objId)
                    {
                        Debug.Log("-- deleting card object " + realList[i] + " and id " + objId);
                        deleteObjList.Add(GameManager._instance.myPropertyCardObjList[j]);
                        break;
                    }
                }
            }


            for (int i = 0; i < deleteObjList.Count; i++)
            {
                GameManager._instance.myPropertyCardObjList.Remove(deleteObjList[i]);
                Destroy(deleteObjList[i]);

            }


            for (int i = 0; i < realList.Count; i++)
            {
                Debug.Log("--- property card removing " + realList[i]);
                propertyCards.Remove(realList[i]);
            }





            for (int i = 0; i < GameManager._instance.indexColorPropertyDictionary.Count; i++)
            {
                KeyValuePair<int, string> kyp = GameManager._instance.indexColorPropertyDictionary.ElementAt(i);

                if (GameManager._instance.GetPropertyCardNumberFromTheIndexNumber(kyp.Key,propertyCards)  == 0)
                {
                    GameManager._instance.indexColorPropertyDictionary[kyp.Key] = string.Empty;
                }

                else
                {
                    GameManager._instance.allCardSpecialFunc(kyp.Key,propertyCards);
                }

            }




            GameManager._instance.propertyCardShifting(propertyCards, true, -1, string.Empty);

            ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, rentAutoDeductPropertyCardList, string.Empty);
        }


        // Runs after either branch and also when no card was eligible. Only P1 and P2 are logged.
        if (GameManager._instance.MyID == "P1")
        {
            Debug.Log("--- after removing " + GameManager._instance.user1_propertyCards.Count);
        }
        else if(GameManager._instance.MyID == "P2")
        {
            Debug.Log("--- after removing " + GameManager._instance.user2_propertyCards.Count);
        }


    }



    /// <summary>
    /// Waits one second of unscaled time, so a zero Time.timeScale does not hold it back, then
    /// sends whatever rentAutoDeductPropertyCardList holds at that moment.
    /// </summary>
    IEnumerator ChangeActioncardSendDataToFirebase()
    {
        yield return new WaitForSecondsRealtime(1f);
        ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, rentAutoDeductPropertyCardList, string.Empty);
    }



    /// <summary>
    /// Takes out of cards every entry whose field 0 is an id in _list and returns them in the order
    /// of cards. Each entry is rebuilt from fields 0 to 4 joined by underscores, with field 0 taken
    /// from _list. An entry is added once per matching id, so a repeated id adds it again.
    /// </summary>
    public List<string> getTheRealArray(List<int> _list, List<string> cards, string type)
    {
        List<string> newArray = new List<string>();

        for(int i = 0;i < cards.Count;i++)
        {
            for(int j = 0;j < _list.Count;j++)
            {
                if(_list[j] == int.Parse(GameManager._instance.convertSplitStrToStr(cards[i], 0)))
                {
                    newArray.Add(_list[j] + "_" +
                        GameManager._instance.convertSplitStrToStr(cards[i], 1) + "_" +
                        GameManager._instance.convertSplitStrToStr(cards[i], 2) + "_" +
                        GameManager._instance.convertSplitStrToStr(cards[i], 3) + "_" +
                        GameManager._instance.convertSplitStrToStr(cards[i], 4));
                }
            }
        }


        // Remove matches by string equality, so an entry leaves cards only when its rebuilt form
        // equals the stored string.
        for(int i = 0;i < newArray.Count; i++)
        {
            cards.Remove(newArray[i]);
        }


        return newArray;
    }

    /// <summary>
    /// Returns true when a rent is in progress and the local player's money cards, summed by
    /// eachCardValue, fall short of rentAmountWillPay. Example: money worth 2 and 3 against a rent
    /// of 6 gives 5 &lt; 6, so true; against a rent of 5 it gives false. Outside a rent it always
    /// returns false.
    /// </summary>
    bool checkForNoPropertiesApplicable()
    {
        if (GameManager._instance.isRentFlag == false) return false;

        int value = 0;

        List<string> currentCardList = new List<string>();

        // If MyID matches no seat, the list stays empty and the sum is 0.
        if (GameManager._instance.MyID == "P1")
        {
            currentCardList = GameManager._instance.user1_moneyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            currentCardList = GameManager._instance.user2_moneyCards;
        }

        else if (GameManager._instance.MyID == "P3")
        {
            currentCardList = GameManager._instance.user3_moneyCards;
        }

        else if (GameManager._instance.MyID == "P4")
        {
            currentCardList = GameManager._instance.user4_moneyCards;
        }

        else if (GameManager._instance.MyID == "P5")
        {
            currentCardList = GameManager._instance.user5_moneyCards;
        }



        for (int i = 0; i < currentCardList.Count; i++)
        {
            int id = int.Parse(GameManager._instance.convertSplitStrToStr(currentCardList[i], 0));

            value += System.Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[id])["eachCardValue"]);
        }



        if (value >= rentAmountWillPay)
        {
            return false;
        }



        return true;
    }


    /// <summary>
    /// When a Double the Rent card is in hand, sets isDoubleRentPlayable and asks whether to play
    /// it. Otherwise it goes straight to the Force Payment prompt, with the opponent-select panel
    /// shown by default.
    /// </summary>
    void showPopupFor_doubleRent()
    {
        if (GameManager._instance.checkForCardExistance("DoubleTheRent") > -1)
        {
            GameObject obj = DoubleTheRentCard;
            isDoubleRentPlayable = true;


            confirmMsg.SetActive(true);

            // Arabic text goes through MyArabicFixer.Fix before it is shown; any other language
            // gets the English prompt.
            if (Globals.languageChoosen == "Arabic")
            {
                confirmMsgText.text = MyArabicFixer.Fix("" +
                    "هل تريد مضاعفة الإيجار باستخدام بطاقة زيادة الخير خيرين"); ;
                
            }

            else
            {
                confirmMsgText.text = "Would you like to play Double the Rent card?";
            }
        }

        else
        {
            showPopupFor_forcePayment();
        }
    }


    /// <summary>
    /// Indexes myHandsCards with the result of checkForCardExistance, so it must only be read while
    /// that result is above -1, as showPopupFor_doubleRent checks first.
    /// </summary>
    GameObject DoubleTheRentCard
    {
        get
        {
            GameObject obj = GameManager._instance.myHandsCards[GameManager._instance.checkForCardExistance("DoubleTheRent")];
            return obj;
        }
    }


    /// <summary>
    /// Shows the prompt only when a Force Payment card is in hand; without one, nothing is shown.
    /// isShowSelectUserPopup chooses whether rentPanel opens with the opponent prompt or is hidden.
    /// </summary>
    void showPopupFor_forcePayment(bool isShowSelectUserPopup = true)
    {
        Debug.Log("showPopupFor_forcePayment------ alex park");
        if (GameManager._instance.checkForCardExistance("ForcePayment") > -1)
        {
            GameObject obj = ForcePaymentCard;

            Debug.Log("card name " + obj.name);
            isForcePaymentPlayable = true;


            confirmMsg.SetActive(true);

            if (Globals.languageChoosen == "Arabic")
            {
                confirmMsgText.text = MyArabicFixer.Fix("" +
                    "هل تريد استخدام بطاقة ادفع وانت ساكت");
            }

            else
            {
                confirmMsgText.text = "Would you like to play force payment card?";
            }


            if (isShowSelectUserPopup)
            {
                GameManager._instance.rentPanel.SetActive(true);
                if (Globals.languageChoosen == "Arabic")
                {
                    GameManager._instance.rentPanelTxt.text = MyArabicFixer.Fix("" +
                        "اختر الخصم المطلوب");
                }

                else
                {
                    GameManager._instance.rentPanelTxt.text = "Tap to select opponent.";
                }
            }
            else
            {
                GameManager._instance.rentPanel.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Same lookup as DoubleTheRentCard, with the same rule that the card must be present.
    /// </summary>
    GameObject ForcePaymentCard
    {
        get
        {
            GameObject obj = GameManager._instance.myHandsCards[GameManager._instance.checkForCardExistance("ForcePayment")];
            return obj;
        }
    }



    /// <summary>
    /// Opens the opponent's property view for the player stored in actionIsOn, then resets
    /// actionIsOn to -1 to mark that no action is pending. With none pending on this client (the
    /// target's, after a counter) there is no view to open.
    /// </summary>
    public void ConfiscationDeal()
    {
        Debug.Log("=========WWWWWWWWWWWWWWWWWWWWWWWWWW===========>>" + Globals.actionIsOn);
        if (Globals.actionIsOn == -1) return;

        GameManager._instance.press_oponent_property_info(GameManager._instance.playerArr[Globals.actionIsOn]);
        
        Globals.actionIsOn = -1;
    }

    /// <summary>
    /// Does the same as ConfiscationDeal but without its -1 check, so Globals.actionIsOn must hold
    /// a valid playerArr index when this runs.
    /// </summary>
    public void MerchantDeal()
    {
        GameManager._instance.press_oponent_property_info(GameManager._instance.playerArr[Globals.actionIsOn]);
        Globals.actionIsOn = -1;
    }



    /// <summary>
    /// Returns true when any listed receiver, named "PN" or "PlayerN", holds a JustSayNo or
    /// PowerfulNo. The break ends only that player's scan; later receivers are still checked but
    /// cannot reset the result. Unknown names and an empty list give false.
    /// </summary>
    bool isFoundAnyRejectorCard(List<string> receiver)
    {
        bool isFoundAnyRejetcorCard = false;
        string cardName = string.Empty;

        for (int i = 0; i < receiver.Count; i++)
        {
            if (receiver[i] == "P1" || receiver[i] == "Player1")
            {
                for (int j = 0; j < GameManager._instance.user1.Count; j++)
                {
                    int id = GameManager._instance.user1[j];
                    cardName = ((Hashtable)GameManager._instance.CardsInfo[id])["cardName"].ToString();

                    if (cardName == "JustSayNo" || cardName == "PowerfulNo")
                    {
                        isFoundAnyRejetcorCard = true;
                        break;
                    }
                }
            }
            else if (receiver[i] == "P2" || receiver[i] == "Player2")
            {
                for (int j = 0; j < GameManager._instance.user2.Count; j++)
                {
                    int id = GameManager._instance.user2[j];
                    cardName = ((Hashtable)GameManager._instance.CardsInfo[id])["cardName"].ToString();

                    if (cardName == "JustSayNo" || cardName == "PowerfulNo")
                    {
                        isFoundAnyRejetcorCard = true;
                        break;
                    }
                }
            }
            else if (receiver[i] == "P3" || receiver[i] == "Player3")
            {
                for (int j = 0; j < GameManager._instance.user3.Count; j++)
                {
                    int id = GameManager._instance.user3[j];
                    cardName = ((Hashtable)GameManager._instance.CardsInfo[id])["cardName"].ToString();

                    if (cardName == "JustSayNo" || cardName == "PowerfulNo")
                    {
                        isFoundAnyRejetcorCard = true;
                        break;
                    }
                }
            }
            else if (receiver[i] == "P4" || receiver[i] == "Player4")
            {
                for (int j = 0; j < GameManager._instance.user4.Count; j++)
                {
                    int id = GameManager._instance.user4[j];
                    cardName = ((Hashtable)GameManager._instance.CardsInfo[id])["cardName"].ToString();

                    if (cardName == "JustSayNo" || cardName == "PowerfulNo")
                    {
                        isFoundAnyRejetcorCard = true;
                        break;
                    }
                }
            }
            else if (receiver[i] == "P5" || receiver[i] == "Player5")
            {
                for (int j = 0; j < GameManager._instance.user5.Count; j++)
                {
                    int id = GameManager._instance.user5[j];
                    cardName = ((Hashtable)GameManager._instance.CardsInfo[id])["cardName"].ToString();

                    if (cardName == "JustSayNo" || cardName == "PowerfulNo")
                    {
                        isFoundAnyRejetcorCard = true;
                        break;
                    }
                }
            }
        }

        return isFoundAnyRejetcorCard;
    }




    /// <summary>
    /// Reads the last character of user as a 1-based seat number, so "P3" and "Player3" both give
    /// index 2. The string must end in a digit from 1 up to playerNameList_new.Count.
    /// </summary>
    public string getPlayerName(string user)
    {
        Debug.Log("$$$$$$ getPlayerName>>" + user);
        for (int i = 0; i < Globals.playerNameList_new.Count; i++)
        {
            Debug.Log("------->" + Globals.playerNameList_new[i]);
        }
        int userNumber = int.Parse(user.Substring(user.Length - 1))- 1;
        string playerName = Globals.playerNameList_new[userNumber];


        Debug.Log("getPlayerName====>>user===>" + user);
        Debug.Log("getPlayerName====playerName==>>" + playerName);

        return playerName;
    }



    /// <summary>
    /// Finishes the pending action chosen by placedCardName when a player leaves. Each matched
    /// handler ends with cardReturnToDeckAfterUserLeave. An empty or unlisted name does nothing,
    /// which is the state cancelAllActionCardActivity leaves behind.
    /// </summary>
    public void autoMoveForLeaveUser(string leaveUser)
    {
        if (placedCardName == "Rent" || placedCardName == "DebtCollector" || placedCardName == "TrafficFine" || placedCardName == "ItsMyBirthDay")
        {
            autoDeDucted(leaveUser);
        }

        else if (placedCardName == "HandExchanger")
        {
            AutoMoveHandExchanger(leaveUser);
        }

        else if (placedCardName == "CardThief")
        {
            AutoMoveCardThief(leaveUser);
        }

        else if (placedCardName == "SlyDeal")
        {
            AutoMoveSlyDeal(leaveUser);
        }

        else if (placedCardName == "PowerfulSlyDeal")
        {
            AutoMovePowerfulSlyDeal(leaveUser);
        }

        else if (placedCardName == "ForcedDeal")
        {
            AutoMoveForceDeal(leaveUser);
        }

        else if (placedCardName == "MerchantDeal")
        {
            AutoMoveMerchantDeal(leaveUser);
        }

        else if (placedCardName == "DealBreaker")
        {
            AutoMoveDealBreaker(leaveUser);
        }

        else if (placedCardName == "JokerDeal")
        {
            AutoMoveJokerDeal(leaveUser);
        }

        else if (placedCardName == "MonopolyDeal")
        {
            AutoMoveMonopolyDeal(leaveUser);
        }

        else if (placedCardName == "YouPayNotMe")
        {
            AutoMoveYouPayNotMe(leaveUser);
        }
        else if (placedCardName == "GiveMeTheChange")
        {
            AutoMoveGiveMeTheChange(leaveUser);
        }
    }



    /// <summary>
    /// The deduction runs only if the leaving player still has money cards, but
    /// cardReturnToDeckAfterUserLeave is called in every case, unknown names included.
    /// </summary>
    void autoDeDucted(string leaveUser)
    {
        // The check is on money cards, the cards the deduction pays from.
        if (leaveUser == "Player1")
        {
            if (GameManager._instance.user1_moneyCards.Count > 0)
            {
                AutoDeductMoneyCard("P1");
            }
        }

        else if (leaveUser == "Player2")
        {
            if (GameManager._instance.user2_moneyCards.Count > 0)
            {
                AutoDeductMoneyCard("P2");
            }
        }

        else if (leaveUser == "Player3")
        {
            if (GameManager._instance.user3_moneyCards.Count > 0)
            {
                AutoDeductMoneyCard("P3");
            }
        }

        else if (leaveUser == "Player4")
        {
            if (GameManager._instance.user4_moneyCards.Count > 0)
            {
                AutoDeductMoneyCard("P4");
            }
        }

        else if (leaveUser == "Player5")
        {
            if (GameManager._instance.user5_moneyCards.Count > 0)
            {
                AutoDeductMoneyCard("P5");
            }
        }


        cardReturnToDeckAfterUserLeave(leaveUser);
    }



    /// <summary>
    /// Cancels the scheduled handExchangerForSender and runs it now. Without the CancelInvoke, it
    /// would run a second time when its delay ran out.
    /// </summary>
    void AutoMoveHandExchanger(string leaveUser)
    {
        Debug.Log("AutoMoveHandExchanger calling");
        CancelInvoke("handExchangerForSender");
        handExchangerForSender();
        cardReturnToDeckAfterUserLeave(leaveUser);
    }



    /// <summary>
    /// Completes the Card Thief at once, then removes the first copy of cardId_cardThief from the
    /// receiver's hand list in GameManager and pushes the hand cards to Firebase.
    /// </summary>
    void AutoMoveCardThief(string leaveUser)
    {
        CancelInvoke("cardStollenSender");
        cardStollenSender();
        List<int> receiverHandCardsList = new List<int>();

        if (userName_receiver_cardThief == "Player1")
        {
            receiverHandCardsList = GameManager._instance.user1;
        }

        else if (userName_receiver_cardThief == "Player2")
        {
            receiverHandCardsList = GameManager._instance.user2;
        }

        else if (userName_receiver_cardThief == "Player3")
        {
            receiverHandCardsList = GameManager._instance.user3;
        }

        else if (userName_receiver_cardThief == "Player4")
        {
            receiverHandCardsList = GameManager._instance.user4;
        }

        else if (userName_receiver_cardThief == "Player5")
        {
            receiverHandCardsList = GameManager._instance.user5;
        }


        // i stays -1 when the card is missing or the receiver name matched no seat. Then nothing
        // is removed, but the Firebase push still runs.
        int i = -1;
        for (int j = 0; j < receiverHandCardsList.Count; j++)
        {
            if (receiverHandCardsList[j] == cardId_cardThief)
            {
                i = j;
                break;
            }
        }
        if (i > -1)
        {
            receiverHandCardsList.RemoveAt(i);
        }
        PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");
        cardReturnToDeckAfterUserLeave(leaveUser);
    }



    /// <summary>
    /// Sets the target from selectedOpponentList[0] and the deal flag before calling
    /// ConfiscationDeal directly in place of its scheduled call, so selectedOpponentList must hold
    /// at least one entry. The PowerfulSlyDeal, ForceDeal, DealBreaker and JokerDeal handlers
    /// follow the same steps with their own id and flag.
    /// </summary>
    void AutoMoveSlyDeal(string leaveUser)
    {
        CancelInvoke("ConfiscationDeal");
        GameManager._instance.slyId = selectedOpponentList[0];
        GameManager._instance.isSly = true;
        ConfiscationDeal();
        cardReturnToDeckAfterUserLeave(leaveUser);
    }



    void AutoMovePowerfulSlyDeal(string leaveUser)
    {
        CancelInvoke("ConfiscationDeal");
        GameManager._instance.powerfulSlyId = selectedOpponentList[0];
        GameManager._instance.isPowerfulSly = true;
        ConfiscationDeal();
        cardReturnToDeckAfterUserLeave(leaveUser);
    }



    void AutoMoveForceDeal(string leaveUser)
    {
        CancelInvoke("ConfiscationDeal");
        GameManager._instance.forcedDealId = selectedOpponentList[0];
        GameManager._instance.isForcedDeal = true;
        ConfiscationDeal();
        cardReturnToDeckAfterUserLeave(leaveUser);
    }



    /// <summary>
    /// Same pattern, but through MerchantDeal, so Globals.actionIsOn must still be set.
    /// </summary>
    void AutoMoveMerchantDeal(string leaveUser)
    {
        CancelInvoke("MerchantDeal");
        GameManager._instance.merchantDealId = selectedOpponentList[0];
        GameManager._instance.isMerchantDeal = true;
        MerchantDeal();
        cardReturnToDeckAfterUserLeave(leaveUser);
    }



    void AutoMoveDealBreaker(string leaveUser)
    {
        CancelInvoke("ConfiscationDeal");
        GameManager._instance.dealBreakerId = selectedOpponentList[0];
        GameManager._instance.isDealBreaker = true;
        ConfiscationDeal();
        cardReturnToDeckAfterUserLeave(leaveUser);
    }



    void AutoMoveJokerDeal(string leaveUser)
    {
        CancelInvoke("ConfiscationDeal");
        GameManager._instance.jokerDealId = selectedOpponentList[0];
        GameManager._instance.isJokerDeal = true;
        ConfiscationDeal();
        cardReturnToDeckAfterUserLeave(leaveUser);
    }


    /// <summary>
    /// Replaces the scheduled land deduction with an immediate one for the leaving player, if they
    /// hold properties. Clearing isRentFlag first makes GiveRestOfTheRentFromPropertyCards and
    /// checkForNoPropertiesApplicable return at once from here on.
    /// </summary>
    void AutoMoveMonopolyDeal(string leaveUser)
    {
        CancelInvoke("invokeMyAutoDeductLandCard");
        GameManager._instance.isMonopolyFlag = true;
        GameManager._instance.isRentFlag = false;
        if (leaveUser == "Player1")
        {
            if (GameManager._instance.user1_propertyCards.Count > 0)
            {
                AutoDeductLandCard("P1");
            }
        }

        else if (leaveUser == "Player2")
        {
            if (GameManager._instance.user2_propertyCards.Count > 0)
            {
                AutoDeductLandCard("P2");
            }
        }

        else if (leaveUser == "Player3")
        {
            if (GameManager._instance.user3_propertyCards.Count > 0)
            {
                AutoDeductLandCard("P3");
            }
        }

        else if (leaveUser == "Player4")
        {
            if (GameManager._instance.user4_propertyCards.Count > 0)
            {
                AutoDeductLandCard("P4");
            }
        }

        else if (leaveUser == "Player5")
        {
            if (GameManager._instance.user5_propertyCards.Count > 0)
            {
                AutoDeductLandCard("P5");
            }
        }


        cardReturnToDeckAfterUserLeave(leaveUser);
    }
    /// <summary>
    /// Closes the pay panel, stops the rent timer, ends the rent and cancels the scheduled money
    /// deduction.
    /// </summary>
    void AutoMoveYouPayNotMe(string leaveUser)
    {
        GameManager._instance.payRentMoneyPanel.SetActive(false);
        GameManager._instance.rentGameTimerStop();
        GameManager._instance.isRentFlag = false;
        CancelInvoke("invokeMyAutoDeductMoneyCard");
        cardReturnToDeckAfterUserLeave(leaveUser);
    }

    /// <summary>
    /// Same as AutoMoveYouPayNotMe, except isRentFlag is left as it is.
    /// </summary>
    void AutoMoveGiveMeTheChange(string leaveUser)
    {
        GameManager._instance.payRentMoneyPanel.SetActive(false);
        GameManager._instance.rentGameTimerStop();
        CancelInvoke("invokeMyAutoDeductMoneyCard");
        cardReturnToDeckAfterUserLeave(leaveUser);
    }

    /// <summary>
    /// Maps "PlayerN" to "PN" for leaveUserUpdate; any other name passes string.Empty.
    /// </summary>
    void cardReturnToDeckAfterUserLeave(string leaveUser)
    {
        string user = string.Empty;
        if (leaveUser == "Player1")
        {
            user = "P1";
        }
        else if (leaveUser == "Player2")
        {
            user = "P2";
        }
        else if (leaveUser == "Player3")
        {
            user = "P3";
        }
        else if (leaveUser == "Player4")
        {
            user = "P4";
        }
        else if (leaveUser == "Player5")
        {
            user = "P5";
        }

        GameManager._instance.leaveUserUpdate(user);
    }

    /// <summary>
    /// Clearing placedCardName means a later autoMoveForLeaveUser finds nothing to complete.
    /// CancelInvoke stops only calls scheduled with Invoke on this component under those exact
    /// method names.
    /// </summary>
    public void cancelAllActionCardActivity()
    {
        placedCardName = string.Empty;
        GameManager._instance.rentGameTimerStop();
        GameManager._instance.payRentMoneyPanel.SetActive(false);
        CancelInvoke("invokeMyAutoDeductMoneyCard");
        CancelInvoke("invokeMyAutoDeductLandCard");
        CancelInvoke("ConfiscationDeal");
        CancelInvoke("MerchantDeal");
        CancelInvoke("handExchange_cardChanged");
        CancelInvoke("cardStollenReceiver");
    }


    /// <summary>
    /// Cancelling first keeps a single InvokeMethod pending, and each call restarts the
    /// Globals.tempWaitTimeForLeaveUser wait.
    /// </summary>
    public void InvokeForDemogame()
    {
        cancelInvokeForDemogame();
        Invoke("InvokeMethod", Globals.tempWaitTimeForLeaveUser);
    }
    public void cancelInvokeForDemogame()
    {
        CancelInvoke("InvokeMethod");
    }
    /// <summary>
    /// Collects the ids in playerIdList that are not in currentOfflinePlayer and passes them to
    /// getSmallestPlayerId. Every client runs the same check, and only the one whose MyID equals
    /// the result changes the turn and writes the leave data to Firebase.
    /// </summary>
    void InvokeMethod()
    {
        Debug.Log("================InvokeMethod========================");
        List<string> onlinePlayers = new List<string>();
        for(int i = 0;i < GameManager._instance.playerIdList.Count;i++)
        {
            if(UIHandlerFirebase._instance.currentOfflinePlayer.IndexOf(GameManager._instance.playerIdList[i]) == -1)
            {
                onlinePlayers.Add(GameManager._instance.playerIdList[i]);
            }
        }
        string userId = getSmallestPlayerId(onlinePlayers);
        Debug.Log("=====================userId >>" + userId + "   =====================GameManager._instance.MyID>>" + GameManager._instance.MyID);
        if (userId == GameManager._instance.MyID)
        {
            GameManager._instance.userTurnChange(true);
            EvPlayerLeave_firebase._instance.changePlayerLeaveDataToFirebase(UIHandlerFirebase._instance.currentOfflinePlayer);
        }
    }
}
