/*
 * Handles the rent-payment tray and the dispatch of action-card events in a networked card game.
 * The player picks cards into a tray; `rentPayCardList` holds their card ids, and `container`
 * holds UI copies of them. Confirming sums the tray, moves money and property cards to the
 * receiver, and publishes the result to Firebase. If the payment is short, nothing happens.
 * Incoming action-card events go through `actioncardServerResponse`, which stores `rentTaker` and
 * `rentAmountWillPay` for the later payment. The `play_*` methods pause the turn timer and publish
 * the card that was played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class ActionCardsLogicLib : MonoBehaviour
{

    #region METHODS

    /// <summary>
    /// Puts a UI copy of a chosen card into the rent tray and records its card id in
    /// `rentPayCardList`. A card id already in the list is ignored, so the same card is never
    /// counted twice toward the rent.
    /// </summary>
    public void actionCardAddToRentTray(GameObject cardObj)
    {
        if (rentPayCardList.IndexOf(cardObj.GetComponent<Cards>().indexId) == -1)
        {
            GameObject instantitateObj = null;

            // The prefab is loaded by name from `totalPrefabCardArr`, indexed by the card id. A
            // new object is built from it instead of moving the original card.
            instantitateObj = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[cardObj.GetComponent<Cards>().indexId]));

            instantitateObj = Instantiate(instantitateObj) as GameObject;
            instantitateObj.GetComponent<Cards>().indexId = cardObj.GetComponent<Cards>().indexId;


            // Parenting the copy to `container` is what `press_confirm_forRentOther` later uses to
            // clear the tray; it destroys every child of `container`.
            instantitateObj.transform.SetParent(container.transform);
            instantitateObj.GetComponent<Cards>().btnRemove.gameObject.SetActive(true);

            // Dragging is turned off on the tray copy so it stays in the tray.
            DragHandlerForCard propertyCardDragFunc = instantitateObj.GetComponent<DragHandlerForCard>();
            if (propertyCardDragFunc)
                propertyCardDragFunc.enabled = false;

            // The collider of the source card is disabled, not the collider of the copy.
            var Collider = cardObj.GetComponent<BoxCollider2D>();
            Collider.enabled = false;

            RectTransform rectTransform = instantitateObj.transform as RectTransform;
            // The copy is centred in its parent and reset to unit scale, because `SetParent` keeps
            // the prefab's own offset and scale.
            Vector3 pos = rectTransform.transform.localPosition;
            pos.x = 0f;
            pos.y = 0f;
            pos.z = 0f;
            rectTransform.transform.localPosition = pos;
            instantitateObj.transform.localScale = new Vector3(1f, 1f, 1f);

            // A card turned upside down in the hand keeps that turn in the tray. Its `colorId`
            // switches to `color2`, and the copy is rotated to match.
            if (cardObj.GetComponent<Cards>().angle == 180)
            {
                instantitateObj.GetComponent<Cards>().angle = 180;
                instantitateObj.GetComponent<Cards>().colorId = instantitateObj.GetComponent<Cards>().color2;
                instantitateObj.GetComponent<CardPropertyRotateTap>().rotate_180();
            }

            if (!instantitateObj.activeSelf)
            {
                instantitateObj.SetActive(true);
            }

            // The id is recorded only after the copy exists, so the list and the tray stay in
            // step.
            rentPayCardList.Add(cardObj.GetComponent<Cards>().indexId);
        }
    }

    /// <summary>
    /// Undoes `actionCardAddToRentTray` for one card. Because adding never stores a duplicate id,
    /// `List.Remove` takes out the only entry for that id before the object is destroyed.
    /// </summary>
    public void removeActionCardFromRentTray(GameObject cardObj)
    {
        rentPayCardList.Remove(cardObj.GetComponent<Cards>().indexId);
        Destroy(cardObj);
    }

    /// <summary>
    /// The two flags are tested one after the other, not as alternatives. If both are set, the
    /// monopoly confirm runs first and then the rent confirm.
    /// </summary>
    public void press_confirm()
    {
        if (GameManager._instance.isMonopolyFlag)
        { press_confirm_MonopolyDeal(); }// for monopoly


        if (GameManager._instance.isRentFlag)
        { press_confirm_forRentOther(); }  // for rent other
    }

    /// <summary>
    /// Pays a MonopolyDeal by giving up every card in the tray. An empty tray returns at once and
    /// leaves the flag and the panel unchanged.
    /// </summary>
    public void press_confirm_MonopolyDeal()
    {
        if (rentPayCardList.Count > 0)
        {
            GameManager._instance.isMonopolyFlag = false;
        }
        else
            return;

        GameManager._instance.payRentMoneyPanel.SetActive(false);

        // The player's own property list is picked by `MyID`. For an id outside P1 to P5 it stays
        // an empty new list, and `ConfiscateCard` works on that instead.
        List<string> tempActionCardList = new List<string>();
        if (GameManager._instance.MyID == "P1")
        {
            tempActionCardList = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempActionCardList = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempActionCardList = GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempActionCardList = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempActionCardList = GameManager._instance.user5_propertyCards;
        }

        // Each tray card id is confiscated from the player's property list. The same id list is
        // then published with `rentTaker` and no redirect target.
        for (int i = 0; i < rentPayCardList.Count; i++)
        {
            GameManager._instance.ConfiscateCard(rentPayCardList[i], tempActionCardList);
        }

        ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, rentPayCardList, string.Empty);

        PlayerData_firebase._instance.changePlayerDataToFirebase("propertycards");

        // Stopping the rent timer and cancelling the pending auto-deduct ends the countdown, which
        // would otherwise take a card automatically.
        GameManager._instance.rentGameTimerStop();

        CancelInvoke("invokeMyAutoDeductLandCard");
    }
    /// <summary>
    /// Timed callback that pays a MonopolyDeal for the player when time runs out. It acts only
    /// while no player holds the lock. When it acts, it first cancels further calls and writes its
    /// own id as the lock holder, then deducts a card.
    /// </summary>
    void invokeMyAutoDeductLandCard()
    {
        if (Globals.lockPlayerId == string.Empty)
        {
            CancelInvoke("invokeMyAutoDeductLandCard");
            LockPlayer_firebase._instance.setLockPlayerIdToFirebase(GameManager._instance.MyID);

            AutoDeductLandCard(GameManager._instance.MyID);
        }
    }

    /// <summary>
    /// Picks a card to give up automatically. The first property card that is not a Bonus and is
    /// not in a complete colour set is taken; the loop stops there, so at most one card is
    /// confiscated.
    /// </summary>
    void AutoDeductLandCard(string userId)
    {
        Globals.canResetLockPlayer = true;
        List<int> toBeChannged_CardsList = new List<int>();
        List<string> user_PropertyCardsList = new List<string>();

        string eachPropertyCard = string.Empty;
        int index = 0;
        int indexId = 0;
        string cat = string.Empty;


        if (userId == "P1")
        {
            user_PropertyCardsList = GameManager._instance.user1_propertyCards;
        }
        else if (userId == "P2")
        {
            user_PropertyCardsList = GameManager._instance.user2_propertyCards;
        }
        else if (userId == "P3")
        {
            user_PropertyCardsList = GameManager._instance.user3_propertyCards;
        }
        else if (userId == "P4")
        {
            user_PropertyCardsList = GameManager._instance.user4_propertyCards;
        }
        else if (userId == "P5")
        {
            user_PropertyCardsList = GameManager._instance.user5_propertyCards;
        }


        List<int> toBeConfiscatedCardIndexList = new List<int>();
        // Each entry is a field-separated string. Field 0 is the index into `CardsInfo`, field 4
        // is the id used for set counting, and field 2 is the colour key for `colorSetDic`.
        for (int i = 0; i < user_PropertyCardsList.Count; i++)
        {
            eachPropertyCard = user_PropertyCardsList[i];

            index = int.Parse(GameManager._instance.convertSplitStrToStr(eachPropertyCard, 0));
            indexId = int.Parse(GameManager._instance.convertSplitStrToStr(eachPropertyCard, 4));

            Hashtable cardValue = GameManager._instance.CardsInfo[index] as Hashtable;

            if (cardValue["cardType"].ToString() == "Bonus")
                continue;

            // Cards in a set whose count already reaches the size required by `colorSetDic` are
            // skipped. For example, with a required size of 3 and three held, that set is
            // protected.
            if (GameManager._instance.GetPropertyCardNumberFromTheIndexNumber(indexId, user_PropertyCardsList) >= GameManager._instance.colorSetDic[GameManager._instance.convertSplitStrToStr(user_PropertyCardsList[i], 2)])
                continue;

            cat = GameManager._instance.convertSplitStrToStr(eachPropertyCard, 3);
            if (cardValue["cardType"] != "Bonus")
            {
                toBeConfiscatedCardIndexList.Add(index);
                toBeChannged_CardsList.Add(i);
                break;
            }
        }

        // The chosen card is removed before the panel is hidden and the flags are cleared. The
        // list of confiscated ids is what gets published, not the tray list.
        for (int i = 0; i < toBeConfiscatedCardIndexList.Count; i++)
        {
            GameManager._instance.ConfiscateCard(toBeConfiscatedCardIndexList[i], user_PropertyCardsList);
        }
        GameManager._instance.payRentMoneyPanel.SetActive(false);
        GameManager._instance.isMonopolyFlag = false;
        if (rentPayCardList.Count > 0)
        {
            GameManager._instance.isMonopolyFlag = false;
        }

        ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, toBeConfiscatedCardIndexList, string.Empty);

        PlayerData_firebase._instance.changePlayerDataToFirebase("propertycards");

        GameManager._instance.rentGameTimerStop();
    }


    /// <summary>
    /// Pays a rent-like demand from the tray. It totals the value of the tray cards, and only when
    /// the total reaches `rentAmountWillPay` does it move cards, update Firebase and settle the
    /// redirect bookkeeping. A short total returns with the tray and panel unchanged.
    /// </summary>
    public void press_confirm_forRentOther()
    {
        string selectedOpponent = string.Empty;
        // The cards to send later are reset on every confirm. In the charity and YouPayNotMe
        // branches below they stay empty, so `ClickOnNoToGiveMeTheChange` then sends an empty
        // list.
        propertyCardListForRentOther = new List<int>();
        if (charityUser != string.Empty)
        {
            // A charity target is held as a name ending in a digit. For example, "Player3" becomes
            // "P3". It is cleared straight away, so it applies to this confirm only.
            selectedOpponent = "P" + charityUser.Substring(charityUser.Length - 1);
        }
        charityUser = string.Empty;


        int moneyValue = 0;
        List<string> transferMoneyCards = new List<string>();
        List<int> propertyCardList = new List<int>();


        List<string> tempMyPropertyCards = new List<string>();
        if (GameManager._instance.MyID == "P1")
        {
            tempMyPropertyCards = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempMyPropertyCards = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempMyPropertyCards = GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempMyPropertyCards = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempMyPropertyCards = GameManager._instance.user5_propertyCards;
        }

        List<int> myTempPropertyCardIndex = new List<int>();

        // Collects the ids of the player's own property entries whose category field is "Bonus".
        // This lets a Bonus card in the tray be told apart as laid property or as a card paid as
        // money.
        for (int i = 0; i < tempMyPropertyCards.Count; i++)
        {
            int indexId = int.Parse(GameManager._instance.convertSplitStrToStr(tempMyPropertyCards[i], 0));

            string catType = GameManager._instance.convertSplitStrToStr(tempMyPropertyCards[i], 2);
            Debug.Log("PPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPP>>" + catType);
            if (catType == "Bonus")
            {
                Debug.Log("====>>>index:" + indexId);
                myTempPropertyCardIndex.Add(indexId);
            }
        }

        for (int i = 0; i < rentPayCardList.Count; i++)
        {
            Debug.Log("OOOOOOOOOOOOOOOOOOOOOOOOOOO>>" + rentPayCardList[i]);
            Hashtable cardValue = (Hashtable)GameManager._instance.CardsInfo[rentPayCardList[i]];

            int eachCardValue = Convert.ToInt32(cardValue["eachCardValue"]);
            int indexId = Convert.ToInt32(cardValue["indexId"]);
            string catType = (cardValue["cat"]).ToString();
            string colorId = (cardValue["colorId"]).ToString();
            float angle = Convert.ToSingle(cardValue["angle"]);

            // Money and Action cards, and Bonus cards that are not laid as property, are paid by
            // their face value. They go to the receiver as money-pile strings in the form
            // id_angle_colorId_money_0.
            if (eachCardValue > 0 && (catType == "Money" || catType == "Action" || (catType == "Bonus" && myTempPropertyCardIndex.IndexOf(rentPayCardList[i]) == -1)))
            {
                Debug.Log("???????????????????????????????????????????????>card.GetComponent<Cards>().indexId >>" + indexId);
                moneyValue = moneyValue + eachCardValue;

                transferMoneyCards.Add(rentPayCardList[i] + "_" + angle + "_" + colorId + "_money_0");
            }
            else if (eachCardValue > 0 && (catType == "Property" || (catType == "Bonus" && myTempPropertyCardIndex.IndexOf(rentPayCardList[i]) > -1)))
            {
                Debug.Log("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~>>card.GetComponent<Cards>().indexId >>" + indexId);

                moneyValue = moneyValue + Convert.ToInt32(cardValue["moneyValue"]);

                propertyCardList.Add(rentPayCardList[i]);
            }
            else if (cardValue["cardName"].ToString() == "OpenCheque")
            {
                moneyValue = moneyValue + Convert.ToInt32(cardValue["moneyValue"]);
                transferMoneyCards.Add(rentPayCardList[i] + "_" + angle + "_" + colorId + "_money_0");
                moneyValue = rentAmountWillPay;
            }

        }

        List<string> tempMyMoneyCards = new List<string>();
        List<string> tempMyPropertyCards2 = new List<string>();
        if (GameManager._instance.MyID == "P1")
        {
            tempMyMoneyCards = GameManager._instance.user1_moneyCards;
            tempMyPropertyCards2 = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            tempMyMoneyCards = GameManager._instance.user2_moneyCards;
            tempMyPropertyCards2 = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            tempMyMoneyCards = GameManager._instance.user3_moneyCards;
            tempMyPropertyCards2 = GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            tempMyMoneyCards = GameManager._instance.user4_moneyCards;
            tempMyPropertyCards2 = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            tempMyMoneyCards = GameManager._instance.user5_moneyCards;
            tempMyPropertyCards2 = GameManager._instance.user5_propertyCards;
        }


        // Everything from here on runs only when the total covers the rent. Otherwise the player
        // can go on adding cards.
        if (moneyValue >= rentAmountWillPay)
        {

            foreach (Transform tr in container.transform)
            {
                Destroy(tr.gameObject);
            }

            string payCardUserId = string.Empty;
            GameManager._instance.payRentMoneyPanel.SetActive(false);

            // `&&` binds tighter than `||`, so the receiver is either the chosen charity target,
            // or, when there is none, `rentTaker`. For example, if `rentTaker` is P2 and the
            // target is P4, the P4 branch gets the cards.
            if (rentTaker == "P1" && selectedOpponent == string.Empty || selectedOpponent == "P1")
            {
                GameManager._instance.user1_moneyCards.AddRange(transferMoneyCards);
                payCardUserId = "P1";
            }
            else if (rentTaker == "P2" && selectedOpponent == string.Empty || selectedOpponent == "P2")
            {
                payCardUserId = "P2";
                GameManager._instance.user2_moneyCards.AddRange(transferMoneyCards);
            }
            else if (rentTaker == "P3" && selectedOpponent == string.Empty || selectedOpponent == "P3")
            {
                payCardUserId = "P3";
                GameManager._instance.user3_moneyCards.AddRange(transferMoneyCards);
            }
            else if (rentTaker == "P4" && selectedOpponent == string.Empty || selectedOpponent == "P4")
            {
                payCardUserId = "P4";
                GameManager._instance.user4_moneyCards.AddRange(transferMoneyCards);
            }
            else if (rentTaker == "P5" && selectedOpponent == string.Empty || selectedOpponent == "P5")
            {
                payCardUserId = "P5";
                GameManager._instance.user5_moneyCards.AddRange(transferMoneyCards);
            }

            List<string> eachCardListToBeDelete = new List<string>();


            // Every entry in the payer's money list with the same id as a paid card is collected
            // and then removed. Removal is done in a second pass so the inner loop does not change
            // the list it is scanning.
            for (int i = 0; i < transferMoneyCards.Count; i++)
            {
                int card1 = int.Parse(GameManager._instance.convertSplitStrToStr(transferMoneyCards[i], 0));
                for (int j = 0; j < tempMyMoneyCards.Count; j++)
                {
                    int card2 = int.Parse(GameManager._instance.convertSplitStrToStr(tempMyMoneyCards[j], 0));
                    if (card1 == card2)
                    {
                        eachCardListToBeDelete.Add(tempMyMoneyCards[j]);
                    }
                }

            }

            for (int i = 0; i < eachCardListToBeDelete.Count; i++)
            {
                tempMyMoneyCards.Remove(eachCardListToBeDelete[i]);
            }



            // Local money lists are updated before publishing. The transfer is sent with the
            // receiver first and the payer second, and the money valuation is then worked out
            // again.
            PlayerData_firebase._instance.changePlayerDataToFirebase("moneycards");

            MoneyCardUpdateFirebase._instance.ChangeMoneyCardToFirebase(payCardUserId, GameManager._instance.MyID, transferMoneyCards);


            GameManager._instance.moneyCardValuation();



            // Matches each paid property id to the payer's property strings by field 0. The
            // matching strings drive both the object destruction and the list removal below.
            List<string> temp = new List<string>();
            for (int i = 0; i < propertyCardList.Count; i++)
            {
                int card1 = propertyCardList[i];
                for (int j = 0; j < tempMyPropertyCards2.Count; j++)
                {
                    int card2 = int.Parse(GameManager._instance.convertSplitStrToStr(tempMyPropertyCards2[j], 0));
                    if (card1 == card2)
                    {
                        temp.Add(tempMyPropertyCards2[j]);
                        Debug.Log("property >>" + tempMyPropertyCards2[j]);
                    }
                }
            }

            // For each paid string, only the first card object with the same `IndexId` is taken,
            // so one object is destroyed per matching string.
            List<GameObject> deleteObjCard = new List<GameObject>();
            for (int i = 0; i < temp.Count; i++)
            {
                int card1 = int.Parse(GameManager._instance.convertSplitStrToStr(temp[i], 0));
                for (int j = 0; j < GameManager._instance.myPropertyCardObjList.Count; j++)
                {
                    int card2 = GameManager._instance.myPropertyCardObjList[j].GetComponent<Cards>().IndexId;
                    if (card1 == card2)
                    {
                        Debug.Log("-- deleting card object " + temp[i] + " and id " + card2);
                        deleteObjCard.Add(GameManager._instance.myPropertyCardObjList[j]);
                        break;
                    }
                }

            }
            for (int i = 0; i < deleteObjCard.Count; i++)
            {
                GameManager._instance.myPropertyCardObjList.Remove(deleteObjCard[i]);
                Destroy(deleteObjCard[i]);
            }

            for (int i = 0; i < temp.Count; i++)
            {
                tempMyPropertyCards2.Remove(temp[i]);
            }

            // After property leaves, each colour slot in `indexColorPropertyDictionary` is cleared
            // if no property is left for that key. Otherwise `allCardSpecialFunc` recomputes it,
            // and then the layout is shifted.
            for (int i = 0; i < GameManager._instance.indexColorPropertyDictionary.Count; i++)
            {
                KeyValuePair<int, string> val = GameManager._instance.indexColorPropertyDictionary.ElementAt(i);
                if (GameManager._instance.GetPropertyCardNumberFromTheIndexNumber(val.Key, tempMyPropertyCards2) == 0)
                {
                    GameManager._instance.indexColorPropertyDictionary[val.Key] = string.Empty;
                }
                else
                {
                    GameManager._instance.allCardSpecialFunc(val.Key, tempMyPropertyCards2);
                }
            }
            GameManager._instance.propertyCardShifting(tempMyPropertyCards2, true, -1, string.Empty);

            // Each user avatar is set to translucent white at alpha 150.
            for (int i = 0; i < userList.Count; i++)
            {
                Image img = null;
                img = userList[i].GetComponent<Image>();
                img.color = new Color32(255, 255, 255, 150);
            }
            // A charity payment is sent straight to its chosen target. The rent flag is cleared
            // and no property list is stored for later sending.
            if (selectedOpponent != string.Empty)
            {
                GameManager._instance.isRentFlag = false;
                ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, propertyCardList, selectedOpponent);
            }
            else if ((youPayNotMeSenderList.Count > 0 && rentTaker == GameManager._instance.MyID))
            {
                ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, propertyCardList, youPayNotMeSenderList[countYouPayNotMe]);
                countYouPayNotMe++;
                if (countYouPayNotMe < youPayNotMeSenderList.Count)
                {
                    rentPayCardList.Clear();
                    GameManager._instance.payRentMoneyPanel.SetActive(true);

                }
                else
                {
                    countYouPayNotMe = 0;
                    GameManager._instance.isRentFlag = false;
                    youPayNotMeSenderList.Clear();
                }
            }
            else
            {
                // A plain payment stores its property ids in `propertyCardListForRentOther`. They
                // are sent later, when the GiveMeTheChange question is settled.
                GameManager._instance.isRentFlag = false;
                propertyCardListForRentOther = propertyCardList;
                for (int i = 0; i < propertyCardListForRentOther.Count; i++)
                {
                    Debug.Log(string.Format("rent taker is {0} and card {1} ", rentTaker, propertyCardListForRentOther[i]));
                }

            }

            CancelInvoke("invokeMyAutoDeductMoneyCard");
            GameManager._instance.rentGameTimerStop();

            // Any overpayment can be answered with a GiveMeTheChange card. For example, paying 7
            // against a rent of 5 leaves 2 in excess.
            excessRentAmount = moneyValue - rentAmountWillPay;

            if (excessRentAmount > 0)
            {
                GameObject giveMeTheChangeCard = GameManager._instance.CheckForGiveMeTheChange("GiveMeTheChange");
                if (giveMeTheChangeCard != null)
                {
                    giveMeTheChangeCard.GetComponent<Cards>().btnPlayNow.gameObject.SetActive(true);
                    giveMeTheChangeCard.GetComponent<Cards>().isAtivated = true;
                    // The auto-decline is timed to `timeLeftRent` seconds, so an unanswered popup
                    // ends up declining. Both answers cancel this timer first.
                    Invoke("ClickOnNoToGiveMeTheChange", GameManager._instance.timeLeftRent);
                    Debug.Log("--- found give me the change");
                    string messageToShow = "Do you want to play give me the change?";
                    YesNoPopup._instance.showPopUp(messageToShow, status =>
                    {
                        Debug.Log("--- found give me the change with status : " + status);
                        // A status of 0 declines. Any other status publishes `propertyCardList`,
                        // then plays the change card half a second later.
                        if (status == 0)
                        {
                            CancelInvoke("ClickOnNoToGiveMeTheChange");
                            ClickOnNoToGiveMeTheChange();
                        }
                        else
                        {
                            Debug.Log("Action Card Data callded 222");
                            CancelInvoke("ClickOnNoToGiveMeTheChange");
                            ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, propertyCardList, string.Empty);
                            StartCoroutine("SendGiveMeTheChangeAfterDelay");
                        }
                    });
                }
                else
                {
                    ClickOnNoToGiveMeTheChange();
                }
            }
            else
            {
                ClickOnNoToGiveMeTheChange();
            }
        }
    }

    /// <summary>
    /// Closes the GiveMeTheChange offer. It hides the popup and resets the card's play button and
    /// activation, then publishes the stored property ids to `rentTaker` with no redirect target.
    /// It is the common end of a payment whether or not there was excess.
    /// </summary>
    void ClickOnNoToGiveMeTheChange()
    {
        YesNoPopup._instance.DeactivetePopup();
        GameObject giveMeTheChangeCard = GameManager._instance.CheckForGiveMeTheChange("GiveMeTheChange");
        if (giveMeTheChangeCard != null)
        {
            giveMeTheChangeCard.GetComponent<Cards>().btnPlayNow.gameObject.SetActive(false);
            giveMeTheChangeCard.GetComponent<Cards>().isAtivated = false;
        }
        Debug.Log("Action Card Data callded 111");
        for (int i = 0; i < propertyCardListForRentOther.Count; i++)
        {
            Debug.Log(string.Format("rent taker is {0} and card {1} ", rentTaker, propertyCardListForRentOther[i]));
        }
        ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, propertyCardListForRentOther, string.Empty);
    }

    /// <summary>
    /// Waits half a second of real time, which is unaffected by `Time.timeScale`. It then looks up
    /// the change card again, because the card may no longer be in hand, and adds it to the action
    /// panel only if it is still there.
    /// </summary>
    IEnumerator SendGiveMeTheChangeAfterDelay()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        GameObject giveMeTheChangeCard = GameManager._instance.CheckForGiveMeTheChange("GiveMeTheChange");
        if (giveMeTheChangeCard != null)
        {
            addCardsToActionPanel(giveMeTheChangeCard, GameManager._instance.MyID);

        }
    }
    #endregion


    #region CARD ACTION RELATED SECTION...

    /// <summary>
    /// Entry point for every action-card event from the server. It clears leftover UI and the tray,
    /// then calls the `responce_` handler chosen by the card's name. Names that match no case do
    /// only the cleanup.
    /// </summary>
    public void actioncardServerResponse(int actionCardId, int amount, string sender, List<string> receiver, string myparams)
    {
        #region Changing Action Card Colour to Normal...
        int actionCards = 4;
        int totalObjChildCount = GameManager._instance.actionCardAreaDummy.transform.childCount;
        // The first four children of `actionCardAreaDummy` are kept, and every later child is
        // destroyed. `Destroy` takes effect at the end of the frame, so `childCount` and the
        // `GetChild` indexes stay valid during the loop.
        for (int i = actionCards; i < totalObjChildCount; i++)
        {
            Debug.Log("HHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHH>>" + GameManager._instance.actionCardAreaDummy.transform.GetChild(i));
            Destroy(GameManager._instance.actionCardAreaDummy.transform.GetChild(i).gameObject);

        }
        #endregion

        Debug.Log("============================actioncardServerResponse >>actionCardId >> " + actionCardId);
        rentPayCardList.Clear();
        string actionCardName = (((Hashtable)GameManager._instance.CardsInfo[actionCardId])["cardName"]).ToString();
        // `opponentRejectorUser` is kept only for the four counter cards listed, so a chain of
        // rejections can build up. Any other card starts a new chain.
        if (actionCardName == "NoProperties" || actionCardName == "JustSayNo" || actionCardName == "YouPayNotMe" || actionCardName == "RentRejector")
        {

        }
        else
        {
            opponentRejectorUser.Clear();
        }

        if (actionCardName == "PassGo")
        {
            responce_passGo(actionCardId, sender);
        }
        else if (actionCardName == "Rent")
        {
            // Demands that carry an amount store the sender as `rentTaker` and the amount as
            // `rentAmountWillPay`. `press_confirm_forRentOther` reads both later.
            rentTaker = sender;
            rentAmountWillPay = amount;
            responce_rent(actionCardId, sender, receiver);
        }
        else if (actionCardName == "MonopolyDeal")
        {
            rentTaker = sender;
            responce_MonopolyDeal(actionCardId, sender, receiver);
        }
        else if (actionCardName == "DoubleTheRent")
        {
            responce_DoubleTheRent(actionCardId, sender, receiver);
        }
        else if (actionCardName == "ForcePayment")
        {
            responce_ForcePayment(actionCardId, sender, receiver);
        }
        else if (actionCardName == "ItsMyBirthDay")
        {
            rentTaker = sender;
            rentAmountWillPay = amount;
            responce_ItsMyBirthDay(actionCardId, sender, receiver);
        }
        else if (actionCardName == "DebtCollector")
        {
            rentTaker = sender;
            rentAmountWillPay = amount;
            responce_DebtCollector(actionCardId, sender, receiver);
        }
        else if (actionCardName == "TrafficFine")
        {
            rentTaker = sender;
            rentAmountWillPay = amount;
            responce_TrafficFine(actionCardId, sender, receiver);
        }
        else if (actionCardName == "ActionCardReturner")
        {
            responce_ActionCardReturner(actionCardId, sender);
        }
        else if (actionCardName == "GreenLight")
        {
            responce_GreenLight(actionCardId, sender);
        }
        else if (actionCardName == "PlayAgain")
        {
            responce_PlayAgain(actionCardId, sender);
        }
        else if (actionCardName == "HandExchanger")
        {
            rentTaker = sender;
            responce_HandExchanger(actionCardId, sender, receiver);
        }
        else if (actionCardName == "RentRejector")
        {
            responce_RentRejector(actionCardId, sender, receiver);
        }
        else if (actionCardName == "CardThief")
        {
            rentTaker = sender;
            // For CardThief, `myparams` must parse as an integer card id; `int.Parse` throws
            // otherwise. It is parsed twice, once to store it and once for the handler.
            cardId_cardThief = int.Parse(myparams);
            responce_CardThief(actionCardId, sender, receiver, int.Parse(myparams));
        }
        else if (actionCardName == "TakeANap")
        {
            Globals.takeAnNapUserId = string.Empty;
            rentTaker = sender;
            responce_TakeANap(actionCardId, sender, receiver);
        }
        else if (actionCardName == "CharityDonation")
        {
            rentTaker = sender;
            rentAmountWillPay = amount;
            Debug.Log("MMMMMMMMM >> actionCardId >" + actionCardId + " sender >>" + sender + " receiver >" + receiver + " myparams>" + myparams);
            responce_CharityDonation(actionCardId, sender, receiver, myparams);
        }
        else if (actionCardName == "PlayOnce")
        {
            rentTaker = sender;
            responce_PlayOnce(actionCardId, sender, receiver);
        }
        else if (actionCardName == "RevealTheHidden")
        {
            rentTaker = sender;
            responce_RevealTheHidden(actionCardId, sender, receiver);
        }
        else if (actionCardName == "NoProperties")
        {
            responce_NoProperties(actionCardId, sender, receiver);
        }
        else if (actionCardName == "JustSayNo")
        {
            responce_JustSayNo(actionCardId, sender, receiver);
        }
        else if (actionCardName == "PowerfulNo")
        {
            responce_PowerfulNo(actionCardId, sender, receiver);
        }
        else if (actionCardName == "YouPayNotMe")
        {
            responce_YouPayNotMe(actionCardId, sender, receiver);
        }
        else if (actionCardName == "ConfiscationDeal")
        {
            rentTaker = sender;
            responce_ConfiscationDeal(actionCardId, sender, receiver);
        }
        else if (actionCardName == "SlyDeal")
        {
            rentTaker = sender;
            responce_SlyDeal(actionCardId, sender, receiver);
        }
        else if (actionCardName == "PowerfulSlyDeal")
        {
            rentTaker = sender;
            responce_PowerfulSlyDeal(actionCardId, sender, receiver);
        }
        else if (actionCardName == "JokerDeal")
        {
            rentTaker = sender;
            responce_JokerDeal(actionCardId, sender, receiver);
        }
        else if (actionCardName == "MerchantDeal")
        {
            // MerchantDeal is the only case that sets the first receiver as `rentTaker` instead of
            // the sender. `receiver` must then have at least one entry.
            rentTaker = receiver[0];
            responce_MerchantDeal(actionCardId, sender, receiver);
        }
        else if (actionCardName == "DealBreaker")
        {
            rentTaker = sender;
            responce_DealBreaker(actionCardId, sender, receiver);
        }
        else if (actionCardName == "ForcedDeal")
        {
            rentTaker = sender;
            responce_ForcedDeal(actionCardId, sender, receiver);
        }
        else if (actionCardName == "GiveMeTheChange")
        {
            rentTaker = sender;
            rentAmountWillPay = amount;
            responce_GiveMeTheChange(actionCardId, sender, receiver);
        }
    }
    #endregion

    #region PLAY CARD FUNCTIONS
    /// <summary>
    /// Draws two rounds from the deck. Each call to `cardTakeFromDeck` is passed `cardList.Count`.
    /// The deck change is then published with 2, the hand is saved and the card is announced with
    /// the player's id and no receivers.
    /// </summary>
    public void play_passGo(List<int> cardList, GameObject cardObj, string cardType)
    {
        rentPayerList.Clear();
        for (int i = 0; i < 2; i++)
        {
            GameManager._instance.cardTakeFromDeck(cardList.Count);
        }

        Deck_firebase._instance.changeDeckToFirebase(2);
        Sounds._instance.passGoEffect();
        GameManager._instance.refreshCardPosition();
        string passGoParam;
        passGoParam = GameManager._instance.MyID;
        PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, string.Empty, passGoParam, new List<string>(), "0");

    }

    /// <summary>
    /// Starts a rent demand. The turn timer is paused and `restartTimer` is called after
    /// `TotalAdditionalTime` plus `TotalEvtBufferTime` seconds. The stored `tempCardObj` is
    /// published with `rentAmountWillPay`, so that amount must be set before the call.
    /// </summary>
    public void play_rent(GameObject cardObj, List<string> opponemtUserList)
    {
        rentPayerList.Clear();
        noOfPlayerPaid = 0;
        GameManager._instance.pauseTimer();
        GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);

        ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, rentAmountWillPay.ToString(), GameManager._instance.MyID, opponemtUserList, "15");


        // A queued DoubleTheRent and then a queued ForcePayment are each played straight after the
        // rent. Their flags are cleared before playing, so each is sent once.
        if (isDoubleRentPlayed)
        {
            isDoubleRentPlayable = false;
            isDoubleRentPlayed = false;
            GameObject temp = DoubleTheRentCard;
            addCardsToActionPanel(temp, GameManager._instance.MyID);
            play_DoubleTheRent(temp, opponemtUserList);
        }
        if (isForcePaymentPlayed)
        {
            isForcePaymentPlayable = false;
            isForcePaymentPlayed = false;
            GameObject temp = ForcePaymentCard;
            addCardsToActionPanel(temp, GameManager._instance.MyID);
            play_ForcePayment(temp, opponemtUserList);
        }

    }

    /// <summary>
    /// Demands from every other player. Each player id such as "P3" becomes "Player3", and the
    /// player's own entry is removed. For example, four players leave three to pay, which is stored
    /// in `noOfPlayerHasToBePaid`.
    /// </summary>
    public void play_MonopolyDeal(GameObject cardObj)
    {
        rentPayerList.Clear();
        Sounds._instance.monopolyDealEffect();
        noOfPlayerPaid = 0;

        selectedOpponentList.Clear();
        for (int i = 0; i < GameManager._instance.playerIdList.Count; i++)
        {
            string playerInt = "Player" + GameManager._instance.playerIdList[i].Substring(GameManager._instance.playerIdList[i].Length - 1);
            selectedOpponentList.Add(playerInt);
        }
        string myplayerInt = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        selectedOpponentList.Remove(myplayerInt);

        noOfPlayerHasToBePaid = selectedOpponentList.Count;

        ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, "0", GameManager._instance.MyID, selectedOpponentList, "15");
        GameManager._instance.pauseTimer();
        GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
    }

    /// <summary>
    /// Publishes DoubleTheRent with the current `rentAmountWillPay` and broadcasts the move. It
    /// does not pause the timer; the rent play that calls it has already done so.
    /// </summary>
    public void play_DoubleTheRent(GameObject cardObj, List<string> opponemtUserList)
    {
        rentPayerList.Clear();
        Sounds._instance.doubleTheRentEffect();
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, rentAmountWillPay.ToString(), GameManager._instance.MyID, opponemtUserList, "15");
        GameManager._instance.broadCastUserMoveDetail("PlayedActionCard", "DoubleTheRent");
    }

    /// <summary>
    /// The coroutine waits before it reads `tempForcePaymentCard`, so the card stored after
    /// `StartCoroutine` is in place when the data is sent.
    /// </summary>
    public void play_ForcePayment(GameObject cardObj, List<string> opponemtUserList)
    {
        Sounds._instance.forcedPaymentEffect();
        StartCoroutine("PlayForcePaymentWithDelay", opponemtUserList);
        tempForcePaymentCard = cardObj;
    }

    private IEnumerator PlayForcePaymentWithDelay(List<string> opponemtUserList)
    {
        yield return new WaitForSecondsRealtime(0.5f);
        Debug.Log("play force paymen with delay : " + tempForcePaymentCard.name);
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempForcePaymentCard, "0", GameManager._instance.MyID, opponemtUserList, "15");
    }

    /// <summary>
    /// Demands a fixed amount, sent as "5", from one opponent and resets the paid counter. The
    /// timer handling and the chained ForcePayment are the same as in `play_rent`, and the stored
    /// `tempCardObj` is published.
    /// </summary>
    public void play_DebtCollector(GameObject cardObj, List<string> opponemtUserList)
    {
        rentPayerList.Clear();
        Sounds._instance.debtCollectorEffect();
        noOfPlayerPaid = 0;
        noOfPlayerHasToBePaid = 1;

        GameManager._instance.pauseTimer();
        GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, "5", GameManager._instance.MyID, opponemtUserList, "15");


        if (isForcePaymentPlayed)
        {
            isForcePaymentPlayable = false;
            isForcePaymentPlayed = false;
            GameObject temp = ForcePaymentCard;
            addCardsToActionPanel(temp, GameManager._instance.MyID);
            play_ForcePayment(temp, opponemtUserList);
        }

    }

    /// <summary>
    /// Same flow as `play_DebtCollector`, but the fixed amount is sent as "3". One payer is
    /// expected, and a queued ForcePayment is played after it.
    /// </summary>
    public void play_TrafficFine(GameObject cardObj, List<string> opponemtUserList)
    {
        rentPayerList.Clear();
        Sounds._instance.TrafficfineEffect();

        noOfPlayerPaid = 0;
        noOfPlayerHasToBePaid = 1;

        GameManager._instance.pauseTimer();
        GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, "3", GameManager._instance.MyID, opponemtUserList, "15");


        if (isForcePaymentPlayed)
        {
            isForcePaymentPlayable = false;
            isForcePaymentPlayed = false;
            GameObject temp = ForcePaymentCard;
            addCardsToActionPanel(temp, GameManager._instance.MyID);
            play_ForcePayment(temp, opponemtUserList);
        }

    }



    #endregion
}
