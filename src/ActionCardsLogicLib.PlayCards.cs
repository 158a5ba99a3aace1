/*
 * Carries out the local player's side of each action card. Most play_ methods play a sound, clear
 * rentPayerList, reset the shared counters noOfPlayerPaid and noOfPlayerHasToBePaid, apply local
 * effects and publish the play through ActioncardData_firebase.changeActionCardDataToFirebase.
 * Targeted cards then check isFoundAnyRejectorCard, pause the GameManager timer and schedule
 * restartTimer with Unity's delayed Invoke. Deal cards also schedule a follow-up method on this
 * component the same way. Deal cards expect selectedOpponentList to already hold the target at
 * index 0, while single-target cards rebuild it from playerArr[id]. Charity Donation picks its
 * recipient by lowest money total, then by lowest property value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ActionCardsLogicLib : MonoBehaviour
{
	/// <summary>
	/// Targets every opponent at once. The number of expected payments is the player count minus
	/// one, so with 4 ids in playerIdList, 3 payments are awaited before the flow is complete.
	/// </summary>
	public void play_ItsMyBirthDay(GameObject cardObj)
	{
		rentPayerList.Clear();
		Sounds._instance.itsMyBirthdayEffect();
		noOfPlayerPaid = 0;
		// The timer is paused now, and Invoke runs restartTimer on GameManager after
		// TotalAdditionalTime plus TotalEvtBufferTime seconds, giving opponents that window to
		// respond.
		GameManager._instance.pauseTimer();
		GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
		selectedOpponentList.Clear();
		noOfPlayerHasToBePaid = GameManager._instance.playerIdList.Count - 1;
		// The opponent list is filled from the first N entries of playerArr, where N follows the
		// mode string: "1on1" gives 1 and "1on4" gives 4. If the mode matches none of these
		// strings, the list stays empty but the play is still published.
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
		// The literal arguments are passed through to the sync call unchanged.
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, "2", GameManager._instance.MyID, selectedOpponentList, "15");
		// A pending Force Payment is chained onto this play with the same opponent list. Both
		// flags are cleared first, so a later Birthday play does not chain it a second time.
		if (isForcePaymentPlayed)
		{
			isForcePaymentPlayable = false;
			isForcePaymentPlayed = false;
			GameObject forcePaymentCard = ForcePaymentCard;
			addCardsToActionPanel(forcePaymentCard, GameManager._instance.MyID);
			play_ForcePayment(forcePaymentCard, selectedOpponentList);
		}
	}

	/// <summary>
	/// Publishes the card with an empty value and no targets. It then raises isReturnFlag before
	/// calling press_my_money_info, so that call sees the flag already set.
	/// </summary>
	public void play_ActionCardReturner(GameObject cardObj)
	{
		rentPayerList.Clear();
		Sounds._instance.actionCardReturnerEffect();
		string myID = GameManager._instance.MyID;
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, string.Empty, myID, new List<string>(), "0");
		GameManager._instance.isReturnFlag = true;
		GameManager._instance.press_my_money_info();
	}

	/// <summary>
	/// Adds the bonus to the running move count instead of replacing it. With a count of 1 and a
	/// bonus of 2, the count becomes 3. The on-screen counter is refreshed from the new value.
	/// </summary>
	public void play_GreenLight(GameObject cardObj)
	{
		rentPayerList.Clear();
		Globals.tempMoveCount += Globals.greenLightMoveBonus;
		GameManager._instance.userMoveCountTxt.text = Globals.tempMoveCount.ToString();
		string myID = GameManager._instance.MyID;
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, string.Empty, myID, new List<string>(), "0");
	}

	/// <summary>
	/// Unlike Green Light, this overwrites the move count with the bonus rather than adding to it.
	/// </summary>
	public void play_PlayAgain(List<int> cardList, GameObject cardObj, string cardType)
	{
		rentPayerList.Clear();
		Sounds._instance.playAgainEffect();
		Globals.tempMoveCount = Globals.playAgainMoveBonus;
		GameManager._instance.userMoveCountTxt.text = Globals.tempMoveCount.ToString();
		// An empty hand draws 5 cards and any other hand draws 2. The same number is reported to
		// Deck_firebase, so the remote deck shrinks by exactly what was drawn. Each draw passes
		// cardList.Count unchanged.
		if (GameManager._instance.myHandsCards.Count == 0)
		{
			for (int i = 0; i < 5; i++)
			{
				GameManager._instance.cardTakeFromDeck(cardList.Count);
			}
			Deck_firebase._instance.changeDeckToFirebase(5);
		}
		else
		{
			for (int j = 0; j < 2; j++)
			{
				GameManager._instance.cardTakeFromDeck(cardList.Count);
			}
			Deck_firebase._instance.changeDeckToFirebase(2);
		}
		// The turn gets extra time on top of what is left. Card positions are refreshed only after
		// all draws, and the hand is synced last so it reflects the new cards.
		GameManager._instance.timeLeft += Globals.TotalTimeLeft;
		GameManager._instance.refreshCardPosition();
		string myID = GameManager._instance.MyID;
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, string.Empty, myID, new List<string>(), "0");
		PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");
	}

	/// <summary>
	/// The sound always plays. The card only takes effect while GameManager.isRentFlag is set, and
	/// then it is handled exactly as Just Say No.
	/// </summary>
	public void play_RentRejector(GameObject cardObj)
	{
		Sounds._instance.cardPickUpEffect();
		if (GameManager._instance.isRentFlag)
		{
			play_JustSayNo(cardObj);
		}
	}

	/// <summary>
	/// Single-target action: the opponent list is rebuilt to hold only playerArr[id].name, and one
	/// payment is awaited. The card object sent is tempCardObj.
	/// </summary>
	public void play_TakeANap(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.takeANapEffect();
		noOfPlayerPaid = 0;
		noOfPlayerHasToBePaid = 1;
		selectedOpponentList.Clear();
		string myID = GameManager._instance.MyID;
		selectedOpponentList.Add(GameManager._instance.playerArr[id].name);
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
		// Either way the timer is paused and the waiting panel is shown. Only the restart delay
		// differs: TotalAdditionalTime plus TotalEvtBufferTime when the target holds a rejector
		// card, otherwise generalWaitingTimeForAction.
		if (isFoundAnyRejectorCard(selectedOpponentList))
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
		else
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
	}

	/// <summary>
	/// Same flow as Take A Nap, except the card object published is dragCard instead of
	/// tempCardObj.
	/// </summary>
	public void play_PlayOnce(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.playOnceEffect();
		noOfPlayerPaid = 0;
		noOfPlayerHasToBePaid = 1;
		selectedOpponentList.Clear();
		string myID = GameManager._instance.MyID;
		selectedOpponentList.Add(GameManager._instance.playerArr[id].name);
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(dragCard, string.Empty, myID, selectedOpponentList, "0");
		if (isFoundAnyRejectorCard(selectedOpponentList))
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
		else
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
	}

	public void play_RevealTheHidden(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.revealTheHiddenEffect();
		noOfPlayerPaid = 0;
		noOfPlayerHasToBePaid = 1;
		selectedOpponentList.Clear();
		string myID = GameManager._instance.MyID;
		selectedOpponentList.Add(GameManager._instance.playerArr[id].name);
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
		// Only a target holding a rejector card pauses the timer and shows the waiting panel.
		// Without one, the timer keeps running and nothing is scheduled.
		if (isFoundAnyRejectorCard(selectedOpponentList))
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
	}

	/// <summary>
	/// Expects selectedOpponentList[0] to already name the target, because the list is not rebuilt
	/// here. The id argument only sets Globals.actionIsOn.
	/// </summary>
	public void play_ConfiscationDeal(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.cardPickUpEffect();
		returnSelectedUsersCard(selectedOpponentList[0]);
		// A lookup result of 100 takes the rejection path: a no-property message is shown (in
		// Arabic when that language is chosen), the rent panel is closed and dragCard goes back to
		// the hand without being published.
		int lowestCardValue = GameManager._instance.checkForOpponentLowestCardValue(selectedOpponent_PropCard);
		if (lowestCardValue == 100)
		{
			GameManager._instance.userComment.SetActive(true);
			if (Globals.languageChoosen == "Arabic")
			{
				GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("الخصم لا يملك أرض مناسبة لبطاقتك");
			}
			else
			{
				GameManager._instance.userCommentTxt.text = "Opponent has no property cards to use your action.";
			}
			GameManager._instance.rentPanel.SetActive(false);
			revertTheActionCardToHand(dragCard);
		}
		else
		{
			string myID = GameManager._instance.MyID;
			ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
			// The target id is stored on GameManager and in Globals.actionIsOnId along with the
			// card id, so the delayed step can read which action and which player it concerns.
			GameManager._instance.confiscationId = selectedOpponentList[0];
			GameManager._instance.isConfiscation = true;
			Globals.actionIsOn = id;
			Globals.actionIsOnId = GameManager._instance.confiscationId;
			noOfPlayerPaid = 0;
			noOfPlayerHasToBePaid = 1;
			// ConfiscationDeal on this component and restartTimer on GameManager are scheduled
			// with the same delay, so both fire together: TotalAdditionalTime when a rejector
			// exists, otherwise generalWaitingTimeForAction. This rejector delay has no buffer
			// added.
			if (isFoundAnyRejectorCard(selectedOpponentList))
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.waitForOpponent.SetActive(true);
			}
			else
			{
				Invoke("ConfiscationDeal", Globals.generalWaitingTimeForAction);
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
				GameManager._instance.waitForOpponent.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Same checks and scheduling as Confiscation Deal. It records the target in slyId and
	/// CardTakenFromOpponentId instead of confiscationId, and does not set actionIsOnId.
	/// </summary>
	public void play_SlyDeal(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.powerfulSlyDealEffect();
		returnSelectedUsersCard(selectedOpponentList[0]);
		int lowestCardValue = GameManager._instance.checkForOpponentLowestCardValue(selectedOpponent_PropCard);
		if (lowestCardValue == 100)
		{
			GameManager._instance.userComment.SetActive(true);
			if (Globals.languageChoosen == "Arabic")
			{
				GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("الخصم لا يملك أرض مناسبة لبطاقتك");
			}
			else
			{
				GameManager._instance.userCommentTxt.text = "Opponent has no property cards to use your action.";
			}
			GameManager._instance.rentPanel.SetActive(false);
			revertTheActionCardToHand(dragCard);
		}
		else
		{
			string myID = GameManager._instance.MyID;
			ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
			GameManager._instance.slyId = selectedOpponentList[0];
			GameManager._instance.isSly = true;
			GameManager._instance.CardTakenFromOpponentId = selectedOpponentList[0];
			Globals.actionIsOn = id;
			noOfPlayerPaid = 0;
			noOfPlayerHasToBePaid = 1;
			Debug.Log("<<<<<<<<<<<<<<<<<<<<<>>>>>>>>>>>>>>>>>>>>>selectedOpponentList [0] >>" + selectedOpponentList[0]);
			// The delayed step is the same ConfiscationDeal method used by the other deal cards.
			// Which deal applies is told apart by the flag set on GameManager just above.
			if (isFoundAnyRejectorCard(selectedOpponentList))
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.waitForOpponent.SetActive(true);
			}
			else
			{
				Invoke("ConfiscationDeal", Globals.generalWaitingTimeForAction);
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
				GameManager._instance.waitForOpponent.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Mirrors Sly Deal but sets powerfulSlyId and isPowerfulSly. Both cards play the same sound
	/// effect.
	/// </summary>
	public void play_PowerfulSlyDeal(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.powerfulSlyDealEffect();
		returnSelectedUsersCard(selectedOpponentList[0]);
		int lowestCardValue = GameManager._instance.checkForOpponentLowestCardValue(selectedOpponent_PropCard);
		if (lowestCardValue == 100)
		{
			GameManager._instance.userComment.SetActive(true);
			if (Globals.languageChoosen == "Arabic")
			{
				GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("الخصم لا يملك أرض مناسبة لبطاقتك");
			}
			else
			{
				GameManager._instance.userCommentTxt.text = "Opponent has no property cards to use your action.";
			}
			GameManager._instance.rentPanel.SetActive(false);
			revertTheActionCardToHand(dragCard);
		}
		else
		{
			string myID = GameManager._instance.MyID;
			ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
			GameManager._instance.powerfulSlyId = selectedOpponentList[0];
			GameManager._instance.isPowerfulSly = true;
			GameManager._instance.CardTakenFromOpponentId = selectedOpponentList[0];
			Globals.actionIsOn = id;
			noOfPlayerPaid = 0;
			noOfPlayerHasToBePaid = 1;
			if (isFoundAnyRejectorCard(selectedOpponentList))
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.waitForOpponent.SetActive(true);
			}
			else
			{
				Invoke("ConfiscationDeal", Globals.generalWaitingTimeForAction);
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
				GameManager._instance.waitForOpponent.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Unlike the Sly and Confiscation deals, this skips returnSelectedUsersCard and the property
	/// check, so it goes ahead even when the target has no property cards. It still needs
	/// selectedOpponentList[0] set beforehand.
	/// </summary>
	public void play_JokerDeal(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.jokerDealEffect();
		string myID = GameManager._instance.MyID;
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
		GameManager._instance.jokerDealId = selectedOpponentList[0];
		GameManager._instance.isJokerDeal = true;
		GameManager._instance.CardTakenFromOpponentId = selectedOpponentList[0];
		Globals.actionIsOn = id;
		noOfPlayerPaid = 0;
		noOfPlayerHasToBePaid = 1;
		if (isFoundAnyRejectorCard(selectedOpponentList))
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
			Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
		else
		{
			Invoke("ConfiscationDeal", Globals.generalWaitingTimeForAction);
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
	}

	/// <summary>
	/// Same property check and scheduling as Sly Deal. It records the target in dealBreakerId and
	/// CardTakenFromOpponentId.
	/// </summary>
	public void play_DealBreaker(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.dealBreakerEffect();
		returnSelectedUsersCard(selectedOpponentList[0]);
		int lowestCardValue = GameManager._instance.checkForOpponentLowestCardValue(selectedOpponent_PropCard);
		if (lowestCardValue == 100)
		{
			GameManager._instance.userComment.SetActive(true);
			if (Globals.languageChoosen == "Arabic")
			{
				GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("الخصم لا يملك أرض مناسبة لبطاقتك");
			}
			else
			{
				GameManager._instance.userCommentTxt.text = "Opponent has no property cards to use your action.";
			}
			GameManager._instance.rentPanel.SetActive(false);
			revertTheActionCardToHand(dragCard);
		}
		else
		{
			string myID = GameManager._instance.MyID;
			ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
			GameManager._instance.dealBreakerId = selectedOpponentList[0];
			GameManager._instance.isDealBreaker = true;
			GameManager._instance.CardTakenFromOpponentId = selectedOpponentList[0];
			Globals.actionIsOn = id;
			noOfPlayerPaid = 0;
			noOfPlayerHasToBePaid = 1;
			if (isFoundAnyRejectorCard(selectedOpponentList))
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.waitForOpponent.SetActive(true);
			}
			else
			{
				Invoke("ConfiscationDeal", Globals.generalWaitingTimeForAction);
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
				GameManager._instance.waitForOpponent.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Also skips the property check. It additionally sets Globals.isCardTakenFromOpponent and
	/// stores the target as rentTaker, which play_GiveMeTheChange later uses as its receiver.
	/// </summary>
	public void play_MerchantDeal(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.merchantDealEffect();
		string myID = GameManager._instance.MyID;
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
		GameManager._instance.merchantDealId = selectedOpponentList[0];
		GameManager._instance.isMerchantDeal = true;
		GameManager._instance.CardTakenFromOpponentId = selectedOpponentList[0];
		Globals.isCardTakenFromOpponent = true;
		Globals.actionIsOn = id;
		noOfPlayerPaid = 0;
		noOfPlayerHasToBePaid = 1;
		// The rejector check runs before rentTaker is assigned. The delayed step here is
		// MerchantDeal rather than ConfiscationDeal, using the same two delays as the other deals.
		bool hasRejector = isFoundAnyRejectorCard(selectedOpponentList);
		rentTaker = selectedOpponentList[0];
		if (hasRejector)
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
			Invoke("MerchantDeal", Globals.TotalAdditionalTime);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
		else
		{
			Invoke("MerchantDeal", Globals.generalWaitingTimeForAction);
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
	}

	/// <summary>
	/// Same shape as Joker Deal, with no property check. It records forcedDealId and
	/// CardTakenFromOpponentId and schedules ConfiscationDeal.
	/// </summary>
	public void play_ForcedDeal(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.forceDealEffect();
		string myID = GameManager._instance.MyID;
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, "0");
		GameManager._instance.forcedDealId = selectedOpponentList[0];
		GameManager._instance.isForcedDeal = true;
		GameManager._instance.CardTakenFromOpponentId = selectedOpponentList[0];
		Globals.actionIsOn = id;
		noOfPlayerPaid = 0;
		noOfPlayerHasToBePaid = 1;
		if (isFoundAnyRejectorCard(selectedOpponentList))
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
			Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
		else
		{
			Invoke("ConfiscationDeal", Globals.generalWaitingTimeForAction);
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
	}

	/// <summary>
	/// Sent back to rentTaker with excessRentAmount as the card value. This method leaves
	/// rentPayerList and the payment counters untouched.
	/// </summary>
	public void play_GiveMeTheChange(GameObject cardObj)
	{
		Sounds._instance.cardPickUpEffect();
		string myID = GameManager._instance.MyID;
		// Closes the buttons on every card in the hand before the play is sent.
		for (int i = 0; i < GameManager._instance.myHandsCards.Count; i++)
		{
			GameManager._instance.myHandsCards[i].GetComponent<Cards>().closeAllButtons();
		}
		List<string> receivers = new List<string>();
		receivers.Add(rentTaker);
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, excessRentAmount.ToString(), myID, receivers, "15");
	}

	/// <summary>
	/// Every id in playerIdList is turned into a name as "Player" plus the id's last character, so
	/// this list starts with every player. The money and property tables below are read by those
	/// fixed names.
	/// </summary>
	public void play_CharityDonation(GameObject cardObj)
	{
		rentPayerList.Clear();
		Sounds._instance.charityDonationEffect();
		noOfPlayerPaid = 0;
		selectedOpponentList.Clear();
		for (int i = 0; i < GameManager._instance.playerIdList.Count; i++)
		{
			string playerName = "Player" + GameManager._instance.playerIdList[i].Substring(GameManager._instance.playerIdList[i].Length - 1);
			selectedOpponentList.Add(playerName);
		}
		// lowestMoney starts at 1000 and lowestProperty at 5000, so any real total will replace
		// them.
		bool allMoneyEmpty = true;
		int lowestMoney = 1000;
		int moneyTotal = 0;
		string charityUser = string.Empty;
		int countedPlayers = 0;
		List<int> moneyTotals = new List<int>();
		List<string> emptyMoneyPlayers = new List<string>();
		// Each money entry gives a card index through convertSplitStrToStr(entry, 0), and that
		// card's eachCardValue from CardsInfo is added to the total. The same pattern repeats for
		// players 2 to 5.
		for (int i = 0; i < GameManager._instance.user1_moneyCards.Count; i++)
		{
			int cardIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user1_moneyCards[i], 0));
			Hashtable cardInfo = GameManager._instance.CardsInfo[cardIndex] as Hashtable;
			moneyTotal += Convert.ToInt32(cardInfo["eachCardValue"]);
		}
		// countedPlayers limits scoring to as many players as the list holds. In a 3-player game,
		// the Player4 and Player5 blocks are skipped.
		if (countedPlayers < selectedOpponentList.Count)
		{
			moneyTotals.Add(moneyTotal);
			countedPlayers++;
			// The >= test means a tie moves charityUser to the later player. Players with zero
			// money are recorded separately so they can be dropped from the payer list afterwards.
			if (lowestMoney >= moneyTotal)
			{
				lowestMoney = moneyTotal;
				charityUser = "Player1";
			}
			if (moneyTotal != 0)
			{
				allMoneyEmpty = false;
			}
			else
			{
				Debug.Log("*****selectedOpponentList.Remove>>Player1");
				emptyMoneyPlayers.Add("Player1");
			}
		}
		moneyTotal = 0;
		for (int i = 0; i < GameManager._instance.user2_moneyCards.Count; i++)
		{
			int cardIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user2_moneyCards[i], 0));
			Hashtable cardInfo = GameManager._instance.CardsInfo[cardIndex] as Hashtable;
			moneyTotal += Convert.ToInt32(cardInfo["eachCardValue"]);
		}
		if (countedPlayers < selectedOpponentList.Count)
		{
			moneyTotals.Add(moneyTotal);
			countedPlayers++;
			if (lowestMoney >= moneyTotal)
			{
				lowestMoney = moneyTotal;
				charityUser = "Player2";
			}
			if (moneyTotal != 0)
			{
				allMoneyEmpty = false;
			}
			else
			{
				Debug.Log("*****selectedOpponentList.Remove>>Player2");
				emptyMoneyPlayers.Add("Player2");
			}
		}
		moneyTotal = 0;
		for (int i = 0; i < GameManager._instance.user3_moneyCards.Count; i++)
		{
			int cardIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user3_moneyCards[i], 0));
			Hashtable cardInfo = GameManager._instance.CardsInfo[cardIndex] as Hashtable;
			moneyTotal += Convert.ToInt32(cardInfo["eachCardValue"]);
		}
		if (countedPlayers < selectedOpponentList.Count)
		{
			moneyTotals.Add(moneyTotal);
			countedPlayers++;
			if (lowestMoney >= moneyTotal)
			{
				lowestMoney = moneyTotal;
				charityUser = "Player3";
			}
			if (moneyTotal != 0)
			{
				allMoneyEmpty = false;
			}
			else
			{
				Debug.Log("*****selectedOpponentList.Remove>>Player3");
				emptyMoneyPlayers.Add("Player3");
			}
		}
		moneyTotal = 0;
		for (int i = 0; i < GameManager._instance.user4_moneyCards.Count; i++)
		{
			int cardIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user4_moneyCards[i], 0));
			Hashtable cardInfo = GameManager._instance.CardsInfo[cardIndex] as Hashtable;
			moneyTotal += Convert.ToInt32(cardInfo["eachCardValue"]);
		}
		if (countedPlayers < selectedOpponentList.Count)
		{
			moneyTotals.Add(moneyTotal);
			countedPlayers++;
			if (lowestMoney >= moneyTotal)
			{
				lowestMoney = moneyTotal;
				charityUser = "Player4";
			}
			if (moneyTotal != 0)
			{
				allMoneyEmpty = false;
			}
			else
			{
				emptyMoneyPlayers.Add("Player4");
			}
		}
		moneyTotal = 0;
		for (int i = 0; i < GameManager._instance.user5_moneyCards.Count; i++)
		{
			int cardIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user5_moneyCards[i], 0));
			Hashtable cardInfo = GameManager._instance.CardsInfo[cardIndex] as Hashtable;
			moneyTotal += Convert.ToInt32(cardInfo["eachCardValue"]);
		}
		if (countedPlayers < selectedOpponentList.Count)
		{
			moneyTotals.Add(moneyTotal);
			countedPlayers++;
			if (lowestMoney >= moneyTotal)
			{
				lowestMoney = moneyTotal;
				charityUser = "Player5";
			}
			if (moneyTotal != 0)
			{
				allMoneyEmpty = false;
			}
			else
			{
				emptyMoneyPlayers.Add("Player5");
			}
		}
		List<string> lowestPlayers = new List<string>();
		List<int> propertyTotals = new List<int>();
		// When every counted total is zero, there is no recipient. Otherwise every player whose
		// total equals the minimum is collected. With totals 3, 3 and 5, lowestPlayers becomes
		// Player1 and Player2.
		if (allMoneyEmpty)
		{
			charityUser = string.Empty;
		}
		else
		{
			for (int i = 0; i < moneyTotals.Count; i++)
			{
				if (moneyTotals[i] == lowestMoney)
				{
					// The list index i maps to a player name as "Player" + (i + 1). This holds
					// only because moneyTotals is filled in the same Player1..Player5 order that
					// the blocks above use.
					lowestPlayers.Add("Player" + (i + 1).ToString());
					Debug.Log("+++++>>Player" + (i + 1));
				}
			}
		}
		// With a single lowest player, charityUser from the scan above is already that player:
		// once the minimum is reached, later assignments need an equal total, and there is none.
		if (lowestPlayers.Count > 1)
		{
			int propertyTotal = 0;
			int lowestProperty = 5000;
			string poorestPlayer = string.Empty;
			// Ties on money are broken by summing property card values the same way as money. The
			// <= test means a later player wins a property tie too. With Player1 holding 4 and
			// Player2 holding 2, Player2 is chosen.
			for (int i = 0; i < lowestPlayers.Count; i++)
			{
				if (lowestPlayers[i] == "Player1")
				{
					propertyTotal = 0;
					for (int j = 0; j < GameManager._instance.user1_propertyCards.Count; j++)
					{
						int propIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user1_propertyCards[j], 0));
						Hashtable propInfo = GameManager._instance.CardsInfo[propIndex] as Hashtable;
						propertyTotal += Convert.ToInt32(propInfo["eachCardValue"]);
					}
					if (propertyTotal <= lowestProperty)
					{
						lowestProperty = propertyTotal;
						poorestPlayer = "Player1";
					}
					propertyTotals.Add(propertyTotal);
				}
				if (lowestPlayers[i] == "Player2")
				{
					propertyTotal = 0;
					for (int j = 0; j < GameManager._instance.user2_propertyCards.Count; j++)
					{
						int propIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user2_propertyCards[j], 0));
						Hashtable propInfo = GameManager._instance.CardsInfo[propIndex] as Hashtable;
						propertyTotal += Convert.ToInt32(propInfo["eachCardValue"]);
					}
					if (propertyTotal <= lowestProperty)
					{
						lowestProperty = propertyTotal;
						poorestPlayer = "Player2";
					}
					propertyTotals.Add(propertyTotal);
				}
				if (lowestPlayers[i] == "Player3")
				{
					propertyTotal = 0;
					for (int j = 0; j < GameManager._instance.user3_propertyCards.Count; j++)
					{
						int propIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user3_propertyCards[j], 0));
						Hashtable propInfo = GameManager._instance.CardsInfo[propIndex] as Hashtable;
						propertyTotal += Convert.ToInt32(propInfo["eachCardValue"]);
					}
					if (propertyTotal <= lowestProperty)
					{
						lowestProperty = propertyTotal;
						poorestPlayer = "Player3";
					}
					propertyTotals.Add(propertyTotal);
				}
				if (lowestPlayers[i] == "Player4")
				{
					propertyTotal = 0;
					for (int j = 0; j < GameManager._instance.user4_propertyCards.Count; j++)
					{
						int propIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user4_propertyCards[j], 0));
						Hashtable propInfo = GameManager._instance.CardsInfo[propIndex] as Hashtable;
						propertyTotal += Convert.ToInt32(propInfo["eachCardValue"]);
					}
					if (propertyTotal <= lowestProperty)
					{
						lowestProperty = propertyTotal;
						poorestPlayer = "Player4";
					}
					propertyTotals.Add(propertyTotal);
				}
				if (lowestPlayers[i] == "Player5")
				{
					propertyTotal = 0;
					for (int j = 0; j < GameManager._instance.user5_propertyCards.Count; j++)
					{
						int propIndex = int.Parse(GameManager._instance.convertSplitStrToStr(GameManager._instance.user5_propertyCards[j], 0));
						Hashtable propInfo = GameManager._instance.CardsInfo[propIndex] as Hashtable;
						propertyTotal += Convert.ToInt32(propInfo["eachCardValue"]);
					}
					if (propertyTotal <= lowestProperty)
					{
						lowestProperty = propertyTotal;
						poorestPlayer = "Player5";
					}
					propertyTotals.Add(propertyTotal);
				}
			}
			Debug.Log("Gandu gandu----------------------->>" + poorestPlayer);
			charityUser = poorestPlayer;
		}
		// The recipient and everyone with no money are removed from the payer list, and the timer
		// gets the extra response window. If no recipient was found, the list keeps every player
		// and the timer is not paused.
		if (selectedOpponentList.IndexOf(charityUser) > -1 && charityUser.Length > 0)
		{
			selectedOpponentList.Remove(charityUser);
			for (int i = 0; i < emptyMoneyPlayers.Count; i++)
			{
				selectedOpponentList.Remove(emptyMoneyPlayers[i]);
			}
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
		}
		// The number of expected payments is the size of the list after those removals. With 4
		// players, 1 recipient and 1 empty-handed player, 2 payments are awaited.
		noOfPlayerHasToBePaid = selectedOpponentList.Count;
		Debug.Log("tempCharityUsertempCharityUsertempCharityUsertempCharityUsertempCharityUser>>" + charityUser);
		for (int i = 0; i < selectedOpponentList.Count; i++)
		{
			Debug.Log("*********>>" + selectedOpponentList[i]);
		}
		string myID = GameManager._instance.MyID;
		// The recipient's name goes out as the last argument, and the remaining list as the
		// payers.
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(cardObj, "1", myID, selectedOpponentList, charityUser);
	}

	/// <summary>
	/// Steals one random card from the chosen opponent's hand list. The list to read from is chosen
	/// by matching playerArr[id].name against Player1 to Player5.
	/// </summary>
	public void play_CardThief(int id)
	{
		rentPayerList.Clear();
		Sounds._instance.cardThiefEffect();
		noOfPlayerPaid = 0;
		noOfPlayerHasToBePaid = 1;
		selectedOpponentList.Clear();
		string myID = GameManager._instance.MyID;
		selectedOpponentList.Add(GameManager._instance.playerArr[id].name);
		// If the name matches none of these, opponentCards stays an empty list and the play is
		// rejected below.
		List<int> opponentCards = new List<int>();
		if (GameManager._instance.playerArr[id].name == "Player1")
		{
			opponentCards = GameManager._instance.user1;
		}
		else if (GameManager._instance.playerArr[id].name == "Player2")
		{
			opponentCards = GameManager._instance.user2;
		}
		else if (GameManager._instance.playerArr[id].name == "Player3")
		{
			opponentCards = GameManager._instance.user3;
		}
		else if (GameManager._instance.playerArr[id].name == "Player4")
		{
			opponentCards = GameManager._instance.user4;
		}
		else if (GameManager._instance.playerArr[id].name == "Player5")
		{
			opponentCards = GameManager._instance.user5;
		}
		int randomIndex;
		int stolenCard = 0;
		// The opponent needs at least 3 cards. The int overload of Random.Range excludes its upper
		// bound, so with 4 cards the index is 0 to 3 and always valid.
		if (opponentCards.Count > 2)
		{
			randomIndex = UnityEngine.Random.Range(0, opponentCards.Count);
			stolenCard = opponentCards[randomIndex];
		}
		else
		{
			GameManager._instance.userComment.SetActive(true);
			if (Globals.languageChoosen == "Arabic")
			{
				GameManager._instance.userCommentTxt.text = MyArabicFixer.Fix("لا يمكن تنفيذ الأكشن حيث أن بطاقات الخصم قليلة");
			}
			else
			{
				GameManager._instance.userCommentTxt.text = "Action cann't be taken as user have less or equals 2 cards";
			}
			revertTheActionCardToHand(dragCard);
			return;
		}
		// The stolen card's value is sent as the last argument. The timer is paused only if the
		// target holds a rejector card.
		ActioncardData_firebase._instance.changeActionCardDataToFirebase(tempCardObj, string.Empty, myID, selectedOpponentList, stolenCard.ToString());
		if (isFoundAnyRejectorCard(selectedOpponentList))
		{
			GameManager._instance.pauseTimer();
			GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime);
			GameManager._instance.waitForOpponent.SetActive(true);
		}
	}
}
