/*
 * Handles this player's side of rent-style action cards that are synced through Firebase. The
 * play_ methods run when the local player answers a payment with a counter card or plays Hand
 * Exchanger. The responce_ methods run on each client when an action card arrives. Fields shared
 * across the partial class carry a payment from the responce_ call that opens it to the play_
 * counter that answers it: rentTaker, rentPayerList, rentAmountWillPay, prevActionCardCat_normal
 * and noOfPlayerPaid. MyID holds ids such as "P2", while receiver lists are matched against
 * "Player" plus the same trailing digit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Firebase.Database;

public partial class ActionCardsLogicLib : MonoBehaviour {

    /// <summary>
    /// NoPropertiesCard will add 2 money cards against Rent Card
    /// </summary>
    /// <param name="cardObj">Card object.</param>
    public void play_NoProperties(GameObject cardObj) {
        // The sound plays first, so it is heard even if a later step throws.
        Sounds._instance.noPropertiesEffect();
        List<string> tempMoneyCardArr = new  List<string>();
        // MyID picks whose money zone is summed below, and it is also the sender id written to
        // Firebase.
        string mainId = GameManager._instance.MyID;


        // Each branch takes a reference to one player's money list in GameManager, so nothing here
        // copies it. An id outside P1 to P5 leaves the empty list and a total of zero.
        if (mainId == "P1") {
            tempMoneyCardArr = GameManager._instance.user1_moneyCards;
        }
        else if (mainId == "P2") {
            tempMoneyCardArr = GameManager._instance.user2_moneyCards;
        }
        else if (mainId == "P3") {
            tempMoneyCardArr = GameManager._instance.user3_moneyCards;
        }
        else if (mainId == "P4") {
            tempMoneyCardArr = GameManager._instance.user4_moneyCards;
        }
        else if (mainId == "P5") {
            tempMoneyCardArr = GameManager._instance.user5_moneyCards;
        }

        // Adds the face value of every money card the player owns. For example, cards worth 1 and
        // 3 give addedValue 4.
        int addedValue = 0;
        for (int i = 0; i < tempMoneyCardArr.Count; i++) {
            // Each stored entry is a split string, and part 0 is the numeric card id used as the
            // key into CardsInfo. A non-numeric part makes int.Parse throw and aborts the whole
            // play.
            int id = int.Parse(GameManager._instance.convertSplitStrToStr(tempMoneyCardArr[i], 0));

            // CardsInfo maps card ids to Hashtables, and eachCardValue is read with Convert, so
            // the stored value may be any integer-convertible type.
            Hashtable tempHT = (Hashtable)GameManager._instance.CardsInfo[id];
            addedValue += System.Convert.ToInt32(tempHT["eachCardValue"]);
        }

        // A total of zero means there is nothing to pay, so the pay panel is closed and the rent
        // timer stopped. Otherwise the total is kept in rentAmountWillPay.
        if(addedValue == 0){
           
            GameManager._instance.payRentMoneyPanel.SetActive(false);
            GameManager._instance.rentGameTimerStop();

        }
        else{
            GameManager._instance.payRentMoneyPanel.SetActive(true);
            this.rentAmountWillPay = addedValue;
        }


        // Whichever branch ran above, these two lines then hide the pay panel and stop the rent
        // timer.
        GameManager._instance.payRentMoneyPanel.SetActive(false);
        GameManager._instance.rentGameTimerStop ();

        List<int> cardIds = new List<int>();

        // An empty card id list is sent to rentTaker, which records in Firebase that no cards
        // change hands for this payment.
        ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, cardIds, string.Empty);


        // Turns off the action buttons on every card in hand so that nothing else can be played
        // while this response is sent.
        for(int i = 0; i < GameManager._instance.myHandsCards.Count; i++){
            GameManager._instance.myHandsCards[i].GetComponent<Cards> ().closeAllButtons ();
        }


        List<string>tmpList = new List<string>();

        // A payer addresses only the player who asked for rent. The rent taker addresses everyone
        // in rentPayerList; tmpList then refers to that same list object rather than a copy.
        if(rentTaker != mainId){
            tmpList.Add (rentTaker);
        }
        else{
            tmpList = rentPayerList;
        }

        // The action card itself is broadcast with an empty amount string, so other clients can
        // show it and react through their responce_ handlers.
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, string.Empty, mainId, tmpList, "0");

        // Both flags are set before AutoDeductMoneyCard runs, which lets that call and the shared
        // GameManager state see this as a No Properties answer to a rent request.
        GameManager._instance.isNoProperties = true;
        GameManager._instance.isRentFlag = true;

        // Runs the automatic deduction for the local player right away, as the last step after the
        // broadcast.
        AutoDeductMoneyCard (GameManager._instance.MyID);
    }


    /// <summary>
    /// This will show on the action card area and then Card sender will be added to the list which send the typeOfCard card. 
    /// </summary>
    /// <param name="cardObj">Card object.</param>
    public void play_JustSayNo(GameObject cardObj) {
        // Just Say No serves two roles, picked by comparing player digits. A payer uses it to
        // refuse a demand, and the demanding player uses it to cancel an opponent's refusal.
        Sounds._instance.justSayNoEffect();

        string mainId = GameManager._instance.MyID;

        // The pay panel is hidden in both roles, because after a No the local player is no longer
        // asked to choose cards to pay.
        GameManager._instance.payRentMoneyPanel.SetActive (false);


        // Disables the action buttons on every hand card while the No is being sent.
        for(int i = 0; i < GameManager._instance.myHandsCards.Count; i++){
            GameManager._instance.myHandsCards[i].GetComponent<Cards> ().closeAllButtons ();
        }


        List<string>tmpList = new List<string>();

        // Only the trailing digits of the ids are compared, so "P2" and "Player2" count as the
        // same player. For example, rentTaker "P1" and MyID "P3" compare "1" with "3" and take
        // this payer branch.
        if(rentTaker.Substring(rentTaker.Length-1) != mainId.Substring(mainId.Length-1)){// This block is for the user who played the Rent card
            GameManager._instance.rentGameTimerStop ();
            tmpList.Add (rentTaker);

            // Undoes whatever state the refused card set up. The PlayOnce and TakeANap cards have
            // their target ids cleared, and the payment-type cards have the rent and monopoly
            // flags reset. One of the payment tests reads placedCardName rather than
            // prevActionCardCat_normal.
            if (prevActionCardCat_normal == "PlayOnce") {
                playOnceUser = string.Empty;
            }
            else if (prevActionCardCat_normal == "TakeANap") {
                Globals.takeAnNapUserId = string.Empty;
            }
            else if(prevActionCardCat_normal == "Rent" ||
                prevActionCardCat_normal == "NoProperties" ||
                prevActionCardCat_normal == "ItsMyBirthDay" ||
                prevActionCardCat_normal == "CharityDonation" ||
                placedCardName == "MonopolyDeal" ||
                prevActionCardCat_normal == "GiveMeTheChange")
            {
                GameManager._instance.isRentFlag = false;
                GameManager._instance.isMonopolyFlag = false;
            }


            // As in play_NoProperties, an empty card list is sent to rentTaker, meaning this payer
            // hands over nothing.
            List<int> cardIds = new List<int>();

            ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, cardIds, string.Empty);

        }
        else if(rentTaker.Substring(rentTaker.Length-1) == mainId.Substring(mainId.Length-1)){
            // This block is for user of card yet played against rent.


            tmpList = opponentRejectorUser;

            // tmpList now refers to the opponentRejectorUser field itself, so Clear here empties
            // that field too. For a Merchant Deal the No is aimed only at the merchant sender, and
            // the rent timer stops. For any other card the timer is paused instead.
            if(prevActionCardCat_normal == "MerchantDeal"){
                GameManager._instance.rentGameTimerStop ();
                tmpList.Clear ();
                tmpList.Add (userName_sender_merchant);
            }
            else{
                GameManager._instance.pauseTimer ();
                // restartTimer is called on GameManager after the extra time plus the event
                // buffer, giving the opponent a window to answer the counter-No before play goes
                // on.
                GameManager._instance.Invoke ("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
            }

            // Decrease the No Of paid Players as we ve used justSayNo
            if(rentTaker == GameManager._instance.MyID && noOfPlayerPaid > 0){

                // A paid player is uncounted only when the local player is the rent taker, and the
                // count never goes below zero. For example, a count of 2 becomes 1.
                noOfPlayerPaid --;
            }


        }


        // Broadcasts the No to the players chosen above: the rent taker, the rejecting opponents,
        // or the merchant sender.
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, string.Empty, mainId, tmpList, "0");


    }

    /// <summary>
    /// Follows the same two-role flow as play_JustSayNo (refusing as a payer, or cancelling a
    /// refusal as the rent taker), and differs only in the sound it plays.
    /// </summary>
    public void play_PowerfulNo(GameObject cardObj){
        // The sound plays before any state is changed.
        Sounds._instance.powerfulNOEffect();

        string mainId = GameManager._instance.MyID;

        GameManager._instance.payRentMoneyPanel.SetActive (false);


        for(int i = 0; i < GameManager._instance.myHandsCards.Count; i++){
            GameManager._instance.myHandsCards[i].GetComponent<Cards> ().closeAllButtons ();
        }


        List<string>tmpList = new List<string>();

        // Checks the payer role by comparing trailing digits, so "P1" and "P4" take this branch.
        if(rentTaker.Substring(rentTaker.Length-1) != mainId.Substring(mainId.Length-1)){// This block is for the user who played the Rent card
            GameManager._instance.rentGameTimerStop ();
            tmpList.Add (rentTaker);


            if (prevActionCardCat_normal == "PlayOnce") {
                playOnceUser = string.Empty;
            }
            else if (prevActionCardCat_normal == "TakeANap") {
                Globals.takeAnNapUserId = string.Empty;
            }
            else if(prevActionCardCat_normal == "Rent" ||
                prevActionCardCat_normal == "NoProperties" ||
                prevActionCardCat_normal == "ItsMyBirthDay" ||
                prevActionCardCat_normal == "CharityDonation" ||
                placedCardName == "MonopolyDeal" ||
                prevActionCardCat_normal == "GiveMeTheChange")
        {
                GameManager._instance.isRentFlag = false;
                GameManager._instance.isMonopolyFlag = false;
            }


            List<int> cardIds = new List<int>();
            // Sends an empty card list to rentTaker, meaning no payment is made for this demand.
            ActioncardSendData_firebase._instance.changeActioncardSendDataToFirebase(rentTaker, cardIds, string.Empty);

        }
        else if(rentTaker.Substring(rentTaker.Length-1) == mainId.Substring(mainId.Length-1)){
            // This block is for user of card yet played against rent.


            tmpList = opponentRejectorUser;

            // tmpList refers to opponentRejectorUser, so clearing it here also empties that shared
            // list before the merchant sender is added.
            if(prevActionCardCat_normal == "MerchantDeal"){
                GameManager._instance.rentGameTimerStop ();
                tmpList.Clear ();
                tmpList.Add (userName_sender_merchant);
            }
            else{
                GameManager._instance.pauseTimer ();
                GameManager._instance.Invoke ("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
            }


            // Decrease the No Of paid Players as we ve used justSayNo
            if(rentTaker == GameManager._instance.MyID && noOfPlayerPaid > 0){

                // Decrements only while positive, and only when this client is the rent taker.
                noOfPlayerPaid --;
            }


        }

        // Broadcasts the Powerful No card to the chosen targets, with an empty amount string.
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, string.Empty, mainId, tmpList, "0");


    }




    /// <summary>
    /// Redirects a payment. The rent taker aims it at a single sender of the card, or picks among
    /// several senders; a payer aims it back at the rent taker.
    /// </summary>
    public void play_YouPayNotMe(GameObject cardObj){

        // The rent timer stops first in both roles.
        GameManager._instance.rentGameTimerStop ();

        List<string>tmpList = new List<string>();

        // Here the local player is the one collecting. With exactly one You Pay Not Me sender,
        // that sender becomes the target. With none, the list stays empty.
        if(rentTaker == GameManager._instance.MyID){

            if (youPayNotMeSenderList.Count == 1) {
                tmpList.Add (youPayNotMeSenderList [0]);
            }

            // The rent taker's turn timer restarts after the extra time plus the event buffer.
            GameManager._instance.Invoke ("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
        }
        else{

            // As a payer, this cancels the pending automatic money deduction scheduled by the rent
            // responses. CancelInvoke drops both Invoke and InvokeRepeating calls of that name on
            // this component.
            CancelInvoke ("invokeMyAutoDeductMoneyCard");

            tmpList.Add (rentTaker);
        }


        // Disables every hand card's buttons while the redirect is resolved.
        for (int i = 0; i < GameManager._instance.myHandsCards.Count; i++) {
            GameManager._instance.myHandsCards [i].GetComponent<Cards> ().closeAllButtons ();
        }



        // With zero or one sender, the card is broadcast at once with the current rent amount. For
        // example, rentAmountWillPay 5 is sent as "5".
        if (youPayNotMeSenderList.Count < 2) {
            ActioncardData_firebase._instance.changeActionCardDataToFirebase (cardObj, rentAmountWillPay.ToString (), GameManager._instance.MyID, tmpList, "0");
            GameManager._instance.payRentMoneyPanel.SetActive (false);
        } else {
            // With two or more senders, the rent panel opens and one user entry is shown per
            // sender, so the target can be chosen there and nothing is broadcast here.
            GameManager._instance.rentPanel.SetActive (true);


            for (int i = 0; i < youPayNotMeSenderList.Count; i++) {
                // userList needs at least as many entries as there are senders, or this index
                // throws.
                userList [i].SetActive (true);
            }


        }



    }


    /// <summary>
    /// id indexes GameManager.playerArr, and that player's GameObject name becomes the single
    /// target.
    /// </summary>
    public void play_HandExchanger(int id){
        // Clears the payment bookkeeping from any earlier action, because this card sets up a new
        // exchange with exactly one opponent.
        rentPayerList.Clear ();
        Sounds._instance.handExchangerEffect();

        // Sets the counters for one pending response: nobody has answered yet, and one answer is
        // expected.
        noOfPlayerPaid = 0;
        noOfPlayerHasToBePaid = 1;
        selectedOpponentList.Clear();
        string mainId = GameManager._instance.MyID;

        selectedOpponentList.Add (GameManager._instance.playerArr [id].name); 

        // The card object broadcast here is the tempCardObj field rather than a parameter, so it
        // must be set before this method is called.
        ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, mainId,  selectedOpponentList, "0");


        // If the chosen opponent holds a rejecting card, the turn timer is paused and the waiting
        // overlay shown until that opponent answers.
        bool isFoundAnyRejectCard = isFoundAnyRejectorCard(selectedOpponentList);
        if (isFoundAnyRejectCard) {
            GameManager._instance.pauseTimer ();
            // Here restartTimer waits for the whole remaining turn time (Globals.TotalTimeLeft)
            // rather than the shorter extra-time delay used by the other counters.
            GameManager._instance.Invoke ("restartTimer", Globals.TotalTimeLeft);
            GameManager._instance.waitForOpponent.SetActive (true);
        } 

    }

    /// <summary>
    /// PassGo response
    /// </summary>
    /// <param name="actionCardId">Action card identifier.</param>
    /// <param name="sender">Sender.</param>
    public void responce_passGo(int actionCardId, string sender){

        // The sender already has the card in its action area, so only other clients build a
        // display copy of it.
        if(sender != GameManager._instance.MyID){
            // Instantiate Rent card
            GameObject passGoActionObj =  Resources.Load<GameObject>(string.Format("myprefab/cards/{0}",PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            // The prefab loaded from Resources by the name stored at actionCardId is cloned into
            // the scene.
            passGoActionObj = Instantiate(passGoActionObj) as GameObject;
            passGoActionObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            // SetParent keeps the world position set just above. The scale is then reset to 1 so
            // the parent's scale does not shrink or enlarge the card.
            passGoActionObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            passGoActionObj.transform.localScale = new Vector3(1f, 1f, 1f);

            DragHandlerForCard passGoCardDragHandler = passGoActionObj.GetComponent<DragHandlerForCard>();
            // Dragging and the collider are turned off and zoom is turned on, so the shown card
            // can only be inspected and never moved or played.
            passGoCardDragHandler.enabled = false;

            BoxCollider2D passGoActionCollider = passGoActionObj.GetComponent<BoxCollider2D>();
            passGoActionCollider.enabled = false;

            ActionCardZoom passGoActionCardZoom = passGoActionObj.GetComponent<ActionCardZoom>();
            // Zoom is the only interaction left on the copy.
            passGoActionCardZoom.enabled = true;
        }
    }

    /// <summary>
    /// This Rent action will be shown in Action card area. Action Card processing will be done
    /// </summary>
    /// <param name="actionCardId">Action card identifier.</param>
    /// <param name="sender">Sender.</param>
    /// <param name="receiver">Receiver.</param>
    public void responce_MonopolyDeal(int actionCardId, string sender, List<string> receiver){
        // Monopoly Deal asks each receiver for one property card instead of money, and the
        // category is recorded so a later No can reset the right flags.
        rentPayerList.Clear ();
        // play_JustSayNo and play_PowerfulNo read this category to undo the demand.
        prevActionCardCat_normal = "MonopolyDeal";

        // Builds the same view-only display copy as the other responses, again only on clients
        // other than the sender.
        if(sender != GameManager._instance.MyID ){
            // Instantiate Rent card
            GameObject monopolyDealActionObj =  Resources.Load<GameObject>(string.Format("myprefab/cards/{0}",PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            monopolyDealActionObj = Instantiate(monopolyDealActionObj) as GameObject;
            monopolyDealActionObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            monopolyDealActionObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            monopolyDealActionObj.transform.localScale = new Vector3(1f, 1f, 1f);

            DragHandlerForCard rentCardDragHandler = monopolyDealActionObj.GetComponent<DragHandlerForCard>();
            rentCardDragHandler.enabled = false;

            BoxCollider2D monopolyDealActionCollider = monopolyDealActionObj.GetComponent<BoxCollider2D>();
            monopolyDealActionCollider.enabled = false;

            ActionCardZoom monopolyDealActionCardZoom = monopolyDealActionObj.GetComponent<ActionCardZoom>();
            monopolyDealActionCardZoom.enabled = true;
        }

        // Converts this client's id to the receiver form, for example MyID "P3" becomes "Player3".
        string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        // Runs only on clients named in receiver, the players who must give up a property.
        if(receiver.IndexOf(currentPlayerId)>-1){
            // This block is for the user to whom this MonopolyDeal action is performed.

            // Destroy all cards in showing in Rent Panel
            for (int i = 0; i < container.transform.childCount; i++) {
                // Destroy takes effect at the end of the frame, so childCount stays fixed during
                // this loop and every old card in the panel is removed.
                GameObject child = container.transform.GetChild (i).gameObject; 
                Destroy (child);
            }

            // Sets isMonopolyFlag and clears isRentFlag, so the pay panel is treated as a property
            // choice and not a money payment.
            GameManager._instance.payRentMoneyPanel.SetActive(true);
            GameManager._instance.isMonopolyFlag = true;
            GameManager._instance.isRentFlag = false;

            // The prompt is set in the chosen language, and Arabic text goes through MyArabicFixer
            // before display.
            if (Globals.languageChoosen == "Arabic") {
                showRentMsg.text = MyArabicFixer.Fix ("اختر الأرض التي ترغب بإهدائها");
            } else {
                showRentMsg.text = "Give One Property card of your choice.";
            }
               
            // Only PowerfulNo and JustSayNo are offered against this card; the money counters are
            // not enabled here.
            GameManager._instance.CheckForNoTypeCards ("PowerfulNo", true);
            GameManager._instance.isMonopolyFlag = true;
            GameManager._instance.isRentFlag = false;
            GameManager._instance.CheckForNoTypeCards ("JustSayNo", true);

            // Starts the receiver's countdown for choosing a property.
            GameManager._instance.userGameTimerForRent ();


            // The player's trailing digit staggers the automatic land deduction. For example, P3
            // waits an extra 4.5 seconds beyond the base delay, and the call then repeats every
            // 1.5 seconds.
            int userNo = int.Parse(GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1));
            InvokeRepeating("invokeMyAutoDeductLandCard", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime + (userNo * 1.5f), 1.5f);



            //Check for Lowest possible opponent property card available?
            List<string>my_propertyCard = new List<string>();

            // Picks a reference to the local player's own property list. An unknown id leaves the
            // list empty.
            if(GameManager._instance.MyID == "P1"){
                my_propertyCard = GameManager._instance.user1_propertyCards;
            }
            else if(GameManager._instance.MyID == "P2"){
                my_propertyCard = GameManager._instance.user2_propertyCards;
            }
            else if(GameManager._instance.MyID == "P3"){
                my_propertyCard = GameManager._instance.user3_propertyCards;
            }
            else if(GameManager._instance.MyID == "P4"){
                my_propertyCard = GameManager._instance.user4_propertyCards;
            }
            else if(GameManager._instance.MyID == "P5"){
                my_propertyCard = GameManager._instance.user5_propertyCards;
            }


            // The check is applied to the player's own properties, although the method name speaks
            // of opponents.
            int my_lowestCardValue = GameManager._instance.checkForOpponentLowestCardValue(my_propertyCard);

            // The code treats a result of 100 as finding no property card. The repeating deduction
            // is then cancelled and run once at once, and the player is told there is nothing to
            // give.
            if(my_lowestCardValue == 100){
                // No lowest card found, so Invoke auto deduct immediately

                CancelInvoke("invokeMyAutoDeductLandCard");
                invokeMyAutoDeductLandCard();


                // The message box is swapped for the user comment so the no-properties notice can
                // be shown.
                GameManager._instance.msgBox.SetActive(false);
                GameManager._instance.userComment.SetActive(true);
                if (Globals.languageChoosen == "Arabic") {
                    GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("ليس لديك أرض لكي تعطيها");
                } else {
                    GameManager._instance.userCommentTxt.text = "You have no cards to give against the action Monopoly Deal.";
                }
            }
        }


        // Both the player who demanded and each receiver keep receiver as rentPayerList. This is a
        // reference to the caller's list, so later changes to either list affect both.
        if(( rentTaker == GameManager._instance.MyID) || (receiver.IndexOf(currentPlayerId)>-1)){
            rentPayerList = receiver;

            if(rentTaker == GameManager._instance.MyID){
                // The demanding player sees the waiting overlay until the receivers respond.
                GameManager._instance.waitForOpponent.SetActive(true);
            }  
        }   
    }


    /// <summary>
    /// This Rent action will be shown in Action card area. Action Card processing will be done
    /// </summary>
    /// <param name="actionCardId">Action card identifier.</param>
    /// <param name="sender">Sender.</param>
    /// <param name="receiver">Receiver.</param>
    public void responce_rent(int actionCardId, string sender, List<string> receiver){
        // Clears the previous payer list and records Rent as the active category before any UI is
        // built.
        rentPayerList.Clear ();
        // The category tells a later No which flags to reset.
        prevActionCardCat_normal = "Rent";

        if(sender != GameManager._instance.MyID ){
            // Instantiate Rent card
            GameObject rentActionObj =  Resources.Load<GameObject>(string.Format("myprefab/cards/{0}",PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentActionObj = Instantiate(rentActionObj) as GameObject;
            rentActionObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentActionObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentActionObj.transform.localScale = new Vector3(1f, 1f, 1f);

            DragHandlerForCard rentCardDragHandler = rentActionObj.GetComponent<DragHandlerForCard>();
            rentCardDragHandler.enabled = false;

            BoxCollider2D rentActionCollider = rentActionObj.GetComponent<BoxCollider2D>();
            rentActionCollider.enabled = false;

            ActionCardZoom rentActionCardZoom = rentActionObj.GetComponent<ActionCardZoom>();
            rentActionCardZoom.enabled = true;
        }

        // Maps "P2" to "Player2", for example, to look this client up in receiver.
        string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if(receiver.IndexOf(currentPlayerId)>-1){
            // This block is for the user to whom this rent action is performed.

            // Destroy all cards in showing in Rent Panel
            for (int i = 0; i < container.transform.childCount; i++) {
                // Removes the cards left over from an earlier payment. Destroy is deferred, so
                // indexing by childCount is stable.
                GameObject child = container.transform.GetChild (i).gameObject; 
                Destroy (child);
            }

            // Starts the payment countdown and opens the money panel with isRentFlag set.
            GameManager._instance.userGameTimerForRent ();
            GameManager._instance.payRentMoneyPanel.SetActive(true);

            GameManager._instance.isRentFlag = true;


            // The message reads rentAmountWillPay, so that field must hold the demanded amount
            // before this runs. An amount of 3 shows "Please give rent 3 M".
            if (Globals.languageChoosen != "Arabic") {
                showRentMsg.text = "Please give rent " + rentAmountWillPay + " M";
            } else {
                showRentMsg.text = MyArabicFixer.Fix ("ادفع " + rentAmountWillPay + " مليون مستحقات الإيجار");
            }

            // The single auto-deduct call is staggered by player digit. For example, P2 fires 3
            // seconds after Globals.TotalAdditionalTime, so payers do not deduct at the same
            // moment.
            int userNo = int.Parse(GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1));
            Invoke ("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime + (userNo * 1.5f));

            // Enables each counter card this payer may use. NoProperties is offered only when
            // checkForNoPropertiesApplicable allows it.
            GameManager._instance.CheckForNoTypeCards ("PowerfulNo", true);
            bool canApplyNoProperties = checkForNoPropertiesApplicable();
            if(canApplyNoProperties) {
                GameManager._instance.CheckForNoTypeCards ("NoProperties", true);
            }
            GameManager._instance.CheckForNoTypeCards ("JustSayNo", true);
            // RentRejector is offered only here; the birthday, traffic fine and debt responses do
            // not enable it.
            GameManager._instance.CheckForNoTypeCards ("RentRejector", true);
            GameManager._instance.CheckForNoTypeCards ("YouPayNotMe", true);
        }


        // The rent taker and each receiver keep the receiver list so payments and Nos can be
        // matched to payers later.
        if(( rentTaker == GameManager._instance.MyID) || (receiver.IndexOf(currentPlayerId)>-1)){
            rentPayerList = receiver;

            if(rentTaker == GameManager._instance.MyID){
                GameManager._instance.waitForOpponent.SetActive(true);
            }  
        }
    }
		




    	

	/// <summary>
	/// This Rent send by other User for which you have to pay (depends on the Card qnt you have in your money zone) 
	/// Action Card processing will be done
	/// </summary>
	/// <param name="actionCardId">Action card identifier.</param>
	/// <param name="sender">Sender.</param>
	/// <param name="receiver">Receiver.</param>
	public void responce_ItsMyBirthDay(int actionCardId, string sender, List<string> receiver){
		// Reuses the rent flow for the birthday demand, with its own category and message.
		rentPayerList.Clear ();
		prevActionCardCat_normal = "ItsMyBirthDay";

		if(sender != GameManager._instance.MyID ){
			// Instantiate Rent card
			GameObject rentActionObj =  Resources.Load<GameObject>(string.Format("myprefab/cards/{0}",PrefabRef._instance.totalPrefabCardArr[actionCardId]));
			rentActionObj = Instantiate(rentActionObj) as GameObject;
			rentActionObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
			rentActionObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
			rentActionObj.transform.localScale = new Vector3(1f, 1f, 1f);

			DragHandlerForCard rentCardDragHandler = rentActionObj.GetComponent<DragHandlerForCard>();
			rentCardDragHandler.enabled = false;

			BoxCollider2D rentActionCollider = rentActionObj.GetComponent<BoxCollider2D>();
			rentActionCollider.enabled = false;

			ActionCardZoom rentActionCardZoom = rentActionObj.GetComponent<ActionCardZoom>();
			rentActionCardZoom.enabled = true;
		}

		// Builds the receiver-form id ("Player" plus the trailing digit) for the membership check
		// below.
		string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
		if(receiver.IndexOf(currentPlayerId)>-1){
			// This block is for the user to whom this rent action is performed.

			// Destroy all cards in showing in Rent Panel
			for (int i = 0; i < container.transform.childCount; i++) {
				GameObject child = container.transform.GetChild (i).gameObject; 
				Destroy (child);
			}

			// Starts the timer, opens the money panel and sets isRentFlag, as for rent.
			GameManager._instance.userGameTimerForRent ();
			GameManager._instance.payRentMoneyPanel.SetActive(true);

			GameManager._instance.isRentFlag = true;

            if (Globals.languageChoosen != "Arabic") {
                showRentMsg.text = "Give " + rentAmountWillPay + " M for BirthDay";
            } else {
                // The English text includes rentAmountWillPay, while the Arabic text is a fixed
                // string that does not read that field.
                showRentMsg.text = MyArabicFixer.Fix ("ادفع 2 مليون لأجل يوم الميلاد");
            }


			// As in responce_rent, one deduction fires after Globals.TotalAdditionalTime plus 1.5
			// seconds per player digit.
			int userNo = int.Parse(GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1));
			Invoke ("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime + (userNo * 1.5f));

			// Offers PowerfulNo, NoProperties when applicable, JustSayNo and YouPayNotMe, but not
			// RentRejector.
			GameManager._instance.CheckForNoTypeCards ("PowerfulNo", true);
            bool canApplyNoProperties = checkForNoPropertiesApplicable();
            if(canApplyNoProperties) {
                GameManager._instance.CheckForNoTypeCards ("NoProperties", true);
            }
			GameManager._instance.CheckForNoTypeCards ("JustSayNo", true);
			GameManager._instance.CheckForNoTypeCards ("YouPayNotMe", true);
		}


		if(( rentTaker == GameManager._instance.MyID) || (receiver.IndexOf(currentPlayerId)>-1)){
			rentPayerList = receiver;

			if(rentTaker == GameManager._instance.MyID){
				GameManager._instance.waitForOpponent.SetActive(true);
			}  
		}
	}








	/// <summary>
	/// This Rent send by other User for which you have to pay (depends on the Card qnt you have in your money zone) 
	/// Action Card processing will be done
	/// </summary>
	/// <param name="actionCardId">Action card identifier.</param>
	/// <param name="sender">Sender.</param>
	/// <param name="receiver">Receiver.</param>
	public void responce_TrafficFine(int actionCardId, string sender, List<string> receiver){
        // Clears the payer list at the start, and records TrafficFine as the category the Nos will
        // check.
        rentPayerList.Clear ();

        // Set before the display copy is built, so the category holds even on the sending client.
        prevActionCardCat_normal = "TrafficFine";
        if(sender != GameManager._instance.MyID ){
			// Instantiate Rent card
			GameObject rentActionObj =  Resources.Load<GameObject>(string.Format("myprefab/cards/{0}",PrefabRef._instance.totalPrefabCardArr[actionCardId]));
			rentActionObj = Instantiate(rentActionObj) as GameObject;
			rentActionObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
			rentActionObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
			rentActionObj.transform.localScale = new Vector3(1f, 1f, 1f);

			DragHandlerForCard rentCardDragHandler = rentActionObj.GetComponent<DragHandlerForCard>();
			rentCardDragHandler.enabled = false;

			BoxCollider2D rentActionCollider = rentActionObj.GetComponent<BoxCollider2D>();
			rentActionCollider.enabled = false;

			ActionCardZoom rentActionCardZoom = rentActionObj.GetComponent<ActionCardZoom>();
			rentActionCardZoom.enabled = true;
		}

		string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
		if(receiver.IndexOf(currentPlayerId)>-1){
			// This block is for the user to whom this rent action is performed.

			// Destroy all cards in showing in Rent Panel
			for (int i = 0; i < container.transform.childCount; i++) {
				GameObject child = container.transform.GetChild (i).gameObject; 
				Destroy (child);
			}

			GameManager._instance.userGameTimerForRent ();
			GameManager._instance.payRentMoneyPanel.SetActive(true);

			GameManager._instance.isRentFlag = true;

			// As with the birthday card, only the English message shows rentAmountWillPay; the
			// Arabic one is fixed.
			if (Globals.languageChoosen != "Arabic") {
				showRentMsg.text = "Give me Traffic fine of " + rentAmountWillPay + " M";
			} else {
				showRentMsg.text = MyArabicFixer.Fix ("أعطني مخالفة السرعة وقيمتها ٣ ملايين");
			}

			int userNo = int.Parse(GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1));
			// Unlike rent and birthday, the deduction repeats every 1.5 seconds from
			// Globals.TotalAdditionalTime with no per-player offset, and runs until it is
			// cancelled.
			InvokeRepeating("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime, 1.5f);

			GameManager._instance.CheckForNoTypeCards ("PowerfulNo", true);
            bool canApplyNoProperties = checkForNoPropertiesApplicable();
            if(canApplyNoProperties) {
                GameManager._instance.CheckForNoTypeCards ("NoProperties", true);
            }
			GameManager._instance.CheckForNoTypeCards ("JustSayNo", true);
			GameManager._instance.CheckForNoTypeCards ("YouPayNotMe", true);
		}


		// Both the demanding player and the receivers reach this block.
		if(( rentTaker == GameManager._instance.MyID) || (receiver.IndexOf(currentPlayerId)>-1)){
            // Reads receiver[0], so receiver must hold at least one entry. The list is replaced
            // only when that first receiver is missing from rentPayerList.
            if(rentPayerList.IndexOf(receiver[0])==-1)
            {
                rentPayerList = receiver;
            }

			if(rentTaker == GameManager._instance.MyID){
				GameManager._instance.waitForOpponent.SetActive(true);
			}  
		}
	}





	/// <summary>
	/// This Rent send by other User for which you have to pay (depends on the Card qnt you have in your money zone) 
	/// Action Card processing will be done
	/// </summary>
	/// <param name="actionCardId">Action card identifier.</param>
	/// <param name="sender">Sender.</param>
	/// <param name="receiver">Receiver.</param>
	public void responce_DebtCollector(int actionCardId, string sender, List<string> receiver){
        // Starts a debt demand by clearing the payer list, setting the category and hiding the
        // message box before the card is shown.
        rentPayerList.Clear ();
        prevActionCardCat_normal = "DebtCollector";
        // Hides the message box so it does not cover the incoming card.
        GameManager._instance.msgBox.SetActive (false);

		if(sender != GameManager._instance.MyID ){
			// Instantiate Rent card
			GameObject rentActionObj =  Resources.Load<GameObject>(string.Format("myprefab/cards/{0}",PrefabRef._instance.totalPrefabCardArr[actionCardId]));
			rentActionObj = Instantiate(rentActionObj) as GameObject;
			rentActionObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
			rentActionObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
			rentActionObj.transform.localScale = new Vector3(1f, 1f, 1f);

			DragHandlerForCard rentCardDragHandler = rentActionObj.GetComponent<DragHandlerForCard>();
			rentCardDragHandler.enabled = false;

			BoxCollider2D rentActionCollider = rentActionObj.GetComponent<BoxCollider2D>();
			rentActionCollider.enabled = false;

			ActionCardZoom rentActionCardZoom = rentActionObj.GetComponent<ActionCardZoom>();
			rentActionCardZoom.enabled = true;
		}

		string currentPlayerId = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
		if(receiver.IndexOf(currentPlayerId)>-1){
			// This block is for the user to whom this rent action is performed.

			// Destroy all cards in showing in Rent Panel
			for (int i = 0; i < container.transform.childCount; i++) {
				GameObject child = container.transform.GetChild (i).gameObject; 
				Destroy (child);
			}

			GameManager._instance.userGameTimerForRent ();
			GameManager._instance.payRentMoneyPanel.SetActive(true);

			GameManager._instance.isRentFlag = true;

			if (Globals.languageChoosen != "Arabic") {
				showRentMsg.text = "Give Debt of " + rentAmountWillPay + " M";

			} else {
				showRentMsg.text = MyArabicFixer.Fix ("إعطاء الدين من " + rentAmountWillPay + " مليون");
			}

			int userNo = int.Parse(GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1));
			// Like the traffic fine, this repeats every 1.5 seconds with no per-player stagger
			// until it is cancelled.
			InvokeRepeating ("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime, 1.5f);

			GameManager._instance.CheckForNoTypeCards ("PowerfulNo", true);
            bool canApplyNoProperties = checkForNoPropertiesApplicable();
            if(canApplyNoProperties) {
                GameManager._instance.CheckForNoTypeCards ("NoProperties", true);
            }
			GameManager._instance.CheckForNoTypeCards ("JustSayNo", true);
			GameManager._instance.CheckForNoTypeCards ("YouPayNotMe", true);
		}


		if(( rentTaker == GameManager._instance.MyID) || (receiver.IndexOf(currentPlayerId)>-1)){

            // Needs a non-empty receiver, and keeps an existing payer list that already contains
            // the first receiver.
            if(rentPayerList.IndexOf(receiver[0])==-1)
            {
                rentPayerList = receiver;
            }

			if(rentTaker == GameManager._instance.MyID){
				GameManager._instance.waitForOpponent.SetActive(true);
			}  
		}
	}



    /// <summary>
    /// Displays the force-payment card and then disables every counter card in hand, so that no
    /// counter can be used against this demand.
    /// </summary>
    public void responce_ForcePayment(int actionCardId, string sender, List<string> receiver){
        // The built string starts with a space and the method name before "Player" and the digit,
        // and the check below looks it up in receiver exactly as written.
        string str = " responce_ForcePayment Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        GameManager._instance.msgBox.SetActive (false);

        // The card is shown when another player sent it, or when receiver contains that exact
        // string.
        if (sender != GameManager._instance.MyID || receiver.IndexOf(str)>-1) {
            
            // Instantiate Rent card
            GameObject rentActionObj =  Resources.Load<GameObject>(string.Format("myprefab/cards/{0}",PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            // Builds a view-only copy in the action area, the same way the other responses do.
            rentActionObj = Instantiate(rentActionObj) as GameObject;
            rentActionObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentActionObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentActionObj.transform.localScale = new Vector3(1f, 1f, 1f);

            DragHandlerForCard rentCardDragHandler = rentActionObj.GetComponent<DragHandlerForCard>();
            rentCardDragHandler.enabled = false;

            BoxCollider2D rentActionCollider = rentActionObj.GetComponent<BoxCollider2D>();
            rentActionCollider.enabled = false;

            ActionCardZoom rentActionCardZoom = rentActionObj.GetComponent<ActionCardZoom>();
            rentActionCardZoom.enabled = true;


            // Now block the cards of justSayNo, rentRejector, noProperties and youPayNotMe.

            for(int i=0; i<GameManager._instance.myHandsCards.Count ;i++) {

                // Only the four counter card names are affected; other hand cards keep their
                // buttons.
                if(GameManager._instance.myHandsCards [i].GetComponent<Cards> ().cardName == "JustSayNo" ||
                    GameManager._instance.myHandsCards [i].GetComponent<Cards> ().cardName == "RentRejector" ||
                    GameManager._instance.myHandsCards [i].GetComponent<Cards> ().cardName == "NoProperties" ||
                    GameManager._instance.myHandsCards [i].GetComponent<Cards> ().cardName == "YouPayNotMe"){

                    GameManager._instance.myHandsCards [i].GetComponent<Cards> ().closeAllButtons ();
                }
            }
            // The message box is hidden once more after the card is placed.
            GameManager._instance.msgBox.SetActive (false);
        }
    }

    /// <summary>
    /// This Rent action will be shown in Action card area. Action Card processing will be done
    /// </summary>
    /// <param name="actionCardId">Action card identifier.</param>
    /// <param name="sender">Sender.</param>
    /// <param name="receiver">Receiver.</param>
    public void responce_DoubleTheRent(int actionCardId, string sender, List<string> receiver){

        // Only other clients show the card; this method changes no payment state or flags.
        if(sender != GameManager._instance.MyID ){
            // Instantiate Rent card
            GameObject doubleTheRentActionObj =  Resources.Load<GameObject>(string.Format("myprefab/cards/{0}",PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            doubleTheRentActionObj = Instantiate(doubleTheRentActionObj) as GameObject;
            doubleTheRentActionObj.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            doubleTheRentActionObj.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            doubleTheRentActionObj.transform.localScale = new Vector3(1f, 1f, 1f);

            DragHandlerForCard rentCardDragHandler = doubleTheRentActionObj.GetComponent<DragHandlerForCard>();
            rentCardDragHandler.enabled = false;

            BoxCollider2D rentActionCollider = doubleTheRentActionObj.GetComponent<BoxCollider2D>();
            rentActionCollider.enabled = false;

            ActionCardZoom rentActionCardZoom = doubleTheRentActionObj.GetComponent<ActionCardZoom>();
            rentActionCardZoom.enabled = true;
        }
    }
}
