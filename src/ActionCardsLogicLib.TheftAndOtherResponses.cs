/*
 * Applies, on this client, the effects of action cards that other players have played. It moves a
 * stolen card between hands and shows the Take A Nap, Charity Donation, Play Once, Reveal The
 * Hidden and No Properties cards. Each responce_ method records its card category in
 * prevActionCardCat_normal and puts an inert, zoomable copy of the card in the action area. When
 * the local player is a target, it offers the matching No-type cards and usually a message box.
 * The methods share rentTaker and rentPayerList with the rest of the class, and the local player's
 * role decides who is recorded as a payer. Player ids appear as both "P#" and "Player#", and
 * conversions keep only the last character, so the mapping holds only for single-digit player
 * numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Database;

public partial class ActionCardsLogicLib : MonoBehaviour
{
    /// <summary>
    /// Removes the stolen card from the local player's visible hand. It looks for the first hand
    /// object whose Cards.indexId equals cardId_cardThief. If there is no match, it changes nothing
    /// but still re-lays out the hand.
    /// </summary>
    public void cardStollenReceiver()
    {
        int indx = -1;
        // This is a linear search by card id, not by position. If the same id appears twice, only
        // the first copy is taken.
        for (int a = 0; a < GameManager._instance.myHandsCards.Count; a++)
        {
            if (GameManager._instance.myHandsCards[a].GetComponent<Cards>().indexId == cardId_cardThief)
            {
                indx = a;
                break;
            }
        }

        // The object is destroyed and its list entry removed together, so myHandsCards never keeps
        // a reference to a destroyed card.
        if (indx > -1)
        {
            Destroy(GameManager._instance.myHandsCards[indx]);
            GameManager._instance.myHandsCards.RemoveAt(indx);
        }

        // This runs even when nothing was removed, so the hand layout is always refreshed after a
        // theft.
        GameManager._instance.refreshCardPosition();

    }

    /// <summary>
    /// Moves cardId_cardThief between the shared per-player id lists and then pushes every player's
    /// data to Firebase. The thief is named in the "P1".."P5" form and the victim in the
    /// "Player1".."Player5" form, so the two fields must be set in those formats.
    /// </summary>
    public void cardStollenSender()
    {
        GameObject MyCard = null;
        List<int> thiefHand = new List<int>();
        // thiefHand starts as a new list, so an unmatched sender name adds the card to a throwaway
        // list and no shared hand gains it.
        if (userName_sender_cardThief == "P1")
        {
            thiefHand = GameManager._instance.user1;
            MyCard = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[cardId_cardThief]));
            MyCard = Instantiate(MyCard);
        }
        else if (userName_sender_cardThief == "P2")
        {
            thiefHand = GameManager._instance.user2;
            MyCard = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[cardId_cardThief]));
            MyCard = Instantiate(MyCard);
        }
        else if (userName_sender_cardThief == "P3")
        {
            thiefHand = GameManager._instance.user3;
            MyCard = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[cardId_cardThief]));
            MyCard = Instantiate(MyCard);
        }
        else if (userName_sender_cardThief == "P4")
        {
            thiefHand = GameManager._instance.user4;
            MyCard = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[cardId_cardThief]));
            MyCard = Instantiate(MyCard);
        }
        else if (userName_sender_cardThief == "P5")
        {
            thiefHand = GameManager._instance.user5;
            MyCard = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[cardId_cardThief]));
            MyCard = Instantiate(MyCard);
        }
        // The thief's hand is redrawn from its hand list, so the copy made above is not kept.
        Destroy(MyCard);
        // The id is added to whichever list the name matched, before the victim's copy is removed.
        thiefHand.Add(cardId_cardThief);

        List<int> victimHand = new List<int>();
        // The victim's list is matched on "Player#" names, unlike the "P#" names used for the
        // thief above. An unmatched name leaves victimHand as a fresh empty list.
        if (userName_receiver_cardThief == "Player1")
        {
            victimHand = GameManager._instance.user1;
        }
        else if (userName_receiver_cardThief == "Player2")
        {
            victimHand = GameManager._instance.user2;
        }
        else if (userName_receiver_cardThief == "Player3")
        {
            victimHand = GameManager._instance.user3;
        }
        else if (userName_receiver_cardThief == "Player4")
        {
            victimHand = GameManager._instance.user4;
        }
        else if (userName_receiver_cardThief == "Player5")
        {
            victimHand = GameManager._instance.user5;
        }
        // List.Remove drops only the first matching id and does nothing if the id is absent. For
        // example, a hand of [4, 7, 4] becomes [7, 4] when id 4 is stolen.
        victimHand.Remove(cardId_cardThief);

        // The sync uses "all", so every hand list is uploaded, including the ones that did not
        // change.
        PlayerData_firebase._instance.changePlayerDataToFirebase("all");
    }

    /// <summary>
    /// Shows a Take A Nap card and records its first target as takeAnNapUserId. The receiver list
    /// must be non-empty, because receiver[0] is read on every client, not only on targeted ones.
    /// </summary>
    public void responce_TakeANap(int actionCardId, string sender, List<string> receiver)
    {
        prevActionCardCat_normal = "TakeANap";
        GameObject CardTemp = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
        CardTemp = Instantiate(CardTemp);
        CardTemp.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
        CardTemp.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
        CardTemp.transform.localScale = new Vector3(1, 1, 1);

        DragHandlerForCard _DragHandlerForCard = CardTemp.GetComponent<DragHandlerForCard>();
        _DragHandlerForCard.enabled = false;
        BoxCollider2D _BoxCollider2D = CardTemp.GetComponent<BoxCollider2D>();
        _BoxCollider2D.enabled = false;
        ActionCardZoom _ActionCardZoom = CardTemp.GetComponent<ActionCardZoom>();
        _ActionCardZoom.enabled = true;

        // Converts the local id to the "Player#" form used in receiver, for example "P3" becomes
        // "Player3". Only the last character is kept.
        string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (receiver.IndexOf(currentPlayerId) > -1)
        {
            // Only PowerfulNo and JustSayNo are offered against this card. NoProperties is not
            // offered here.
            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
            GameObject msgBox = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
            msgBox.transform.SetParent(GameManager._instance.msgBox.transform);
            msgBox.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            msgBox.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            msgBox.transform.localScale = new Vector3(1f, 1f, 1f);
            if (Globals.languageChoosen == "Arabic")
            {
                msgBox.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'خذ لك غفوة' ضدك."));
            }
            else
            {
                msgBox.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed Take A Nap card.");
            }

            // When the local player holds a rejecting card, the rent timer is started so the
            // player has time to respond.
            bool foundRejector = isFoundAnyRejectorCard(new List<string>() { GameManager._instance.MyID });
            if (foundRejector)
            {
                GameManager._instance.userGameTimerForRent();
            }

        }
        // Converts the first target back to the "P#" form, for example "Player2" becomes "P2".
        // Only receiver[0] is recorded, even when several players were targeted.
        Globals.takeAnNapUserId = "P" + receiver[0].Substring(receiver[0].Length - 1);
        Debug.Log("--------------------Globals.takeAnNapUserId  >>" + Globals.takeAnNapUserId);

        // The first target becomes a payer only on the rent taker's client or the nap target's own
        // client. The IndexOf check keeps rentPayerList free of duplicates.
        if (rentTaker == GameManager._instance.MyID || Globals.takeAnNapUserId == GameManager._instance.MyID)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }

    /// <summary>
    /// Handles a Charity Donation. Targeted players are made to pay rentAmountWillPay to
    /// tempCharityUser through the rent payment panel. tempCharityUser is converted to "P#" form,
    /// and an empty value leaves tempusername empty, which blocks the payment branch below.
    /// </summary>
    public void responce_CharityDonation(int actionCardId, string sender, List<string> receiver, string tempCharityUser)
    {
        string tempusername = "";
        if (tempCharityUser.Length > 0)
        {
            tempusername = "P" + tempCharityUser.Substring(tempCharityUser.Length - 1);
        }
        Debug.Log("================responce_CharityDonation >> tempCharityUser >>" + tempCharityUser);

        // rentPayerList is cleared first, so payers left from an earlier card do not carry over
        // into this donation.
        rentPayerList.Clear();
        prevActionCardCat_normal = "CharityDonation";

        // The card copy and the No-card offers appear only on clients other than the sender.
        if (sender != GameManager._instance.MyID)
        {
            GameObject CardTemp = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            CardTemp = Instantiate(CardTemp);
            CardTemp.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            CardTemp.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            CardTemp.transform.localScale = new Vector3(1, 1, 1);

            DragHandlerForCard _DragHandlerForCard = CardTemp.GetComponent<DragHandlerForCard>();
            _DragHandlerForCard.enabled = false;
            BoxCollider2D _BoxCollider2D = CardTemp.GetComponent<BoxCollider2D>();
            _BoxCollider2D.enabled = false;
            ActionCardZoom _ActionCardZoom = CardTemp.GetComponent<ActionCardZoom>();
            _ActionCardZoom.enabled = true;

            // On those clients, the No-cards are offered only when the charity user is set and is
            // not the local player. NoProperties is offered only when
            // checkForNoPropertiesApplicable agrees.
            if (tempusername != GameManager._instance.MyID && tempusername.Length > 0)
            {
                GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);

                bool foundNoProperties = checkForNoPropertiesApplicable();
                if (foundNoProperties)
                {
                    GameManager._instance.CheckForNoTypeCards("NoProperties", true);
                }

                GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
            }
            else
            {
                // When the charity user is empty or is the local player, a non-sender client stops
                // here. It then never opens the payment panel or changes rentPayerList, beyond the
                // clear above.
                return;
            }

        }

        string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        // This needs the local player in receiver, in "Player#" form, and a non-empty charity
        // user. The sender's own client can also reach this check.
        if (receiver.IndexOf(currentPlayerId) > -1 && tempusername.Length > 0)
        {
            // Clears the payment container of any earlier items before the panel is opened again.
            foreach (Transform child in container.transform)
            {
                Destroy(child.gameObject);
            }

            GameManager._instance.userGameTimerForRent();
            GameManager._instance.payRentMoneyPanel.SetActive(true);
            GameManager._instance.isRentFlag = true;
            if (Globals.languageChoosen != "Arabic")
            {
                showRentMsg.text = "Give " + (rentAmountWillPay) + " M for Charity Donation";
            }
            else
            {
                showRentMsg.text = MyArabicFixer.Fix("تبرع بواحد مليون للأعمال الخيرية");
            }

            charityUser = tempCharityUser;
            // Both branches leave rentTaker equal to tempCharityUser's value, because the first
            // branch runs only when sender has that same value.
            if (tempCharityUser == sender)
            {
                rentTaker = sender;
            }
            else
            {
                rentTaker = tempCharityUser;
            }
            int userIndex = int.Parse((GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1)));
            // The method name is given as a string, so renaming invokeMyAutoDeductMoneyCard breaks
            // this call without any compile error. The repeated calls start after
            // Globals.TotalAdditionalTime and then run every 1.5 seconds.
            InvokeRepeating("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime, 1.5f);
        }
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(currentPlayerId) > -1)
        {
            // This assigns the caller's list itself rather than a copy. Later changes to
            // rentPayerList also change that receiver list.
            rentPayerList = receiver;
        }

    }

    /// <summary>
    /// Shows a Play Once card. On a targeted client, it records receiver[0] in "P#" form as
    /// playOnceUser. Like Take A Nap, it reads receiver[0] unconditionally, so the receiver list
    /// must be non-empty.
    /// </summary>
    public void responce_PlayOnce(int actionCardId, string sender, List<string> receiver)
    {
        prevActionCardCat_normal = "PlayOnce";

        GameObject CardTemp = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
        CardTemp = Instantiate(CardTemp);
        CardTemp.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
        CardTemp.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
        CardTemp.transform.localScale = new Vector3(1, 1, 1);

        DragHandlerForCard _DragHandlerForCard = CardTemp.GetComponent<DragHandlerForCard>();
        _DragHandlerForCard.enabled = false;
        BoxCollider2D _BoxCollider2D = CardTemp.GetComponent<BoxCollider2D>();
        _BoxCollider2D.enabled = false;
        ActionCardZoom _ActionCardZoom = CardTemp.GetComponent<ActionCardZoom>();
        _ActionCardZoom.enabled = true;

        string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (receiver.IndexOf(currentPlayerId) > -1)
        {
            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
            GameObject msgBox = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
            msgBox.transform.SetParent(GameManager._instance.msgBox.transform);
            msgBox.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            msgBox.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            msgBox.transform.localScale = new Vector3(1f, 1f, 1f);
            if (Globals.languageChoosen == "Arabic")
            {
                msgBox.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'وحدة تكفيك' ضدك."));
            }
            else
            {
                msgBox.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed Play Once card.");
            }

            // playOnceUser is set only on targeted clients; it holds until that player's next turn.
            playOnceUser = "P" + receiver[0].Substring(receiver[0].Length - 1);

            bool foundRejector = isFoundAnyRejectorCard(new List<string>() { GameManager._instance.MyID });
            if (foundRejector)
            {
                GameManager._instance.userGameTimerForRent();
            }

        }
        // Adds the first target to rentPayerList once, but only on the rent taker's client or a
        // targeted client.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(currentPlayerId) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }

    }

    /// <summary>
    /// Shows a Reveal The Hidden card and records the first target as a payer. On the rent taker's
    /// client, it schedules revealTheHiddenCards, which opens revealUserId's hand after a delay.
    /// </summary>
    public void responce_RevealTheHidden(int actionCardId, string sender, List<string> receiver)
    {
        prevActionCardCat_normal = "RevealTheHidden";

        GameObject CardTemp = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
        CardTemp = Instantiate(CardTemp);
        CardTemp.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
        CardTemp.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
        CardTemp.transform.localScale = new Vector3(1, 1, 1);

        DragHandlerForCard _DragHandlerForCard = CardTemp.GetComponent<DragHandlerForCard>();
        _DragHandlerForCard.enabled = false;
        BoxCollider2D _BoxCollider2D = CardTemp.GetComponent<BoxCollider2D>();
        _BoxCollider2D.enabled = false;
        ActionCardZoom _ActionCardZoom = CardTemp.GetComponent<ActionCardZoom>();
        _ActionCardZoom.enabled = true;

        string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (receiver.IndexOf(currentPlayerId) > -1)
        {
            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
            GameObject msgBox = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
            msgBox.transform.SetParent(GameManager._instance.msgBox.transform);
            msgBox.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            msgBox.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            msgBox.transform.localScale = new Vector3(1f, 1f, 1f);
            if (Globals.languageChoosen == "Arabic")
            {
                msgBox.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'اكشف المستور' ضدك."));
            }
            else
            {
                msgBox.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed Reveal The Hidden card.");
            }

            bool foundRejector = isFoundAnyRejectorCard(new List<string>() { GameManager._instance.MyID });
            if (foundRejector)
            {
                GameManager._instance.userGameTimerForRent();
            }

        }
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(currentPlayerId) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }

            // The reveal is scheduled only from the rent taker's client, so only that client opens
            // the hand.
            if (rentTaker == GameManager._instance.MyID)
            {
                // Checks whether any target holds a rejecting card. The result chooses between the
                // two delays below.
                bool foundRejector = isFoundAnyRejectorCard(receiver);
                if (foundRejector)
                {
                    // The name is passed as a string to Invoke, so revealTheHiddenCards must keep
                    // that exact name.
                    Invoke("revealTheHiddenCards", Globals.TotalAdditionalTime);
                }
                else
                {
                    // With no possible rejection, the game timer is paused for the same
                    // generalWaitingTimeForAction as the reveal delay. restartTimer is scheduled
                    // to resume it at that time, and the waiting overlay is shown in the meantime.
                    Invoke("revealTheHiddenCards", Globals.generalWaitingTimeForAction);
                    GameManager._instance.pauseTimer();
                    GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
                    GameManager._instance.waitForOpponent.SetActive(true);
                }
            }
        }


    }

    /// <summary>
    /// Called only through Invoke by name. revealUserId must already hold the target's id when the
    /// delayed call fires.
    /// </summary>
    public void revealTheHiddenCards()
    {
        GameManager._instance.showOpponentHandCards(revealUserId);
    }

    /// <summary>
    /// Handles a No Properties card played against the current action. A sender who is not the rent
    /// taker, in either the "P#" or "Player#" form, is recorded once in opponentRejectorUser.
    /// rentTaker must be non-empty, because its last character is read.
    /// </summary>
    public void responce_NoProperties(int actionCardId, string sender, List<string> receiver)
    {
        if (sender != "P" + rentTaker.Substring(rentTaker.Length - 1) && sender != "Player" + rentTaker.Substring(rentTaker.Length - 1))
        {
            Debug.Log("PPPPPPPPPPPPPPPPPPPP>>" + sender);
            if (opponentRejectorUser.IndexOf(sender) == -1)
            {
                opponentRejectorUser.Add(sender);
            }

        }

        GameObject CardTemp = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
        CardTemp = Instantiate(CardTemp);
        CardTemp.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
        CardTemp.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
        CardTemp.transform.localScale = new Vector3(1, 1, 1);

        DragHandlerForCard _DragHandlerForCard = CardTemp.GetComponent<DragHandlerForCard>();
        _DragHandlerForCard.enabled = false;
        BoxCollider2D _BoxCollider2D = CardTemp.GetComponent<BoxCollider2D>();
        _BoxCollider2D.enabled = false;
        ActionCardZoom _ActionCardZoom = CardTemp.GetComponent<ActionCardZoom>();
        _ActionCardZoom.enabled = true;

        // Unlike the other handlers, this one compares receiver entries in "P#" form, for example
        // "P4" rather than "Player4".
        string currentPlayerId = "P" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        // It reacts only when the local player is the single target. A No Properties card with
        // several receivers shows nothing here.
        if (receiver.IndexOf(currentPlayerId) > -1 && receiver.Count == 1)
        {
            // If the blocked card was a Rent card and the local player is not the rent taker, the
            // payment panel is reopened, because the player still owes rent.
            if (currentPlayerId != rentTaker && prevActionCardCat_normal == "Rent")
            {
                GameManager._instance.isRentFlag = true;
                GameManager._instance.payRentMoneyPanel.SetActive(true);
            }
            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
            GameObject msgBox = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
            msgBox.transform.SetParent(GameManager._instance.msgBox.transform);
            msgBox.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            msgBox.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            msgBox.transform.localScale = new Vector3(1f, 1f, 1f);
            if (Globals.languageChoosen == "Arabic")
            {
                msgBox.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'انفخ يا شريم' ضدك."));
            }
            else
            {
                msgBox.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed No Properties card.");
            }

        }
        // On the rent taker's client, a rejecting sender is recorded once as a payer. The rent
        // taker itself is never added.
        if (rentTaker == GameManager._instance.MyID && rentTaker != sender)
        {
            if (rentPayerList.IndexOf(sender) == -1)
            {
                rentPayerList.Add(sender);
            }

        }

    }
}
