/*
 * Manages action-card play for a card game. It holds the shared state used when playing rent,
 * payment, card-thief, hand-exchange and charity cards, together with the related UI references,
 * and exposes itself through a static instance set in Awake. addCardsToActionPanel clears surplus
 * children from the dummy action area and then hands the card to actionCardPlaced.
 * revertTheActionCardToHand undoes a played action card: it rebuilds the card from its prefab into
 * the next free hand slot, records its index in the local player's card list, destroys the played
 * object, drops the last deck entry and raises the move counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;
using System;
using Firebase;
using Firebase.Database;

public partial class ActionCardsLogicLib : MonoBehaviour
{
    private List<GameObject> playedActionCardList = new List<GameObject>();

    private List<string> opponentRejectorUser = new List<string>();

    public string prevActionCardCat_normal = string.Empty;

    public string rentTaker = string.Empty;

    public List<string> rentPayerList = new List<string>();

    private bool isYouPayNotMePlayed;

    private List<string> youPayNotMeSenderList = new List<string>();

    public Text myDebugText;

    private string youPayNotMeUser = string.Empty;

    private string charityUser = string.Empty;

    private string userName_sender_merchant = string.Empty;

    private string userName_receiver_cardThief = string.Empty;

    private string userName_sender_cardThief = string.Empty;

    private string userName_sender_handExchanger = string.Empty;

    private string userName_receiver_handExchanger = string.Empty;

    public GameObject justSayNo_PowerfulNo_panel;

    public List<GameObject> justSayNo_PowerfulNo_button;

    private bool isYouPayNoMePlayed;

    private bool isYouPayNotMePlayedAgain;

    private int countYouPayNotMe;

    private bool isCharityDoner;

    public string playOnceUser = string.Empty;

    private bool isDoubleRentPlayable;

    private bool isDoubleRentPlayed;

    private bool isForcePaymentPlayable;

    private bool isForcePaymentPlayed;

    private bool isCardThiefPlayed;

    private int cardId_cardThief;

    private int revealUserId;

    public GameObject confirmMsg;

    public Text confirmMsgText;

    private int noOfPlayerPaid;

    private int noOfPlayerHasToBePaid;

    private bool sendtoAllFlag;

    public Text showRentMsg;

    public GameObject selectPropertyCardPanel;

    private GameObject dragCard;

    public GameObject container;

    public GameObject actionTray;

    private int rentAmountPaid;

    private int rentAmountWillPay;

    private int selectedOpponent_TotalMoney;

    private List<string> colorArr = new List<string>();

    public List<GameObject> userList = new List<GameObject>();

    private List<int> rentPayCardList = new List<int>();

    private List<string> selectedOpponentList = new List<string>();

    private List<string> selectedOpponent_PropCard = new List<string>();

    private string placedCardName = string.Empty;

    private List<int> rentAutoDeductCardList = new List<int>();

    private List<int> rentAutoDeductPropertyCardList = new List<int>();

    private List<int> placedActionCards = new List<int>();

    private List<int> propertyCardListForRentOther = new List<int>();

    private GameObject tempCardObj;

    /// <summary>
    /// Static, so one total is shared by every instance and readable without the singleton.
    /// </summary>
    public static int totAmtRent;

    public int excessRentAmount;

    public bool isPause;

    private GameObject tempForcePaymentCard;

    public List<Cards> tempCardList = new List<Cards>();

    /// <summary>
    /// Assigned in Awake, so it is null until an instance has woken, and the instance that wakes
    /// last replaces any earlier one.
    /// </summary>
    public static ActionCardsLogicLib _instance;

    private void Awake()
    {
        ActionCardsLogicLib._instance = this;
    }

    public void addCardsToActionPanel(GameObject cardObj, string cardType)
    {
        int childCount = GameManager._instance.actionCardAreaDummy.transform.childCount;
        // Starts at 4, so the first four children are always kept. With 6 children, indices 4 and
        // 5 are destroyed. Unity's Destroy takes effect at the end of the frame, so childCount and
        // GetChild indices stay stable while this loop runs.
        for (int i = 4; i < childCount; i++)
        {
            Debug.Log("HHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHH>>" + GameManager._instance.actionCardAreaDummy.transform.GetChild(i));
            Destroy(GameManager._instance.actionCardAreaDummy.transform.GetChild(i).gameObject);
        }
        // Cleared before actionCardPlaced runs, so no earlier card object carries over into the
        // new placement.
        this.tempCardObj = null;
        this.actionCardPlaced(cardObj, cardType);
    }

    public void revertTheActionCardToHand(GameObject cardObjPlayed)
    {
        GameObject newCardObj = null;
        // Read before the new card is added, so it indexes the next free holder. With 3 cards in
        // hand, the card goes to myCardsPosHolder[3]. myCardsPosHolder needs more than count
        // entries.
        int count = GameManager._instance.myHandsCards.Count;
        // The prefab name is looked up in totalPrefabCardArr by the played card's indexId and
        // loaded from Resources under myprefab/cards.
        newCardObj = (Resources.Load(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[cardObjPlayed.GetComponent<Cards>().indexId])) as GameObject);
        // Instantiates a scene copy, so the loaded Resources asset itself is never placed or
        // changed.
        newCardObj = Instantiate(newCardObj);
        newCardObj.GetComponent<Cards>().IndexId = cardObjPlayed.GetComponent<Cards>().indexId;
        // The rotate button exists only on some cards, so it is re-enabled only when present.
        if (newCardObj.GetComponent<Cards>().dualCardRotateBtn != null)
        {
            newCardObj.GetComponent<Cards>().dualCardRotateBtn.SetActive(true);
        }
        GameManager._instance.myHandsCards.Add(newCardObj);
        newCardObj.transform.position = new Vector3(GameManager._instance.myCardsPosHolder[count].transform.position.x, GameManager._instance.myCardsPosHolder[count].transform.position.y, GameManager._instance.myCardsPosHolder[count].transform.position.z);
        // Position is set first and the parent second. localScale is then reset to one so the
        // holder's scale does not shrink or grow the card.
        newCardObj.transform.SetParent(GameManager._instance.myCardsPosHolder[count].transform);
        newCardObj.transform.localScale = Vector3.one;
        GameManager._instance.refreshCardPosition();
        // MyID picks which per-player index list gets the card back. Any ID other than P1–P5
        // updates no list.
        if (GameManager._instance.MyID == "P1")
        {
            GameManager._instance.user1.Add(cardObjPlayed.GetComponent<Cards>().indexId);
        }
        else if (GameManager._instance.MyID == "P2")
        {
            GameManager._instance.user2.Add(cardObjPlayed.GetComponent<Cards>().indexId);
        }
        else if (GameManager._instance.MyID == "P3")
        {
            GameManager._instance.user3.Add(cardObjPlayed.GetComponent<Cards>().indexId);
        }
        else if (GameManager._instance.MyID == "P4")
        {
            GameManager._instance.user4.Add(cardObjPlayed.GetComponent<Cards>().indexId);
        }
        else if (GameManager._instance.MyID == "P5")
        {
            GameManager._instance.user5.Add(cardObjPlayed.GetComponent<Cards>().indexId);
        }
        Debug.Log("GGGGGGGGGGGGGGGGGGG >>> revertTheActionCardToHand>>");
        // The played object's indexId has already been read above, before the object is destroyed
        // here.
        Destroy(cardObjPlayed);
        // Removes the last deck entry. If deckCards is empty, RemoveAt(-1) throws
        // ArgumentOutOfRangeException.
        GameManager._instance.deckCards.RemoveAt(GameManager._instance.deckCards.Count - 1);
        // The counter is incremented and its text label is updated to match.
        Globals.tempMoveCount++;
        GameManager._instance.userMoveCountTxt.text = Globals.tempMoveCount.ToString();
    }
}
