/*
 * Handles incoming counter cards (Powerful No, You Pay Not Me, Rent Rejector) and the Hand
 * Exchanger action on the local client. Each handler compares the sender, the receiver list and
 * the shared rentTaker with GameManager's MyID to tell which role this client plays. Most handlers
 * place a non-draggable, zoomable copy of the played card in the action card area. They then use
 * prevActionCardCat_normal to choose which delayed effect to schedule with Invoke or cancel with
 * CancelInvoke. The handlers share class state (rentTaker, rentPayerList, opponentRejectorUser,
 * youPayNotMeSenderList) and GameManager's deal flags, so the order of incoming events decides
 * which pending effect survives. responce_HandExchanger stores the target in
 * userName_receiver_handExchanger and schedules handExchangerForSender, which swaps two hands'
 * card id lists and pushes the change through PlayerData_firebase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ActionCardsLogicLib : MonoBehaviour
{
    //----------------- for Powerful No card

    public void responce_PowerfulNo(int actionCardId, string sender , List<string> receiver)
    {
        // The caller's receiver list is rewritten in place into "P"+digit form, so later checks in
        // this method and in isFoundAnyRejectorCard see one form. A copy is needed because the
        // loop reads the old entries while receiver is cleared and refilled.
        List<string> tempReceiverList = new List<string>();
        tempReceiverList.AddRange(receiver);
        receiver.Clear();
        string str = string.Empty;
        for(int i = 0; i < tempReceiverList.Count; i++)
        {
            // Only the last character of each id is kept, so every id must be non-empty and
            // single-digit ("Player2" and "P2" both give "2"). An empty string makes Substring
            // throw.
            str = tempReceiverList[i].Substring(tempReceiverList[i].Length - 1);
            // Drops duplicates. For example, ["Player2", "P2", "Player3"] becomes ["P2", "P3"].
            if (receiver.IndexOf("Player" + str) == -1 && receiver.IndexOf("P" + str) == -1)
            {
                receiver.Add("P" + str);
            }
        }

        // The played card is shown from its prefab, looked up by actionCardId in PrefabRef's
        // table. The copy is parented to the action card area at the dummy's world position with
        // unit scale.
        GameObject go = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
        go = Instantiate(go);
        go.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
        go.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
        go.transform.localScale = new Vector3(1, 1, 1);

        // The shown copy is display only. Dragging and its 2D collider are turned off, but zooming
        // stays on so players can inspect it.
        DragHandlerForCard detailsClass = go.GetComponent<DragHandlerForCard>();
        detailsClass.enabled = false;

        BoxCollider2D boxCol = go.GetComponent<BoxCollider2D>();
        boxCol.enabled = false;

        ActionCardZoom ZoomActionCard = go.GetComponent<ActionCardZoom>();
        ZoomActionCard.enabled = true;

        // These build the local player's two id forms from the last character of MyID, so a match
        // works whichever form the sender used.
        string tempUserName = "P" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        string tempUserName2 = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);

        Debug.Log("--- power full no tempUserName " + tempUserName + " , tempUserName2 " + tempUserName2 + " , receiver.Count " + receiver.Count + ", myUID " + GameManager._instance.MyID);
        Debug.Log("---- power full no prevActionCardCat_normal " + prevActionCardCat_normal);
        // This log calls Substring on rentTaker and sender, so both must be non-empty before this
        // handler runs, or it throws before any game logic.
        Debug.Log("--- powr full no _ sender " + sender  + " , rentTaker " + rentTaker + ", rentTaker.Substring : " + rentTaker.Substring(rentTaker.Length - 1) + ", sender.Substring : " + sender.Substring(sender.Length -1));

        // The branches below form one else-if chain, and only the first match runs. This branch
        // means the Powerful No targets only this client. Because receiver is now in "P" form, it
        // matches through tempUserName.
        if ((receiver.IndexOf(tempUserName) > -1 || receiver.IndexOf(tempUserName2) > -1) && receiver.Count == 1)
        {
            Debug.Log("--- logic 1");
            // The local player, who is the sole target, is not the one who played the original
            // action. A Powerful No against this player restores the original action's effect
            // here, so the pending deduction or deal is scheduled again.
            if (tempUserName != rentTaker)
            {
                Debug.Log("--- logic 2");

                // These six money-demanding cards share one path: an automatic money deduction
                // from this player.
                if (prevActionCardCat_normal == "Rent" || prevActionCardCat_normal == "ItsMyBirthDay" || prevActionCardCat_normal == "TrafficFine" || prevActionCardCat_normal == "DebtCollector" || prevActionCardCat_normal == "CharityDonation" || prevActionCardCat_normal == "GiveMeTheChange") {
                    // Cancelling first keeps a second repeating deduction from stacking on one
                    // already running. The deduction starts after TotalAdditionalTime and repeats
                    // every 1.5 seconds until cancelled elsewhere.
                    CancelInvoke("invokeMyAutoDeductMoneyCard");
                    // The deduction is not restarted when the last placed card was YouPayNotMe.
                    if (placedCardName != "YouPayNotMe") {
                        InvokeRepeating("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime, 1.5f);
                        GameManager._instance.userGameTimerForRent();
                        GameManager._instance.isRentFlag = true;
                        GameManager._instance.payRentMoneyPanel.SetActive(true);
                    }
                } else if (prevActionCardCat_normal == "MonopolyDeal") {
                    // For MonopolyDeal, land rather than money is taken. The rent flag is cleared
                    // and the monopoly flag set so the shared pay panel serves land. The single
                    // deduction waits for the additional time plus the event buffer.
                    GameManager._instance.userGameTimerForRent();
                    GameManager._instance.isMonopolyFlag = true;
                    GameManager._instance.isRentFlag = false;
                    GameManager._instance.payRentMoneyPanel.SetActive(true);
                    CancelInvoke("invokeMyAutoDeductLandCard");
                    Invoke("invokeMyAutoDeductLandCard", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
                } else if (prevActionCardCat_normal == "PlayOnce") {
                    // For several of these branches, the rent timer runs only when
                    // isFoundAnyRejectorCard reports a rejector card for the receivers, giving
                    // time to answer.
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                    }

                    // PlayOnce records this client's id as the affected user, and TakeANap does
                    // the same in Globals.takeAnNapUserId. Nothing else is scheduled here.
                    playOnceUser = GameManager._instance.MyID;

                } else if (prevActionCardCat_normal == "TakeANap") {
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                    }

                    Globals.takeAnNapUserId = GameManager._instance.MyID;

                } else if (prevActionCardCat_normal == "CardThief" ) {
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                        Invoke("cardStollenReceiver", Globals.TotalAdditionalTime);
                    }
                    else
                    {
                        cardStollenReceiver();
                    }


                } else if (prevActionCardCat_normal == "HandExchanger") {
                    // The hand swap follows the same pattern: it is delayed when a rejector card
                    // exists, otherwise immediate.
                    Debug.Log("--- MoveHandExchanger calling 8");
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                        Invoke("handExchangerForSender", Globals.TotalAdditionalTime);
                    }
                    else
                    {
                        handExchangerForSender();
                    }

                } else if (prevActionCardCat_normal == "ConfiscationDeal") {
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                        // SlyDeal, PowerfulSlyDeal, JokerDeal, DealBreaker and ForcedDeal all
                        // resolve through ConfiscationDeal on the card player's client.
                        Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                    }
                    else
                    {
                        ConfiscationDeal();
                    }

                    // This is the target's client: no deal is pending here, so ConfiscationDeal
                    // opens nothing and the flag stays off (it would offer this player the
                    // opponent's cards).
                    GameManager._instance.isConfiscation = false;

                } else if (prevActionCardCat_normal == "SlyDeal") {
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                        Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                    }
                    else
                    {
                        ConfiscationDeal();
                    }

                    // The flag is cleared right after scheduling. A delayed ConfiscationDeal
                    // therefore runs with isSly already false, and the same holds for the matching
                    // flag in each deal branch below.
                    GameManager._instance.isSly = false;

                }
                else if (prevActionCardCat_normal == "PowerfulSlyDeal")
                {
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                        Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                    }
                    else
                    {
                        ConfiscationDeal();
                    }

                    GameManager._instance.isPowerfulSly = false;
                }
                else if (prevActionCardCat_normal == "JokerDeal")
                {
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                        Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                    }
                    else
                    {
                        ConfiscationDeal();
                    }

                    GameManager._instance.isJokerDeal = false;
                } else if (prevActionCardCat_normal == "DealBreaker") {

                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound)
                    {
                        GameManager._instance.userGameTimerForRent();
                        Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                    }
                    else
                    {
                        ConfiscationDeal();
                    }

                    GameManager._instance.isDealBreaker = false;
                } else if (prevActionCardCat_normal == "MerchantDeal") {
                    // The pending MerchantDeal call is cancelled and its flag cleared. Unlike the
                    // other deals, nothing is rescheduled here.
                    CancelInvoke("MerchantDeal");
                    GameManager._instance.isMerchantDeal = false;
                } else if (prevActionCardCat_normal == "ForcedDeal") {
                    bool isFound = isFoundAnyRejectorCard(receiver);

                    if (isFound) {
                        GameManager._instance.userGameTimerForRent();
                        Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                    } else {
                        ConfiscationDeal();
                    }

                    GameManager._instance.isForcedDeal = false;

                }

            } else {
                // The local player is the sole target and is also rentTaker. Here the Powerful No
                // cancels this player's own pending deal or hand swap and clears the matching
                // flag.
                Debug.Log("--- logic 3");

                if (prevActionCardCat_normal == "ConfiscationDeal") {

                    CancelInvoke("ConfiscationDeal");
                    GameManager._instance.isConfiscation = false;

                } else if (prevActionCardCat_normal == "SlyDeal") {

                    CancelInvoke("ConfiscationDeal");
                    GameManager._instance.isSly = false;

                } else if (prevActionCardCat_normal == "PowerfulSlyDeal") {

                    CancelInvoke("ConfiscationDeal");
                    GameManager._instance.isPowerfulSly = false;

                } else if (prevActionCardCat_normal == "JokerDeal") {

                    CancelInvoke("ConfiscationDeal");
                    GameManager._instance.isJokerDeal = false;

                } else if (prevActionCardCat_normal == "DealBreaker") {

                    CancelInvoke("ConfiscationDeal");
                    GameManager._instance.isDealBreaker = false;

                } else if (prevActionCardCat_normal == "ForcedDeal") {

                    CancelInvoke("ConfiscationDeal");
                    GameManager._instance.isForcedDeal = false;

                }  else if (prevActionCardCat_normal == "HandExchanger")
                {
                    Debug.Log("--- MoveHandExchanger calling 88");
                    CancelInvoke("handExchangerForSender");
                }
            }

            // Every outcome of the sole-target branch ends with a popup naming the sender. Zero
            // offsets stretch the popup over the msgBox parent.
            GameObject msgObj = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
            msgObj.transform.SetParent(GameManager._instance.msgBox.transform);
            msgObj.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            msgObj.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            msgObj.transform.localScale = new Vector3(1, 1, 1);

            // The Arabic text goes through MyArabicFixer.Fix before display. Other languages get
            // the English sentence.
            if (Globals.languageChoosen == "Arabic") {
                msgObj.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'تبطي عظم' ضدك."));
            } else {
                msgObj.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed Powerful No card.");
            }

        } else if (rentTaker == GameManager._instance.MyID && receiver.Count > 1) {

            Debug.Log("--- logic 4");
            justSayNo_PowerfulNo_panel.SetActive(true);

            for (int i = 0; i < rentPayerList.Count; i++) {
                string rentpayerStr = rentPayerList[i];
                // rentPayerList entries are reduced to "Player"+digit and matched to
                // GameManager.playerArr by name. Each button index j is the player's slot in
                // playerArr. For example, a payer "P3" at playerArr index 2 enables button 2.
                string tempUserId1 = "Player" + rentpayerStr.Substring(rentpayerStr.Length - 1);
                for (int j = 0; j < GameManager._instance.playerArr.Count; j++) {
                    if (GameManager._instance.playerArr[j].name == tempUserId1) {
                        justSayNo_PowerfulNo_button[j].SetActive(true);
                    }
                }
            }
        } else if (rentTaker == GameManager._instance.MyID && rentTaker != sender) {

            Debug.Log("--- logic 5");
            if (prevActionCardCat_normal == "CardThief") {
                CancelInvoke("cardStollenSender");
            } else if (prevActionCardCat_normal == "RevealTheHidden") {
                CancelInvoke("revealTheHiddenCards");
            } else if (prevActionCardCat_normal == "HandExchanger") {
                Debug.Log("MoveHandExchanger calling 9");
                CancelInvoke("handExchangerForSender");
            } else if (prevActionCardCat_normal == "ConfiscationDeal") {
                CancelInvoke("ConfiscationDeal");
                GameManager._instance.isConfiscation = false;
            } else if (prevActionCardCat_normal == "SlyDeal") {
                CancelInvoke("ConfiscationDeal");
                GameManager._instance.isSly = false;
            } else if (prevActionCardCat_normal == "PowerfulSlyDeal") {
                CancelInvoke("ConfiscationDeal");
                GameManager._instance.isPowerfulSly = false;
            } else if (prevActionCardCat_normal == "JokerDeal") {
                CancelInvoke("ConfiscationDeal");
                GameManager._instance.isJokerDeal = false;
            } else if (prevActionCardCat_normal == "DealBreaker") {
                CancelInvoke("ConfiscationDeal");
                GameManager._instance.isDealBreaker = false;
            } else if (prevActionCardCat_normal == "ForcedDeal") {
                CancelInvoke("ConfiscationDeal");
                GameManager._instance.isForcedDeal = false;
            }

            // The countering sender is no longer a payer, so it is removed from rentPayerList in
            // "Player"+digit form.
            string receivingUserName = "Player" + sender.Substring(sender.Length - 1);

            if (rentTaker == GameManager._instance.MyID || Globals.takeAnNapUserId == GameManager._instance.MyID)
            {
                if(rentPayerList.IndexOf(receivingUserName) != -1)
                {
                    rentPayerList.Remove(receivingUserName);
                }
            }

        } else if (rentTaker == GameManager._instance.MyID && rentTaker == sender) {

            Debug.Log("--- logic 6");

            if (prevActionCardCat_normal == "CardThief")
            {
                Invoke("cardStollenSender", Globals.TotalAdditionalTime);
            }
            else if (prevActionCardCat_normal == "RevealTheHidden")
            {
                Invoke("revealTheHiddenCards", Globals.TotalAdditionalTime);
            }
            else if (prevActionCardCat_normal == "HandExchanger")
            {
                Debug.Log("MoveHandExchanger calling 10");
                Invoke("handExchangerForSender", Globals.TotalAdditionalTime);
            }
            else if (prevActionCardCat_normal == "ConfiscationDeal")
            {
                Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                GameManager._instance.isConfiscation = true;
            }
            else if (prevActionCardCat_normal == "SlyDeal")
            {
                Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                GameManager._instance.isSly = true;
            }
            else if (prevActionCardCat_normal == "PowerfulSlyDeal")
            {
                Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                GameManager._instance.isPowerfulSly = true;
            }
            else if (prevActionCardCat_normal == "JokerDeal")
            {
                Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                GameManager._instance.isJokerDeal = true;
            }
            else if (prevActionCardCat_normal == "DealBreaker")
            {
                Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                GameManager._instance.isDealBreaker = true;
            }
            else if (prevActionCardCat_normal == "ForcedDeal") {
                Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
                GameManager._instance.isForcedDeal = true;
            }
        } else if (sender == GameManager._instance.MyID && rentTaker.Substring(rentTaker.Length - 1) != sender.Substring(sender.Length - 1)) {

            Debug.Log("--- logic 7");

            if (prevActionCardCat_normal == "CardThief") {
                CancelInvoke("cardStollenReceiver");
            } else if (prevActionCardCat_normal == "HandExchanger") {
                Debug.Log("MoveHandExchanger calling 5");
                CancelInvoke("handExchangerForSender");
            } else if (prevActionCardCat_normal == "MonopolyDeal") {
                GameManager._instance.isMonopolyFlag = false;
                GameManager._instance.payRentMoneyPanel.SetActive(false);
                CancelInvoke("invokeMyAutoDeductLandCard");
            } else if (prevActionCardCat_normal == "MerchantDeal") {
                // MerchantDeal runs at once when no rejector card is found, otherwise after
                // TotalAdditionalTime. The flag is set in both cases, before any delayed call
                // runs.
                bool isFound = isFoundAnyRejectorCard(receiver);

                if (isFound)
                {
                    GameManager._instance.userGameTimerForRent();
                    Invoke("MerchantDeal", Globals.TotalAdditionalTime);
                }
                else
                {
                    MerchantDeal();
                }

                GameManager._instance.isMerchantDeal = true;
            }
        }
    }


    //----------------- for You Pay Not Me

    public void responce_YouPayNotMe(int actionCardId, string sender, List<string> receiver) {


        // Any sender that is not rentTaker, in either id form, is recorded once in
        // opponentRejectorUser.
        if (sender != "P" + rentTaker.Substring(rentTaker.Length-1) && sender != "Player" + rentTaker.Substring(rentTaker.Length - 1))
        {
            Debug.Log("PPPPPPPPPPPPPPPPPPPP>>" + sender);
            if (opponentRejectorUser.IndexOf(sender) == -1)
            {
                opponentRejectorUser.Add(sender);
            }
        }

        // Only other players' cards are shown here.
        if (sender != GameManager._instance.MyID) {
            GameObject go = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            go = Instantiate(go);
            go.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            go.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            go.transform.localScale = new Vector3(1, 1, 1);

            DragHandlerForCard detailsClass = go.GetComponent<DragHandlerForCard>();
            detailsClass.enabled = false;

            BoxCollider2D boxCol = go.GetComponent<BoxCollider2D>();
            boxCol.enabled = false;

            ActionCardZoom ZoomActionCard = go.GetComponent<ActionCardZoom>();
            ZoomActionCard.enabled = true;
        }

        string generalArrangerChangersUserName = GameManager._instance.MyID;

        // This test uses MyID in its raw form, so it matches only when the receiver list holds ids
        // in the same form as MyID.
        if (receiver.IndexOf(generalArrangerChangersUserName) > -1) {
            GameManager._instance.payRentMoneyPanel.SetActive(true); 

            if (Globals.languageChoosen != "Arabic")
            {
                // rentAmountWillPay must already hold the amount from the original rent card,
                // since this message only displays it.
                showRentMsg.text = "Please give " + rentAmountWillPay + " M";
            }
            else
            {
                showRentMsg.text = MyArabicFixer.Fix("يرجى إعطاء الإيجار " + rentAmountWillPay + " مليون");
            }

            // Each CheckForNoTypeCards call is made with true for one counter card type, so a
            // redirected player can answer with PowerfulNo, JustSayNo or YouPayNotMe.
            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            bool isFoundNoPropertyApplicable = checkForNoPropertiesApplicable();

            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
            GameManager._instance.CheckForNoTypeCards("YouPayNotMe", true);
            GameManager._instance.isRentFlag = true;

            // The redirect makes the sender the new rentTaker. Every later test in this method
            // against rentTaker compares with the sender.
            rentTaker = sender;

            if (sender != rentTaker) {

                if (!isYouPayNotMePlayedAgain) {
                    GameManager._instance.userGameTimerForRent();
                    isYouPayNotMePlayedAgain = true;
                } else {
                    GameManager._instance.userGameTimerForRent_AdditionTime();
                    isYouPayNotMePlayedAgain = false;
                }


            } else {
                

                // The game timer is paused and restartTimer is rescheduled after the deduction
                // start plus the event buffer. Each CancelInvoke stops a second deduction or
                // restart from stacking.
                CancelInvoke("invokeMyAutoDeductMoneyCard");
                InvokeRepeating("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime, 1.5f);

                GameManager._instance.pauseTimer();

                GameManager._instance.CancelInvoke("restartTimer");
                GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
                GameManager._instance.userGameTimerForRent();
            }

        }


        // The sender is added once to youPayNotMeSenderList. When this client was a receiver,
        // rentTaker was just set to sender, so only the second test can pass: the sender is
        // recorded only if this client is now rentTaker.
        if (rentTaker != sender || rentTaker == GameManager._instance.MyID)
        {
            if (youPayNotMeSenderList.IndexOf(sender) == -1)
            {
                youPayNotMeSenderList.Add(sender);
            }
        }
    }


    //----------------- for Rent Rejector, for rent taker

    public void responce_RentRejector(int actionCardId, string sender, List<string> receiver) {

        // This uses the same rule as in responce_YouPayNotMe: a sender other than rentTaker, in
        // either id form, is recorded once as an opposing rejector.
        if (sender != "P" + rentTaker.Substring(rentTaker.Length - 1) && sender != "Player" + rentTaker.Substring(rentTaker.Length - 1))
        {
            Debug.Log("PPPPPPPPPPPPPPPPPPPP>>" + sender);
            if (opponentRejectorUser.IndexOf(sender) == -1)
            {
                opponentRejectorUser.Add(sender);
            }
        }

        GameObject go = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
        go = Instantiate(go);
        go.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
        go.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
        go.transform.localScale = new Vector3(1, 1, 1);

        DragHandlerForCard detailsClass = go.GetComponent<DragHandlerForCard>();
        detailsClass.enabled = false;

        BoxCollider2D boxCol = go.GetComponent<BoxCollider2D>();
        boxCol.enabled = false;

        ActionCardZoom ZoomActionCard = go.GetComponent<ActionCardZoom>();
        ZoomActionCard.enabled = true;

        // Only the "P" form is checked here. A receiver list holding "Player"+digit for this
        // client does not enter the sole-target branch.
        string tempUserName = "P" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);

        if (receiver.IndexOf(tempUserName) > -1 && receiver.Count == 1) {

            // A targeted player who is not rentTaker no longer has to pay, so the pay panel is
            // hidden. The PowerfulNo and JustSayNo checks then let them answer the rejection.
            if (tempUserName != rentTaker)
            {
                GameManager._instance.payRentMoneyPanel.SetActive(false);
            }

            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);

            GameObject msgObj = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
            msgObj.transform.SetParent(GameManager._instance.msgBox.transform);
            msgObj.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            msgObj.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            msgObj.transform.localScale = new Vector3(1, 1, 1);

            if (Globals.languageChoosen == "Arabic") {
                msgObj.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'أقول لا يكثر' ضدك."));
            } else {
                msgObj.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed Rent Rejector card.");
            }
        } else if (rentTaker == GameManager._instance.MyID && receiver.Count > 1) {

            justSayNo_PowerfulNo_panel.SetActive(true);

            for (int i = 0; i < rentPayerList.Count; i++)  {
                string rentpayerStr = rentPayerList[i];
                string tempUserId1 = "Player" + rentpayerStr.Substring(rentpayerStr.Length - 1);
                for (int j = 0; j < GameManager._instance.playerArr.Count; j++)  {
                    if(GameManager._instance.playerArr[j].name == tempUserId1) {
                        justSayNo_PowerfulNo_button[j].SetActive(true);
                    }
                }
            }
        }

        // On rentTaker's client, each other sender of a Rent Rejector is added once to
        // rentPayerList in the form it arrived in.
        if(rentTaker == GameManager._instance.MyID && rentTaker != sender) {
            if (rentPayerList.IndexOf(sender) == -1)
            {
                rentPayerList.Add(sender);
            }
        }
    }


    //----------------- for Hand Exchanger

    public void responce_HandExchanger(int actionCardId, string sender, List<string> receiver) {

        // Setting this first makes a later Powerful No on this client take its HandExchanger
        // branches.
        prevActionCardCat_normal = "HandExchanger";

        if (sender != GameManager._instance.MyID) {
            GameObject go = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            go = Instantiate(go);
            go.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            go.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            go.transform.localScale = new Vector3(1, 1, 1);

            DragHandlerForCard detailsClass = go.GetComponent<DragHandlerForCard>();
            detailsClass.enabled = false;

            BoxCollider2D boxCol = go.GetComponent<BoxCollider2D>();
            boxCol.enabled = false;

            ActionCardZoom ZoomActionCard = go.GetComponent<ActionCardZoom>();
            ZoomActionCard.enabled = true;
        }

        // Targets are matched in "Player"+digit form. A receiver list in "P" form does not trigger
        // the popup or the timer below.
        string generalArrangerChangersUserName = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);

        if (receiver.IndexOf(generalArrangerChangersUserName) > -1)
        {
            // The rent timer starts only when isFoundAnyRejectorCard reports a rejector card,
            // giving the target time to counter before the swap.
            bool isFound = isFoundAnyRejectorCard(receiver);
            if (isFound)
            {
                GameManager._instance.userGameTimerForRent();
            }

            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);

            GameObject msgObj = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
            msgObj.transform.SetParent(GameManager._instance.msgBox.transform);
            msgObj.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            msgObj.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            msgObj.transform.localScale = new Vector3(1, 1, 1);

            if (Globals.languageChoosen == "Arabic")
            {
                msgObj.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'سلم واستلم' ضدك."));
            }
            else
            {
                msgObj.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed Hand Exchanger card.");
            }
        }


        bool isFound1 = false;
        isFound1 = isFoundAnyRejectorCard(receiver);

        // On rentTaker's client the swap is scheduled. receiver[0] is the only target used, so an
        // empty receiver list throws here.
        if (rentTaker == GameManager._instance.MyID)
        {
            userName_receiver_handExchanger = receiver[0];

            // With a rejector card available, the swap waits TotalAdditionalTime so a counter can
            // cancel it. Otherwise it waits generalWaitingTimeForAction, and the game timer is
            // paused and restarted after the same delay while a waiting overlay is shown.
            if (isFound1)
            {
                Debug.Log("MoveHandExchanger calling 444");
                Invoke("handExchangerForSender", Globals.TotalAdditionalTime);
            }
            else
            {
                Debug.Log("MoveHandExchanger calling 4");
                Invoke("handExchangerForSender", Globals.generalWaitingTimeForAction);

                GameManager._instance.pauseTimer();
                GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);

                GameManager._instance.waitForOpponent.SetActive(true);
            }
        }

        // The first receiver is recorded once in rentPayerList on both rentTaker's and the
        // target's client, so a later Powerful No can find and remove it.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(generalArrangerChangersUserName) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }

    /// <summary>
    /// Swaps the local player's card id list with the one named by userName_receiver_handExchanger.
    /// For example, with MyID "P1", user1 = [3, 7], receiver "Player2" and user2 = [5], the result
    /// is user1 = [5] and user2 = [3, 7]. MyID is matched in "P" form and the receiver in "Player"
    /// form. An id that matches neither form leaves a fresh empty list in place of that side.
    /// </summary>
    public void handExchangerForSender() {

        List<int> senderArr = new List<int>();
        if (GameManager._instance.MyID == "P1") {
            senderArr = GameManager._instance.user1;
        } else if (GameManager._instance.MyID == "P2") {
            senderArr = GameManager._instance.user2;
        } else if (GameManager._instance.MyID == "P3") {
            senderArr = GameManager._instance.user3;
        } else if (GameManager._instance.MyID == "P4") {
            senderArr = GameManager._instance.user4;
        } else if (GameManager._instance.MyID == "P5") {
            senderArr = GameManager._instance.user5;
        }

        List<int> receiverArr = new List<int>();
        if (userName_receiver_handExchanger == "Player1") {
            receiverArr = GameManager._instance.user1;
        } else if (userName_receiver_handExchanger == "Player2") {
            receiverArr = GameManager._instance.user2;
        } else if (userName_receiver_handExchanger == "Player3") {
            receiverArr = GameManager._instance.user3;
        } else if (userName_receiver_handExchanger == "Player4") {
            receiverArr = GameManager._instance.user4;
        } else if (userName_receiver_handExchanger == "Player5") {
            receiverArr = GameManager._instance.user5;
        }

        // Each hand card GameObject is destroyed so the hand can be rebuilt from the new ids; the
        // myHandsCards list itself is not cleared here.
        for (int i = 0; i < GameManager._instance.myHandsCards.Count; i++) {
            Destroy(GameManager._instance.myHandsCards[i]);
        }

        // senderArr refers to the stored user list itself, so its ids are copied before the list
        // is cleared and refilled with the receiver's ids.
        List<int> copySenderArr = new List<int>();
        foreach (var item in senderArr) {
            copySenderArr.Add(item);
        }

        senderArr.Clear();
        foreach (var item in receiverArr) {
            senderArr.Add(item);
        }


        Debug.Log("userName_receiver_handExchanger >>>" + userName_receiver_handExchanger);

        // The receiver's slot gets the copy of the sender's old ids. The sender's own list object,
        // now holding the receiver's ids, is assigned back to the sender's slot below.
        if (userName_receiver_handExchanger == "Player1") {
            GameManager._instance.user1 = copySenderArr;
        } else if (userName_receiver_handExchanger == "Player2") {
            GameManager._instance.user2 = copySenderArr;
        } else if (userName_receiver_handExchanger == "Player3") {
            GameManager._instance.user3 = copySenderArr;
        } else if (userName_receiver_handExchanger == "Player4") {
            GameManager._instance.user4 = copySenderArr;
        } else if (userName_receiver_handExchanger == "Player5") {
            GameManager._instance.user5 = copySenderArr;
        }

        if (GameManager._instance.MyID == "P1") {
            GameManager._instance.user1 = senderArr;
        } else if (GameManager._instance.MyID == "P2") {
            GameManager._instance.user2 = senderArr;
        } else if (GameManager._instance.MyID == "P3") {
            GameManager._instance.user3 = senderArr;
        } else if (GameManager._instance.MyID == "P4") {
            GameManager._instance.user4 = senderArr;
        } else if (GameManager._instance.MyID == "P5") {
            GameManager._instance.user5 = senderArr;
        }

        // The swap only changes local lists until this call pushes all player data through
        // PlayerData_firebase.
        PlayerData_firebase._instance.changePlayerDataToFirebase("all");
    }

    /// <summary>
    /// The body is empty, so calling this has no effect.
    /// </summary>
    public void handExchange_cardChanged() {

    }
}
