/*
 * Applies a Just Say No response to the pending action card on this client, whatever role the
 * local player has in it. The target list is first rebuilt in short P-number form, and the played
 * counter card is shown in the action area. A series of checks then compares the local player with
 * the sole target, the card player (rentTaker) and the counter's sender. Each check starts, delays
 * or cancels the pending action by method name with Invoke and CancelInvoke, and sets or clears
 * the matching deal flags on GameManager. Class state such as rentTaker, prevActionCardCat_normal,
 * placedCardName and rentPayerList drives every branch.
 */
using UnityEngine;
using Firebase.Auth;
using Firebase;
using Firebase.Database;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public partial class ActionCardsLogicLib : MonoBehaviour {

    /// <summary>
    /// The caller's receiver list is changed in place and keeps the normalized form afterwards.
    /// rentTaker, sender and every receiver entry must be non-empty, since each is cut to its last
    /// character with Substring(Length - 1), which throws on an empty string.
    /// </summary>
    public void responce_JustSayNo(int actionCardId, string sender, List<string> receiver) 
	{
        Debug.Log ("rentTaker++++++++++++++++++++++++++++++++++++++++++++++" + rentTaker);
		Debug.Log("senderxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx+" + sender);

		Debug.Log("MyID xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx+" +GameManager._instance.MyID);

		Debug.Log("888888888888888888>>" + prevActionCardCat_normal);
		// Seats are compared by their last character, so "P2" and "Player2" both count as seat 2.
		// A sender from any seat other than the card player's is recorded once in
		// opponentRejectorUser.
		if ((sender != "P" + rentTaker.Substring(rentTaker.Length - 1)) && ( sender != "Player" + rentTaker.Substring(rentTaker.Length - 1))) {

			Debug.Log("PPPPPPPPPPPPPPPPPPPP>>" + sender);

			if (opponentRejectorUser.IndexOf (sender) == -1) {
					opponentRejectorUser.Add (sender);
				}
			}

		// The targets are copied out before receiver is cleared, so the loop can rebuild the same
		// list. For example, ["Player2", "P2", "Player3"] becomes ["P2", "P3"]: one short entry
		// per seat, in first-seen order.
		List<string> temp = new List<string> ();
		temp.AddRange (receiver);

		receiver.Clear ();

		string one_playernum = string.Empty;

		for (int i = 0; i < temp.Count; i++) {

			one_playernum = temp [i].Substring (temp [i].Length - 1);

			if (receiver.IndexOf ("Player" + one_playernum) == -1 && receiver.IndexOf ("P" + one_playernum) == -1)
				receiver.Add ("P" + one_playernum);
		}

			// Remove matches the exact string, so the sender is dropped only when it is spelled
			// exactly like one of the rebuilt "P" entries.
			if (sender == rentTaker) {
				receiver.Remove (sender);
		}

		for (int i = 0; i < receiver.Count; i++) 
		{

			Debug.Log("PPPPPPPPPPPPPPPPPPPPPPPPPQQQQQQQQQQQQQQQQQ>>" + receiver[i]);
		}
		// actionCardId indexes PrefabRef.totalPrefabCardArr, and the name found there is loaded
		// from Resources under myprefab/cards.
		GameObject cardPrefab =Resources.Load<GameObject>(string.Format ("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));

		cardPrefab = Instantiate(cardPrefab);
		cardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
		cardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);

		cardPrefab.transform.localScale = new Vector3(1, 1, 1);

		// The copy is only for display. Dragging and its collider are switched off so it can't be
		// moved or hit, while zoom stays on so it can still be viewed.
		DragHandlerForCard dragComponent = cardPrefab.GetComponent<DragHandlerForCard>();
		dragComponent.enabled = false;
		BoxCollider2D boxCollider = cardPrefab.GetComponent<BoxCollider2D>();
		boxCollider.enabled = false;

		ActionCardZoom actionCardZoom = cardPrefab.GetComponent<ActionCardZoom>();
		actionCardZoom.enabled = true;

		// Both spellings of the local seat are built because receiver entries may use either form.
		string tempUserName = "P" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
		string tempUserName2 = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);

		Debug.Log(string.Format("--- responce_JustSayNo full no tempUserName {0} , tempUserName2 {1} , receiver.Count {2}, myUID {3}", tempUserName, tempUserName2, receiver.Count, GameManager._instance.MyID));
		Debug.Log ("---- responce_JustSayNo full no prevActionCardCat_normal " + prevActionCardCat_normal);
		Debug.Log(string.Format("--- responce_JustSayNo _ sender {0} , rentTaker {1}, rentTaker.Substring : {2}, sender.Substring : {3}", sender, rentTaker, rentTaker.Substring(rentTaker.Length - 1) , sender.Substring(sender.Length - 1)));

		// Set only in the money-card branch when the placed card is YouPayNotMe. When set, it
		// skips the counter-card prompts after the message box is made.
		bool noCancel = false;

		// Everything in this block runs only when the local player is the one and only remaining
		// target.
		if ((receiver.IndexOf(tempUserName) > -1) || (receiver.IndexOf(tempUserName2) > -1))
		{
			if (receiver.Count == 1)
			{
				// The local player is a target here but not the card player, so the countered
				// action is resumed or rescheduled for this seat.
				if (tempUserName != rentTaker)
				{
					Debug.Log("UUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUU>>" + tempUserName != rentTaker);

					// Any pending auto-deduct is cancelled first so that two repeating calls never
					// run together. A new one then starts after Globals.TotalAdditionalTime and
					// repeats every 1.5 seconds.
					if (prevActionCardCat_normal == "Rent" || prevActionCardCat_normal == "ItsMyBirthDay" || prevActionCardCat_normal == "TrafficFine" || prevActionCardCat_normal == "DebtCollector" || prevActionCardCat_normal == "CharityDonation" || prevActionCardCat_normal == "GiveMeTheChange")
					{
						CancelInvoke("invokeMyAutoDeductMoneyCard");

						// With YouPayNotMe placed, no deduction or pay panel is restarted, and
						// noCancel keeps the Just Say No prompts from being offered.
						if(placedCardName!="YouPayNotMe"){
							InvokeRepeating("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime, 1.5f);
							GameManager._instance.userGameTimerForRent();
							GameManager._instance.isRentFlag = true;
							GameManager._instance.payRentMoneyPanel.SetActive(true);
						}
						else
						{
							noCancel=true;
						}

					}
					else if (prevActionCardCat_normal == "MonopolyDeal")
					{
						GameManager._instance.userGameTimerForRent();
						GameManager._instance.isMonopolyFlag = true;
						GameManager._instance.isRentFlag = false;
						GameManager._instance.payRentMoneyPanel.SetActive(true);
						CancelInvoke("invokeMyAutoDeductLandCard");
						// The land-card deduction waits an extra Globals.TotalEvtBufferTime beyond
						// the usual delay before its first 1.5-second repeat.
						InvokeRepeating("invokeMyAutoDeductLandCard", Globals.TotalAdditionalTime + Globals.TotalEvtBufferTime, 1.5f);

					}
					else if (prevActionCardCat_normal == "PlayOnce")
					{
						// The rent timer starts only when isFoundAnyRejectorCard reports true for
						// the remaining targets. The local ID is recorded as playOnceUser either
						// way.
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
						}
						playOnceUser = GameManager._instance.MyID;
					}
					else if (prevActionCardCat_normal == "TakeANap")
					{
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
						}
						Globals.takeAnNapUserId = GameManager._instance.MyID;
					}
					else if (prevActionCardCat_normal == "CardThief")
					{
						
						// When isFoundAnyRejectorCard is true, the timer starts and
						// cardStollenReceiver waits Globals.TotalAdditionalTime. Otherwise it runs
						// at once.
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
							Invoke("cardStollenReceiver", Globals.TotalAdditionalTime);
						}
						else
						{
							cardStollenReceiver();
						}
						
					}
					else if (prevActionCardCat_normal == "HandExchanger")
					{
						Debug.Log("MoveHandExchanger calling 6");
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
							Invoke("handExchangerForSender", Globals.TotalAdditionalTime);
						}
						else
						{
							handExchangerForSender();
						}
					}
					else if (prevActionCardCat_normal == "ConfiscationDeal")
					{
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
							// The deal is the card player's to run (its client restarts it). Here,
							// on the target's client, no deal is pending, so ConfiscationDeal opens
							// nothing and the isX flag stays off: it would offer this player the
							// opponent's cards.
							Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
						}
						else
						{
							ConfiscationDeal();
						}
						// The flag is cleared on this client whichever path ran above.
						GameManager._instance.isConfiscation = false;
					}
					else if (prevActionCardCat_normal == "SlyDeal")
					{
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
							Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
						}
						else
						{
							ConfiscationDeal();
						}
						GameManager._instance.isSly = false;
					}
					else if (prevActionCardCat_normal == "PowerfulSlyDeal")
					{
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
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
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
							Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
						}
						else
						{
							ConfiscationDeal();
						}
						GameManager._instance.isJokerDeal = false;
					}
					else if (prevActionCardCat_normal == "DealBreaker")
					{
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
							Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
						}
						else
						{
							ConfiscationDeal();
						}
						GameManager._instance.isDealBreaker = false;
					}
					else if (prevActionCardCat_normal == "MerchantDeal")
					{
						// MerchantDeal is only cancelled on the target's side; the sender's client
						// reschedules it in the last block.
						CancelInvoke("MerchantDeal");
						GameManager._instance.isMerchantDeal = false;
					}
					else if (prevActionCardCat_normal == "ForcedDeal")
					{
						bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
						if (isfoundRejectorCardResult)
						{
							GameManager._instance.userGameTimerForRent();
							Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
						}
						else
						{
							ConfiscationDeal();
						}
						GameManager._instance.isForcedDeal = false;
					}
				}
				else
				{
					// The local seat matches the card player's short name, so any scheduled deal
					// or reveal for this seat is cancelled and its flag cleared.
					if (prevActionCardCat_normal == "ConfiscationDeal")
					{
						CancelInvoke("ConfiscationDeal");
						GameManager._instance.isConfiscation = false;
					}
					else if (prevActionCardCat_normal == "SlyDeal")
					{
						CancelInvoke("ConfiscationDeal");
						GameManager._instance.isSly = false;
					}
					else if (prevActionCardCat_normal == "PowerfulSlyDeal")
					{
						CancelInvoke("ConfiscationDeal");
						GameManager._instance.isPowerfulSly = false;
					}
					else if (prevActionCardCat_normal == "JokerDeal")
					{
						CancelInvoke("ConfiscationDeal");
						GameManager._instance.isJokerDeal = false;
					}
					else if (prevActionCardCat_normal == "DealBreaker")
					{
						CancelInvoke("ConfiscationDeal");
						GameManager._instance.isDealBreaker = false;
					}
					else if (prevActionCardCat_normal == "ForcedDeal")
					{
						CancelInvoke("ConfiscationDeal");
						GameManager._instance.isForcedDeal = false;
					}
					else if (prevActionCardCat_normal == "RevealTheHidden")
					{
						CancelInvoke("revealTheHiddenCards");
					}
				}

				// The message box is stretched to fill GameManager.msgBox by zeroing both
				// RectTransform offsets.
				GameObject msgBoxPrefab;

				msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
				msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);

				msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
				msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
				msgBoxPrefab.transform.localScale = new Vector3(1, 1, 1);
				// The counter-card prompts are checked in a fixed order: PowerfulNo first,
				// NoProperties only when checkForNoPropertiesApplicable returns true, then
				// JustSayNo.
				if (!noCancel)
				{
					GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);

					bool noPropertyCheckSelf = checkForNoPropertiesApplicable();
					if (noPropertyCheckSelf)
					{
						GameManager._instance.CheckForNoTypeCards("NoProperties", true);
					}
					GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
				}
				else
				{
					// The local flag is reset after being read.
					noCancel = false;
				}

				// The Arabic text goes through MyArabicFixer.Fix before it is shown. The English
				// message names the sender through getPlayerName.
				if (Globals.languageChoosen == "Arabic")
				{
					msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'بالمشمش' ضدك." ));
				}
				else
				{
					msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed Just Say No card.");

				}
			}

		}

		// When the card player has several targets, each payer gets a button. A rentPayerList
		// entry such as "P3" becomes "Player3", and the button at the same index as the playerArr
		// object named "Player3" is shown, so the button array follows playerArr order.
		if ((rentTaker == GameManager._instance.MyID) && (receiver.Count > 1))
		{

			Debug.Log("rentTaker == GameManager._instance.MyID && receiver.Count > 1");
			justSayNo_PowerfulNo_panel.SetActive(true);

			for (int i = 0; i < rentPayerList.Count; i++)
			{
				string tempStr = rentPayerList[i];
				string tempStr_playerNum = "Player" + tempStr.Substring(tempStr.Length - 1); 

				for(int j=0;j<GameManager._instance.playerArr.Count;j++)
				{
					if( GameManager._instance.playerArr[j].name == tempStr_playerNum )
						justSayNo_PowerfulNo_button[j].SetActive(true);
				}
			}
		}

		// rentTaker is compared with MyID and sender as whole strings here, not by seat digit. The
		// card player was countered by someone else, so its own pending follow-up is cancelled.
		if ((rentTaker == GameManager._instance.MyID) && (rentTaker != sender))
		{

			Debug.Log("rentTaker == GameManager._instance.MyID && rentTaker != sender");

			if (prevActionCardCat_normal == "CardThief")
			{
				CancelInvoke("cardStollenSender");
			}
			else if (prevActionCardCat_normal == "RevealTheHidden")
			{
				CancelInvoke("revealTheHiddenCards");
			}
			else if (prevActionCardCat_normal == "HandExchanger")
			{
				Debug.Log("MoveHandExchanger calling 2");
				CancelInvoke("handExchangerForSender");
				CancelInvoke("handExchange_cardChanged");
			}
			else if (prevActionCardCat_normal == "ConfiscationDeal")
			{
				CancelInvoke("ConfiscationDeal");
				GameManager._instance.isConfiscation = false;
			}
			else if (prevActionCardCat_normal == "SlyDeal")
			{
				CancelInvoke("ConfiscationDeal");
				GameManager._instance.isSly = false;
			}
			else if (prevActionCardCat_normal == "PowerfulSlyDeal")
			{
				CancelInvoke("ConfiscationDeal");
				GameManager._instance.isPowerfulSly = false;
			}
			else if (prevActionCardCat_normal == "JokerDeal")
			{
				CancelInvoke("ConfiscationDeal");
				GameManager._instance.isJokerDeal = false;
			}
			else if (prevActionCardCat_normal == "DealBreaker")
			{
				CancelInvoke("ConfiscationDeal");
				GameManager._instance.isDealBreaker = false;
			}
			else if (prevActionCardCat_normal == "ForcedDeal")
			{
				CancelInvoke("ConfiscationDeal");
				GameManager._instance.isForcedDeal = false;
			}
		}

		// The sender equals rentTaker, so the card player has answered the counter and its action
		// goes ahead on this client.
		if ((rentTaker == GameManager._instance.MyID) && (rentTaker == sender))
		{
			Debug.Log("rentTaker == GameManager._instance.MyID && rentTaker == sender");

			if (prevActionCardCat_normal == "CardThief")
			{
				cardStollenSender();
			}
			else if (prevActionCardCat_normal == "RevealTheHidden")
			{
				revealTheHiddenCards();
			}
			else if (prevActionCardCat_normal == "HandExchanger")
			{
				Debug.Log("MoveHandExchanger calling 3");
				handExchangerForSender();
			}
			else if (prevActionCardCat_normal == "ConfiscationDeal")
			{
				// The turn timer is paused, and GameManager's restartTimer is scheduled with the
				// same Globals.TotalAdditionalTime delay as ConfiscationDeal, so both fire
				// together.
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.isConfiscation = true;
			}
			else if (prevActionCardCat_normal == "SlyDeal")
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);

				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.isSly = true;
			}
			else if (prevActionCardCat_normal == "PowerfulSlyDeal")
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);

				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.isPowerfulSly = true;
				GameManager._instance.isJokerDeal = true; // needed as whole set is stolen
			}
			else if (prevActionCardCat_normal == "JokerDeal")
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);

				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				// JokerDeal, DealBreaker and ForcedDeal also show the waiting-for-opponent overlay
				// while the deal is pending.
				GameManager._instance.waitForOpponent.SetActive(true);
				GameManager._instance.isJokerDeal = true;
			}
			else if (prevActionCardCat_normal == "DealBreaker")
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);

                GameManager._instance.waitForOpponent.SetActive(true);
				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.isDealBreaker = true;
			}
			else if (prevActionCardCat_normal == "ForcedDeal")
			{
				GameManager._instance.pauseTimer();
				GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);

                GameManager._instance.waitForOpponent.SetActive(true);
				Invoke("ConfiscationDeal", Globals.TotalAdditionalTime);
				GameManager._instance.isForcedDeal = true;
			}
		}

		// The local player sent this counter from a seat other than the card player's, so anything
		// this client had scheduled as a target is stopped.
		if ((sender == GameManager._instance.MyID) && (rentTaker.Substring(rentTaker.Length - 1) != sender.Substring(sender.Length - 1)))
		{

			Debug.Log("sender == GameManager._instance.MyID && rentTaker != sender");

			if (prevActionCardCat_normal == "CardThief")
			{
				CancelInvoke("cardStollenReceiver");
			}
			else if (prevActionCardCat_normal == "HandExchanger")
			{
				Debug.Log("MoveHandExchanger calling 7");
				CancelInvoke("handExchangerForSender");
			}
			else if (prevActionCardCat_normal == "MonopolyDeal")
			{
				GameManager._instance.isMonopolyFlag = false;
				GameManager._instance.payRentMoneyPanel.SetActive(false);
				CancelInvoke("invokeMyAutoDeductLandCard");
			}
			else if (prevActionCardCat_normal == "YouPayNotMe")
			{
				GameManager._instance.payRentMoneyPanel.SetActive(false);
				CancelInvoke("invokeMyAutoDeductMoneyCard");
				// The pending restartTimer call on GameManager is cancelled before restartTimer is
				// called directly, so it does not run a second time later.
				GameManager._instance.CancelInvoke("restartTimer");
				GameManager._instance.restartTimer();
			}
			else if (prevActionCardCat_normal == "MerchantDeal")
			{
				// isFoundAnyRejectorCard decides whether MerchantDeal waits
				// Globals.TotalAdditionalTime behind the rent timer or runs at once.
				// isMerchantDeal is set true on both paths.
				bool isfoundRejectorCardResult = isFoundAnyRejectorCard(receiver);
				if (isfoundRejectorCardResult)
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


}
