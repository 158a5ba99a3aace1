/*
 * Holds the local game table: per-seat hands, bank and property lists, the draw deck, board slot
 * colours, turn timers and the card UI. Cards are encoded as strings
 * "index_angle_colour_kind_slot" (slot is field 4), and most lookups split these strings and read
 * rule data from CardsInfo by card index. Start builds the rule tables, Update waits for two
 * static flags, cardsSuffle deals, placedShuffleCards builds the hand, userGameTimer draws at turn
 * start and runs Countdown, and click_Pass or a timeout returns surplus cards and advances
 * playerTurnCount. indexColorPropertyDictionary (slot to colour) must stay in step with the seat's
 * property strings, and those strings must stay index-parallel with myPropertyCardObjList. Every
 * state change is pushed through the *_firebase singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArabicSupport;
using Firebase.Database;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One scene-wide instance, published through the static _instance in Awake, so other components
/// call it without a reference. Most public fields are Inspector-wired UI objects; the rest are
/// per-seat lists chosen by comparing MyID with "P1" to "P5".
/// </summary>
public class GameManager : MonoBehaviour
{
    #region PUBLIC_VARIABLES
    public Canvas gameCanvas;

    /// <summary>
    /// moneyCardPayerIdListForMarker and moneyCardListForMarkerList are parallel: entry i of the
    /// card list was received from the payer at entry i. Readers find a card index with IndexOf,
    /// then parse the payer id's last character as a 1-based seat that picks the outline colour
    /// from Globals.playerColorR/G/B.
    /// </summary>
    public List<GameObject> moneyCardMarker;
    public List<string> moneyCardPayerIdListForMarker;
    public List<int> moneyCardListForMarkerList;

    /// <summary>
    /// Property counterpart of the money marker lists; propertyCardShifting fills the two lists,
    /// countCards and mySubSetPropertyCardShow read them, and any move that spends a move count
    /// clears them.
    /// </summary>
    public List<GameObject> propertyCardMarker;
    public List<string> cardPayerIdListForMarker;
    public List<int> cardListForMarkerList;

    public GameObject loaderObj;
    public Animator loaderAnim;
    public GameObject property_conatiner;
    public GameObject rentPanel_conatiner;
    public Text leaveMsgTxt;
    public GameObject maximumWaitingTimeMsg;
    public GameObject rejoinWaitingMsg;
    public GameObject rejoinMsg;
    public GameObject rejoinMsgTxt;
    public GameObject loadingAnimationForRejoin;
    public GameObject specialCardChangingPanel;
    public GameObject specialcardObj;

    public GameObject actionCardArea;
    public GameObject actionCardAreaDummy;

    public GameObject cover;
    public GameObject tempShowCardPanel;

    /// <summary>
    /// These opponent panel arrays are indexed by a panel's position in playerArr, not by seat
    /// number.
    /// </summary>
    public GameObject[] opp_propertycard_panelArrow;
    public GameObject[] opp_propertycard_posHolder;
    public Text[] opp_propertycard_count_text;
    public GameObject[] opp_proprtycard_count_bg;

    public GameObject[] opp_moneycard_panelArrow;
    public GameObject[] opp_moneycard_posHolder;
    public Text[] opp_moneycard_count_text;
    public GameObject[] opp_moneycard_count_bg;

    public GameObject[] myproprtycard_count_bg;
    public Text[] my_propertycard_count_text;
    public List<GameObject> myPropertyCardObjList;
    public GameObject[] my_moneycard_posHolder;
    public Text[] my_moneycard_count_text;
    public GameObject[] my_moneycard_count_bg;
    public Text myTotalMoneyTxt;

    public GameObject opp_propertycard_panel;
    public GameObject opp_moneycard_panel;
    public GameObject my_moneycard_panel;

    /// <summary>
    /// Hand slot i holds myHandsCards[i]; refreshCardPosition reparents by index, so this array
    /// must be at least as long as the largest hand.
    /// </summary>
    public GameObject[] myCardsPosHolder;

    /// <summary>
    /// Five tween proxies animated by PlaceMyCards; dummyDeckCard[i] flies to hand slot i and is
    /// hidden when it lands.
    /// </summary>
    public GameObject[] dummyDeckCard;

    /// <summary>
    /// Board slots; Start creates one dictionary key per entry, so its Length fixes how many
    /// property slots exist.
    /// </summary>
    public GameObject[] myPropertyCardHolder;
    /// <summary>
    /// Opponent panels; setPlayerSequence renames them "PlayerN", and several methods read the last
    /// character of the name as the seat number.
    /// </summary>
    public List<GameObject> playerArr;
    public List<string> playerNameList;
    public List<string> playerUIDList;
    /// <summary>
    /// Seat ids in turn order; playerTurnCount is a 1-based index into this list.
    /// </summary>
    public List<string> playerIdList;
    public List<Vector3> pos;
    public GameObject passButton;
    public GameObject forceDealPanel;
    public GameObject forceDealPanelGameObjectPosition;

    /// <summary>
    /// Card indices into PrefabRef's card array; index 0 is the top of the deck, and returned cards
    /// go to the end.
    /// </summary>
    public List<int> deckCards;
    /// <summary>
    /// Names parallel to deckCards, filled only while dealing in cardsSuffle.
    /// </summary>
    public List<string> deckCards_name;

    /// <summary>
    /// Hand card indices for seats P1 to P5; each device writes only the list picked by its own
    /// MyID.
    /// </summary>
    public List<int> user1;
    public List<int> user2;
    public List<int> user3;
    public List<int> user4;
    public List<int> user5;

    /// <summary>
    /// Bank entries per seat, written by addToBank as "index_angle_colour_money_n".
    /// </summary>
    public List<string> user1_moneyCards;
    public List<string> user2_moneyCards;
    public List<string> user3_moneyCards;
    public List<string> user4_moneyCards;
    public List<string> user5_moneyCards;

    /// <summary>
    /// Property entries per seat as "index_angle_colour_kind_slot"; field 2 is a colour name, "all"
    /// or "Bonus", field 4 the board slot.
    /// </summary>
    public List<string> user1_propertyCards;
    public List<string> user2_propertyCards;
    public List<string> user3_propertyCards;
    public List<string> user4_propertyCards;
    public List<string> user5_propertyCards;

    public List<int> user1_propertyCardsPos;
    public List<int> user2_propertyCardsPos;
    public List<int> user3_propertyCardsPos;
    public List<int> user4_propertyCardsPos;
    public List<int> user5_propertyCardsPos;

    public List<int> user1_moneyCardsPos;
    public List<int> user2_moneyCardsPos;
    public List<int> user3_moneyCardsPos;
    public List<int> user4_moneyCardsPos;
    public List<int> user5_moneyCardsPos;

    public GameObject[] subSetCardsPanel;
    public GameObject[] subSetCardPosHolder;
    GameObject[] TempSubSetCardPosHolder;
    public GameObject tempSubSetCardsPanel;

    public GameObject subSet_container;
    public GameObject posHolder;

    public GameObject msgBox;
    public GameObject payRentMoneyPanel;
    public GameObject rentPanel;
    public Text rentPanelTxt;
    public GameObject rentConfirmPanel;
    public GameObject wildPropertyCardPanel;

    public GameObject propertyHitArea;
    public GameObject MyHandsHitArea;

    /// <summary>
    /// Set at the start of a turn and cleared once two cards are drawn or the hand exceeds ten.
    /// </summary>
    public bool isCardDrag = false;
    public bool isPlay = false;
    public bool isRentFlag = false;
    public bool isMonopolyFlag = false;
    public bool isDeckCardDraggable = false;

    /// <summary>
    /// Action modes; populatePropertyCardPopup and the level-one and level-two panels read them to
    /// decide which card buttons to show. hidePanel and cardsReturnToDeck clear them.
    /// </summary>
    public bool isConfiscation = false;
    public bool isSly = false;
    public bool isPowerfulSly = false;
    public bool isJokerDeal = false;
    public bool isDealBreaker = false;
    public bool isMerchantDeal = false;
    public bool isForcedDeal = false;
    public bool isNoProperties = false;

    /// <summary>
    /// Deck draws this turn; userGameTimer seeds it so that it reaches exactly 2 after a full draw,
    /// which gates the move broadcast.
    /// </summary>
    public int deckCardCount = 0;
    /// <summary>
    /// Seconds left in the turn; the two-card draw in userGameTimer only happens while it still
    /// equals Globals.TotalTimeLeft.
    /// </summary>
    public float timeLeft;
    public float timeLeftRent;

    public GameObject[] totalCardArr;
    int totalCards;
    /// <summary>
    /// Shuffled permutation of 0..totalCards-1 built by cardsSuffle.
    /// </summary>
    int[] totalcardIdIndexAfterSuffle;

    public Text timerTxt;
    bool isTimerTxtColorFlag = false;

    /// <summary>
    /// Hand card objects; list order is hand slot order.
    /// </summary>
    public List<GameObject> myHandsCards;
    public static GameManager _instance;

    public List<GameObject> Cards;
    public Dictionary<string, int> ScoreBoard;

    /// <summary>
    /// Raised by other code and polled once per frame in Update; each is cleared as soon as its
    /// branch runs.
    /// </summary>
    public static bool GameStarted = false;
    public static bool SuffleCardEvent = false;
    public int total_cards = 0;

    public GameObject userComment;
    public Text userCommentTxt;

    public GameObject currentTappedDualCard;
    public Text userMoveCountTxt;

    public bool isReturnFlag;
    JsonData jsonGameTxt;
    JsonData jsonData;
    public Text gameOverDesc;
    public Text gameOverSubHeading;
    public GameObject gameOverPanel;
    public GameObject quitGamePanel;
    public GameObject passForAction;
    /// <summary>
    /// Seconds spent with no moves left; Countdown passes automatically once it exceeds
    /// needToWaitAfterMoves.
    /// </summary>
    public int autoPass;

    public GameObject textParentPrefab;

    public GameObject moveUpdateTxtParent;

    public List<GameObject> updateTxtObjects;

    public List<GameObject> dummyUpdateTxtObjects;

    public GameObject waitForOpponent;

    /// <summary>
    /// ArrayList of Hashtables parsed from the cardsJson resource, indexed by card index; keys read
    /// here are "cardName", "colorId", "moneyValue", "eachCardValue" and "CardValue".
    /// </summary>
    public ArrayList CardsInfo
    {
        get { return _cardsInfo; }
    }
    #endregion

    #region PRIVATE_VARIABLES
    ArrayList _cardsInfo;
    int specialCounterForYPNM = 0; //YPNM means YouPayNotMe
    #endregion

    #region PUBLIC_FUNCTION

    /// <summary>
    /// Alias of the current seat's bank list, assigned in addToBank.
    /// </summary>
    public List<string> userMoneyCardList = new List<string>();
    public List<string> userPropertyCardList = new List<string>();
    /// <summary>
    /// Board slot to colour: string.Empty means free, "all" means only multicolour cards, otherwise
    /// a colour name. Keys 0..n-1 are inserted in order, so ElementAt(i) has key i throughout.
    /// </summary>
    public Dictionary<int, string> indexColorPropertyDictionary = new Dictionary<int, string>();
    /// <summary>
    /// The list last shown by showCardPanel_level1; showCardPanel_level2 filters it.
    /// </summary>
    public List<string> subSetCardsArr = new List<string>();
    /// <summary>
    /// Scratch map of money value to card count, refilled by countCards.
    /// </summary>
    Dictionary<string, int> cardsDic = new Dictionary<string, int>();
    /// <summary>
    /// "Property" or "Money", set by the opponent panel buttons; showCardPanel_level2 filters by
    /// it.
    /// </summary>
    private string pressBtnType = string.Empty;
    /// <summary>
    /// 1-based turn index into playerIdList.
    /// </summary>
    public int playerTurnCount = 1;
    public List<string> dealBreakerCards = new List<string>();
    public string confiscationId = string.Empty;
    public string powerfulSlyId = string.Empty;
    public string slyId = string.Empty;
    public string jokerDealId = string.Empty;
    public string dealBreakerId = string.Empty;
    public string merchantDealId = string.Empty;
    public string forcedDealId = string.Empty;
    /// <summary>
    /// This device's seat as "P1".."P5"; setPlayerSequence parses its last character as the seat
    /// number.
    /// </summary>
    public string MyID = string.Empty;
    public string playerIds = string.Empty;
    public string CardTakenFromOpponentId = string.Empty;

    public static string MyDuplicateID = string.Empty;
    /// <summary>
    /// Cards needed to complete a set of each colour; "all" is 100 so a slot of multicolour cards
    /// alone is never a complete set.
    /// </summary>
    public Dictionary<string, int> colorSetDic = new Dictionary<string, int>();

    /// <summary>
    /// Rent by card count: list index is count minus one, so green with two cards gives 4.
    /// </summary>
    public Dictionary<string, List<int>> cardColorCountRent = new Dictionary<string, List<int>>();

    public int zoomedId = -1;
    /// <summary>
    /// With autoPass compared by "&gt;", five means the sixth idle second triggers the automatic
    /// pass.
    /// </summary>
    public int needToWaitAfterMoves = 5;
    #endregion

    #region UNITY_FUNTIONS
    void Awake()
    {
        // Set before any Start runs, so other components can use _instance from their own Start.
        _instance = this; //returns GameManager singleton instance
    }

    // Use this for initialization
    public void Start()
    {
        // Keeps the device awake during long turns.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // One empty entry per board slot, keys 0..n-1.
        for (int ite = 0; ite < myPropertyCardHolder.Length; ite++)
        {
            indexColorPropertyDictionary.Add(ite, string.Empty);
        }
        // Set sizes by colour; e.g. brown completes at 2 cards, green at 3, darkgreen at 4.
        colorSetDic.Add("brown", 2);
        colorSetDic.Add("darkgreen", 4);
        colorSetDic.Add("green", 3);
        colorSetDic.Add("lightblue", 3);
        colorSetDic.Add("orange", 3);
        colorSetDic.Add("pink", 3);
        colorSetDic.Add("red", 3);
        colorSetDic.Add("violet", 2);
        colorSetDic.Add("yellow", 3);
        colorSetDic.Add("darkblue", 2);
        colorSetDic.Add("purple", 3);
        colorSetDic.Add("all", 100);

        // e.g. red with three cards reads index 2, giving 6.
        cardColorCountRent.Add("brown", new List<int> { 1, 2 });
        cardColorCountRent.Add("darkgreen", new List<int> { 1, 2, 3, 4 });
        cardColorCountRent.Add("green", new List<int> { 2, 4, 7 });
        cardColorCountRent.Add("lightblue", new List<int> { 1, 2, 3 });
        cardColorCountRent.Add("orange", new List<int> { 1, 3, 5 });
        cardColorCountRent.Add("pink", new List<int> { 1, 2, 3 });
        cardColorCountRent.Add("red", new List<int> { 2, 3, 6 });
        cardColorCountRent.Add("violet", new List<int> { 1, 2 });
        cardColorCountRent.Add("yellow", new List<int> { 2, 4, 6 });
        cardColorCountRent.Add("darkblue", new List<int> { 3, 8 });
        cardColorCountRent.Add("purple", new List<int> { 1, 2, 4 });


        // Card indices range over 0..totalCards-1 for the shuffle.
        totalCards = PrefabRef._instance.totalPrefabCardArr.Count;
        currentTappedDualCard = null;
        // Three moves per turn; tempMoveCount is the running allowance that each play decrements.
        Globals.tempMoveCount = 0;
        Globals.moveCount = 3;
        Globals.tempMoveCount = Globals.moveCount;
        Globals.isTempGamePause = false;
        timeLeft = Globals.TotalTimeLeft;

        // CardsInfo must be loaded before any placement or valuation runs.
        initPrefab();
    }

    /// <summary>
    /// Parses the text resource "cardsJson" into the rule table behind CardsInfo; Resources.Load
    /// returns null when the asset is missing, and reading .text then throws.
    /// </summary>
    private void initPrefab()
    {
        var jsonText = Resources.Load<TextAsset>("cardsJson");
        _cardsInfo = MiniJsonExtensions.arrayListFromJson(jsonText.text);
    }

    /// <summary>
    /// Polls the static start flags every frame until placedShuffleCards sets Globals.isNewGame;
    /// each branch clears its flag first, so it runs once per raise.
    /// </summary>
    public void Update()
    {
        if (!Globals.isNewGame)
        {
            if (GameStarted)
            {
                Debug.Log("--- game start fist logic");

                // Resets the timestamp and cancels Home's pending "CancelGame" invoke, since a
                // match was found.
                Globals.mytimestamp = 0;

                Home._instance.CancelInvoke("CancelGame");

                Sounds._instance.stopMusic();
                Sounds._instance.gamePlayMusic();
                GameStarted = false;
                Home._instance.playCoinDeductAnim();
                // Lays out the opponent panels and seat order before any cards arrive.
                showPlayers(Globals.playerOption);
                UIHandlerFirebase.CALL_FIRE_BASE = true;
                MatchMaking_firebase._instance.stopCallGameEnd();
                _instance.gameOverPanel.SetActive(false);
            }

            if (SuffleCardEvent)
            {
                Debug.Log("--- game start second logic");

                SuffleCardEvent = false;

                // Builds the GAME_START request for the server.
                var obj = new MiniJsonObject();

                var playerIDSTR = string.Empty;

                // Joins all player uids with commas; the Substring below strips the trailing
                // comma, e.g. "a,b," becomes "a,b". An empty uid list would make the length -1 and
                // throw.
                for (int i = 0; i < MatchMaking_firebase._instance.playerUIds.Count; i++)
                {
                    playerIDSTR = playerIDSTR + MatchMaking_firebase._instance.playerUIds[i] + ",";
                }

                playerIDSTR = playerIDSTR.Substring(0, playerIDSTR.Length - 1);

                obj.AddField("type", "GAME_START");
                obj.AddField("subCatId", Home._instance.gameSubCatId);
                obj.AddField("PlayerID", playerIDSTR);
                obj.AddField("accessToken", Globals.accessToken);
                obj.AddField("userId", Globals.uid);
                obj.AddField("catId", GameParameters._gameParameterInstance.parentCatId);

                Debug.Log(obj.ToString());

                // The reply arrives in GameStartedApiCall, which stores the game id used later by
                // GAME_END.
                SocketManager.Send(obj, GameStartedApiCall);

                // Marks this device as the dealer; cardTakeFromDeck_firstTime only draws on the
                // dealer, and click_Pass clears it.
                Globals.isShuffleUser = true;

                // Dealing runs two seconds later; the Firebase nodes below are created immediately
                // in this frame, before the deal writes into them.
                Invoke("cardsSuffle", 2);
                GameData_firebase._instance.AddGameDataToFirebase();
                CurrentPlayer_firebase._instance.AddCurrentPlayerToFirebase();
                PlayerData_firebase._instance.AddPlayerDataToFirebase();
                ActioncardData_firebase._instance.AddActioncardDataToFirebase();
                ActioncardSendData_firebase._instance.ActioncardSendDataToFirebase();
                EvPlayerLeave_firebase._instance.AddPlayerLeaveDataToFirebase();
                ConfiscationPropertyCardDetailsEvent._instance.AddConfiscationEvtToFirebase();
                EvUserMoveDetail_firbase._instance.AddEvUserMoveDetailToFirebase();
                ForceDealDetailsEvent_firebase._instance.AddForceDealDetailsEventToFirebase();
                LockPlayer_firebase._instance.initLockPlayerIdToFirebase();
                UIHandlerFirebase.CALL_FIRE_BASE = true;


                _instance.gameOverPanel.SetActive(false);
            }
        }
    }

    #endregion

    #region SERVER_FUNTIONS






    /// <summary>
    /// Only errorcode "0" is accepted; the game id from data.gameId becomes Globals.currentGameId,
    /// needed later by setGameStatus.
    /// </summary>
    private void GameStartedApiCall(MiniJsonObject msgObj, bool isError)
    {
        if (isError)
        {
            Debug.Log("--- GameStartedApiCall error: ");
        }
        else
        {
            Debug.Log("GameStartApiCall msg: " + msgObj.ToString());
            if (msgObj.GetField("errorcode", string.Empty) == "0")
            {
                Globals.currentGameId = msgObj.GetJsonObject("data", true).GetField("gameId", string.Empty);
            }
        }
    }


    #endregion


    #region CARD_MANAGEMENT_FUNCTIONS

    /** Shuffles the Card one by one from array totalCards */
    public void cardsSuffle()
    {

        // Rejection sampling: each draw repeats until it finds a card index not already placed in
        // an earlier slot, so the result is a permutation of 0..totalCards-1. The loop runs until
        // the draw is not a duplicate. Draws get
        // slower near the end, when few unused indices are left.
        totalcardIdIndexAfterSuffle = new int[totalCards];
        // Cleared here but never filled in this file.
        totalCardArr = new GameObject[totalCards];
        for (int ite = 0; ite < totalCards; ite++)
        {
            int randIndex;
            bool isNewIndex;
            do
            {
                randIndex = UnityEngine.Random.Range(0, totalCards);

                isNewIndex = true;
                for (int ite2 = 0; ite2 < ite; ite2++)
                {
                    if (randIndex == totalcardIdIndexAfterSuffle[ite2])
                    {
                        isNewIndex = false;
                        break;
                    }
                }
            }
            while (!isNewIndex);
            totalcardIdIndexAfterSuffle[ite] = randIndex;
        }

        // Deals five cards per seat in seat order from the permutation: seat 1 gets entries 0..4,
        // seat 2 5..9, and so on, so with three players cnt_ ends at 15. Seats beyond the fifth
        // consume five entries but store them nowhere.
        int cnt_ = 0;
        for (int ite = 0; ite < MatchMaking_firebase._instance.MaxPlayers; ite++)
        {
            for (int ite2 = 0; ite2 < 5; ite2++)
            {
                if (ite == 0)
                {
                    user1.Add(totalcardIdIndexAfterSuffle[cnt_]);
                }
                else if (ite == 1)
                {
                    user2.Add(totalcardIdIndexAfterSuffle[cnt_]);
                }
                else if (ite == 2)
                {
                    user3.Add(totalcardIdIndexAfterSuffle[cnt_]);
                }
                else if (ite == 3)
                {
                    user4.Add(totalcardIdIndexAfterSuffle[cnt_]);
                }
                else if (ite == 4)
                {
                    user5.Add(totalcardIdIndexAfterSuffle[cnt_]);
                }

                cnt_++;
            }
        }

        // Everything after the dealt cards becomes the deck, top first.
        for (int ite = cnt_; ite < totalcardIdIndexAfterSuffle.Length; ite++)
        {
            deckCards.Add(totalcardIdIndexAfterSuffle[ite]);
            deckCards_name.Add(PrefabRef._instance.totalPrefabCardArr[totalcardIdIndexAfterSuffle[ite]]);
        }
        Debug.Log("========SuffleCardEvent=========SuffleCardEvent====");

        Deck_firebase._instance.changeDeckToFirebase(-1);    // 덱 자료 추가
        PlayerData_firebase._instance.changePlayerDataToFirebase("all");    //플레이어에게 분배된 카드도 추가
    }

    /// <summary>
    /// Builds this seat's five hand objects from card indices, one per hand slot, hidden until
    /// PlaceMyCards' tween reveals them. The array must have at least five entries, because
    /// PlaceMyCards reads pos[0..4].
    /// </summary>
    public void placedShuffleCards(int[] cardsArr)
    {
        Debug.Log("++++++++++++++++++++++++++CALL placedShuffleCards");
        Sounds._instance.cardShuffleEffect();
        // Clears only the list; objects from an earlier hand are not destroyed here.
        myHandsCards.Clear();
        GameObject cardObj = null;
        for (int ite = 0; ite < cardsArr.Length; ite++)
        {
            UnityEngine.Object prefab = Resources.Load("myprefab/cards/" + PrefabRef._instance.totalPrefabCardArr[cardsArr[ite]]);
            cardObj = Instantiate(prefab) as GameObject;
            // IndexId links the object to its rule entry and to the seat list.
            cardObj.GetComponent<Cards>().IndexId = cardsArr[ite];
            if (cardObj.GetComponent<Cards>().dualCardRotateBtn != null)
            {
                cardObj.GetComponent<Cards>().dualCardRotateBtn.SetActive(true);
            }
            myHandsCards.Add(cardObj);
            cardObj.transform.position = new Vector3(myCardsPosHolder[ite].transform.position.x, myCardsPosHolder[ite].transform.position.y, myCardsPosHolder[ite].transform.position.z);
            cardObj.transform.SetParent(myCardsPosHolder[ite].transform);
            cardObj.transform.localScale = Vector3.one;

            // Shown again by placeMyCardsOnComplete when the matching dummy card lands.
            myHandsCards[ite].SetActive(false);
        }
        PlaceMyCards(0.15f, 0.1f);
        // Stops Update from polling the start flags.
        Globals.isNewGame = true;
        Debug.Log("Transaction complete.>>  UIHandlerFirebase.CALL_FIRE_BASE >>" + UIHandlerFirebase.CALL_FIRE_BASE);
        // The dealer's first two draws wait until the deal tween has mostly finished.
        Invoke("cardTakeFromDeck_firstTime", 0.8f);
    }

    /// <summary>
    /// On the dealer only, draws the two turn-start cards and pushes hand and deck. Both draws
    /// target slot 5, but refreshCardPosition inside each draw re-lays the hand by list order.
    /// </summary>
    void cardTakeFromDeck_firstTime()
    {
        if (Globals.isShuffleUser)
        {
            for (int ite = 0; ite < 2; ite++)
            {
                cardTakeFromDeck(5);
            }

            PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");
            Deck_firebase._instance.changeDeckToFirebase(2);
        }
    }

    /// <summary>
    /// Hides every panel, then shows one per opponent with winSetCount LEDs lit; setPlayerSequence
    /// receives opponents plus one, e.g. "1on2" shows two panels and orders three seats.
    /// </summary>
    public void showPlayers(string noOfPlayerOpt)
    {
        for (int i = 0; i < playerArr.Count; i++)
        {
            playerArr[i].SetActive(false);
        }
        if (noOfPlayerOpt == "1on1")
        {
            for (int i = 0; i < 1; i++)
            {
                playerArr[i].SetActive(true);
                for (int j = 0; j < Globals.winSetCount; j++)
                {
                    playerArr[i].GetComponent<PlayerPanel>().ledLightList[j].SetActive(true);
                }
            }
            setPlayerSequence(2);
        }
        else if (noOfPlayerOpt == "1on2")
        {
            for (int i = 0; i < 2; i++)
            {
                playerArr[i].SetActive(true);
                for (int j = 0; j < Globals.winSetCount; j++)
                {
                    playerArr[i].GetComponent<PlayerPanel>().ledLightList[j].SetActive(true);
                }
            }
            setPlayerSequence(3);
        }
        else if (noOfPlayerOpt == "1on3")
        {
            for (int i = 0; i < 3; i++)
            {
                playerArr[i].SetActive(true);
                for (int j = 0; j < Globals.winSetCount; j++)
                {
                    playerArr[i].GetComponent<PlayerPanel>().ledLightList[j].SetActive(true);
                }
            }
            setPlayerSequence(4);
        }
        else if (noOfPlayerOpt == "1on4")
        {
            // "1on4" shows every panel in playerArr.
            for (int i = 0; i < playerArr.Count; i++)
            {
                playerArr[i].SetActive(true);
                for (int j = 0; j < Globals.winSetCount; j++)
                {
                    playerArr[i].GetComponent<PlayerPanel>().ledLightList[j].SetActive(true);
                }
            }
            setPlayerSequence(5);
        }
    }

    /// <summary>
    /// Orders opponents clockwise from this seat: seats after mine, then seats before it. For MyID
    /// "P2" and four seats, left is "1", right is "3,4", giving "3,4,1", so panel 0 becomes
    /// Player3.
    /// </summary>
    void setPlayerSequence(int playerCount)
    {
        // Only the last character counts, so seat numbers are single digits.
        string splitStr = MyID.Substring(MyID.Length - 1);
        string ArrLeft = string.Empty;
        string ArrRight = string.Empty;
        string idsInOrder = string.Empty;
        for (int ite = 1; ite <= playerCount; ite++)
        {
            if (ite < int.Parse(splitStr))
            {
                if (ArrLeft != string.Empty)
                {
                    ArrLeft += ",";
                }
                ArrLeft += ite.ToString(); ;
            }
            if (ite > int.Parse(splitStr))
            {
                if (ArrRight != string.Empty)
                {
                    ArrRight += ",";
                }
                ArrRight += ite.ToString();
            }
        }
        if (ArrRight == string.Empty)
        {
            idsInOrder = ArrLeft;
        }
        else if (ArrLeft == string.Empty)
        {
            idsInOrder = ArrRight;
        }
        else
        {
            idsInOrder = ArrRight + "," + ArrLeft;
        }

        List<string> myList = new List<string>(idsInOrder.Split(','));

        PlayerPanel tempPerfab_playerPanel = null;
        // Comma-joined player names, without a trailing comma.
        playerIds = string.Empty;
        for (int ite = 0; ite < playerNameList.Count; ite++)
        {
            if (ite == playerNameList.Count - 1)
            {
                playerIds += playerNameList[ite];
            }
            else
            {
                playerIds = playerIds + playerNameList[ite] + ",";
            }
        }

        // Panel ite2 takes seat N from the order list: name "PlayerN", id "PN", name and highlight
        // colour from the 0-based tables at N-1.
        for (int ite2 = 0; ite2 < myList.Count; ite2++)
        {
            playerArr[ite2].name = "Player" + myList[ite2];
            playerArr[ite2].GetComponent<PlayerPanel>().playerId = "P" + myList[ite2];

            var name = playerNameList[int.Parse(myList[ite2]) - 1];
            playerArr[ite2].GetComponent<PlayerPanel>().playerName.text = name;
            playerArr[ite2].GetComponent<PlayerPanel>().highLightObj.color = new Color32(Globals.playerColorR[int.Parse(myList[ite2]) - 1], Globals.playerColorG[int.Parse(myList[ite2]) - 1], Globals.playerColorB[int.Parse(myList[ite2]) - 1], 255);
            playerArr[ite2].GetComponent<PlayerPanel>().startLoadImage();
        }
    }

    /// <summary>
    /// Draws one card from the deck into hand slot r for this seat; does nothing when the deck is
    /// empty or r is 13 or more. It pushes nothing to the server, so callers write hand and deck
    /// afterwards.
    /// </summary>
    public void cardTakeFromDeck(int r)
    {

        // 카드 모두 가져갔으면 return 하기
        if (deckCards.Count == 0)
        {
            return;
        }

        Debug.Log("cardTakeFromDeck  >>>  r >> " + r);

        // The draw normally takes the top card, deckCards[0]. When that card is "You pay not me
        // English", cnt is not 17 and a second card is left, the second card is drawn and removed
        // instead.
        int num_youpaynotme = 17;
        int position = r;
        int isCardExist = 0;
        int x = deckCards[0];
        int cnt = 0;
        // The loop tests the same card x on every pass, so cnt ends as 0 or as the whole deck
        // count. When the top card is that card, the swap below happens unless the deck holds
        // exactly 17 cards.
        for (int ite = 0; ite < deckCards.Count; ite++)
        {
            if (PrefabRef._instance.totalPrefabCardArr[x] == "You pay not me English")
            {
                cnt++;
            }
        }
        if (PrefabRef._instance.totalPrefabCardArr[x] == "You pay not me English")
        {
            if (cnt != num_youpaynotme && deckCards.Count > 1)
            {
                x = deckCards[1];
            }
        }

        // Hand slots run from 0 to 12.
        if (r < 13)
        {
            GameObject cardPrefab = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[x]}");
            cardPrefab = Instantiate(cardPrefab);
            Debug.Log($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[x]}");
            cardPrefab.GetComponent<Cards>().IndexId = x;

            if (cardPrefab.GetComponent<Cards>().dualCardRotateBtn != null)
            {
                cardPrefab.GetComponent<Cards>().dualCardRotateBtn.SetActive(true);
            }
            myHandsCards.Add(cardPrefab);
            cardPrefab.transform.position = new Vector3(myCardsPosHolder[r].transform.position.x, myCardsPosHolder[r].transform.position.y, myCardsPosHolder[r].transform.position.z);
            cardPrefab.transform.SetParent(myCardsPosHolder[r].transform);
            cardPrefab.transform.localScale = Vector3.one;

            // The drawn index is added to the seat list picked by MyID, keeping hand objects and
            // seat list in step.
            if (MyID == "P1")
            {
                user1.Add(x);
            }
            else if (MyID == "P2")
            {
                user2.Add(x);
            }
            else if (MyID == "P3")
            {
                user3.Add(x);
            }
            else if (MyID == "P4")
            {
                user4.Add(x);
            }
            else if (MyID == "P5")
            {
                user5.Add(x);
            }

            // e.g. userGameTimer sets 0 before two draws, so the second draw reaches 2 and
            // dragging from the deck stops; a hand above ten cards stops it too.
            deckCardCount++;
            if (deckCardCount == 2 || myHandsCards.Count > 10)
            {
                isCardDrag = false;
            }

            // Removal must mirror the choice at the swap above: with the same conditions index 1
            // (the card drawn) is removed, otherwise index 0. Both places must change together or
            // the wrong card leaves the deck.
            if (deckCards.Count > 0)
            {
                if (PrefabRef._instance.totalPrefabCardArr[deckCards[0]] == "You pay not me English" && cnt != num_youpaynotme && deckCards.Count > 1)
                {
                    deckCards.RemoveAt(1);
                }
                else
                {
                    deckCards.RemoveAt(0);
                }
            }

            // Snaps all hand objects to slots by list order.
            refreshCardPosition();
        }
    }

    /// <summary>
    /// Ends the turn's action modes, then starts deleteCards, which trims the hand and hands the
    /// turn over on the server.
    /// </summary>
    public void cardsReturnToDeck()
    {
        List<int> cardArr = new List<int>();
        if (MyID == "P1")
        {
            cardArr = user1;
        }
        else if (MyID == "P2")
        {
            cardArr = user2;
        }
        else if (MyID == "P3")
        {
            cardArr = user3;
        }
        else if (MyID == "P4")
        {
            cardArr = user4;
        }
        else if (MyID == "P5")
        {
            cardArr = user5;
        }
        isSly = isPowerfulSly = isMerchantDeal = isMonopolyFlag = isForcedDeal = isDealBreaker = isConfiscation = isJokerDeal = isRentFlag = isReturnFlag = false;

        StartCoroutine(deleteCards());
    }

    /// <summary>
    /// Trims the hand to seven cards, one random card every 0.3 real seconds, returning each to the
    /// bottom of the deck. It then writes hand cards and, only in that write's callback, changes
    /// the current player, so the next seat sees the final hand. e.g. nine cards: two removals,
    /// about 0.6 s.
    /// </summary>
    IEnumerator deleteCards()
    {
        Debug.Log("======DELETE CARDS FUNCTION CALLED=======");
        List<GameObject> tempCardObj = new List<GameObject>();
        bool isCardChanged = false;
        while (myHandsCards.Count > 7)
        {
            Debug.Log("======DELETE CARDS FUNCTION CALLED=======myHandsCards.Count > 7");
            isCardChanged = true;
            List<int> cardList = new List<int>();
            if (MyID == "P1")
            {
                cardList = user1;
            }
            else if (MyID == "P2")
            {
                cardList = user2;
            }
            else if (MyID == "P3")
            {
                cardList = user3;
            }
            else if (MyID == "P4")
            {
                cardList = user4;
            }
            else if (MyID == "P5")
            {
                cardList = user5;
            }


            int rand1 = UnityEngine.Random.Range(0, myHandsCards.Count);
            tempCardObj.Clear();
            // A card missing from the seat list is skipped and the loop picks again.
            if (cardList.IndexOf(myHandsCards[rand1].GetComponent<Cards>().indexId) > -1)
            {
                deckCards.Add(myHandsCards[rand1].GetComponent<Cards>().indexId);

                cardList.RemoveAt(cardList.IndexOf(myHandsCards[rand1].GetComponent<Cards>().indexId));
                tempCardObj.Add(myHandsCards[rand1]);
            }
            for (int ite = 0; ite < tempCardObj.Count; ite++)
            {
                Destroy(tempCardObj[ite]);
                // Destroy is deferred to the end of the frame, so the object can still be located
                // and removed from the list.
                myHandsCards.RemoveAt(myHandsCards.IndexOf(tempCardObj[ite]));

                refreshCardPosition();
            }
            // Deck is pushed after each removal.
            Deck_firebase._instance.changeDeckToFirebase(2);
            yield return new WaitForSecondsRealtime(0.3f);
        }

        {
            // Both branches write hand cards and advance the turn in the callback; they differ
            // only in the log line.
            if (isCardChanged)
            {
                isCardChanged = false;
                PlayerData_firebase._instance.changePlayerDataToFirebase("handcards", () =>
                {
                    Debug.Log("--- user turn change calling after handcard update done 111");
                    CurrentPlayer_firebase._instance.changeCurrentPlayerToFirebase();
                });
            }
            else
            {
                PlayerData_firebase._instance.changePlayerDataToFirebase("handcards", () =>
                {
                    Debug.Log("--- user turn change calling after handcard update done 222");
                    CurrentPlayer_firebase._instance.changeCurrentPlayerToFirebase();
                });
            }
        }
    }

    public void closeWaitForOpponent()
    {
        waitForOpponent.SetActive(false);
    }

    public void closeUserComment()
    {
        userComment.SetActive(false);
    }

    /** Add to User's Money Panel */
    public void addToBank(GameObject cardObj, string cardType)
    {
        if (cardObj.GetComponent<Cards>().cat != "Property")
        {
            List<int> cardArr = new List<int>();

            if (MyID == "P1")
            {
                cardArr = user1;
                // userMoneyCardList aliases the seat's bank list, so the Add below writes into it.
                userMoneyCardList = user1_moneyCards;
            }
            else if (MyID == "P2")
            {
                cardArr = user2;
                userMoneyCardList = user2_moneyCards;
            }
            else if (MyID == "P3")
            {
                cardArr = user3;
                userMoneyCardList = user3_moneyCards;
            }
            else if (MyID == "P4")
            {
                cardArr = user4;
                userMoneyCardList = user4_moneyCards;
            }
            else if (MyID == "P5")
            {
                cardArr = user5;
                userMoneyCardList = user5_moneyCards;
            }

            // Only cards still in the seat's hand list are banked.
            if (cardArr.IndexOf(cardObj.GetComponent<Cards>().indexId) > -1)
            {
                userMoneyCardList.Add(cardObj.GetComponent<Cards>().indexId.ToString() + "_" + cardObj.GetComponent<Cards>().angle + "_" + cardObj.GetComponent<Cards>().colorId + "_" + "money" + "_" + userMoneyCardList.Count);
                cardArr.RemoveAt(cardArr.IndexOf(cardObj.GetComponent<Cards>().indexId));
                myHandsCards.RemoveAt(myHandsCards.IndexOf(cardObj));
                // Destroy is deferred, so cardObj's components are still readable a few lines
                // below.
                Destroy(cardObj);
                PlayerData_firebase._instance.changePlayerDataToFirebase("moneycards");
                {
                    // Reassigns the same list reference that was already updated through the
                    // alias.
                    if (cardObj.GetComponent<Cards>().eachCardValue >= 0)
                    {
                        if (MyID == "P1")
                        {
                            user1_moneyCards = userMoneyCardList;
                        }
                        else if (MyID == "P2")
                        {
                            user2_moneyCards = userMoneyCardList;
                        }
                        else if (MyID == "P3")
                        {
                            user3_moneyCards = userMoneyCardList;
                        }
                        else if (MyID == "P4")
                        {
                            user4_moneyCards = userMoneyCardList;
                        }
                        else if (MyID == "P5")
                        {
                            user5_moneyCards = userMoneyCardList;
                        }
                    }
                }

                Sounds._instance.placeOnBankEffect();
                for (int i = 0; i < my_propertycard_count_text.Length; i++)
                {
                    my_propertycard_count_text[i].color = Color.black;
                }
                // Banking a card ends the highlight of cards received this turn.
                cardPayerIdListForMarker.Clear();
                cardListForMarkerList.Clear();
                moneyCardPayerIdListForMarker.Clear();
                moneyCardListForMarkerList.Clear();
                Globals.tempMoveCount--;
                if (Globals.tempMoveCount < 0)
                {
                    Globals.tempMoveCount = 0;
                }
                userMoveCountTxt.text = Globals.tempMoveCount.ToString();
            }
        }
        // Relays the hand and recomputes the money total text.
        refreshCardPosition();
        moneyCardValuation();
    }

    /// <summary>
    /// Routes Property cards and Bonus cards to the board and reports whether one was placed;
    /// addCardsToPropertyPanel picks the seat lists by MyID regardless of the lists passed.
    /// </summary>
    public bool sendPropertyCardDetails(GameObject cardObj, string cardType)
    {
        bool cardAdded = false;
        if (cardType == "Property" || cardObj.GetComponent<Cards>().cat == "Bonus")
        {
            cardAdded = addCardsToPropertyPanel(userPropertyCardList, user1_propertyCardsPos, cardObj, "Property");
        }
        return cardAdded;
    }

    /** Placing the Property Cards */
    bool addCardsToPropertyPanel(List<string> propertyArr, List<int> positionList, GameObject cardObj, string cardtype)
    {
        List<int> cardArr = new List<int>();
        List<string> propertyList = new List<string>();


        if (MyID == "P1")
        {
            cardArr = user1;
            propertyList = user1_propertyCards;
        }
        else if (MyID == "P2")
        {
            cardArr = user2;
            propertyList = user2_propertyCards;
        }
        else if (MyID == "P3")
        {
            cardArr = user3;
            propertyList = user3_propertyCards;
        }
        else if (MyID == "P4")
        {
            cardArr = user4;
            propertyList = user4_propertyCards;
        }
        else if (MyID == "P5")
        {
            cardArr = user5;
            propertyList = user5_propertyCards;
        }

        bool add = false;
        bool isAddWildCard = false;
        bool isHalfBrokenSet = false;
        bool isSingleColorCard = false;

        bool isBonusCardAdding = false;
        string putOnCardCategory = string.Empty;

        bool cardAddedNow = false;
        GameObject cardObjCopy = null;
        int positionCount = -1;
        // Only cards present in the seat's hand list are considered.
        if (cardArr.IndexOf(cardObj.GetComponent<Cards>().indexId) > -1)
        {
            // Find index
            string currCardColor = string.Empty;
            int currPosId = -1;
            float nearestDistance = float.MaxValue;
            float objectPosMeasurement = 0f;

            // Finding the closest drop holder by absolute distance
            for (int i = 0; i < myPropertyCardHolder.Length; i++)
            {
                // Squared distance is enough to compare, so no square root is taken.
                objectPosMeasurement = (cardObj.transform.position - myPropertyCardHolder[i].transform.position).sqrMagnitude;
                if (nearestDistance > objectPosMeasurement)
                {
                    nearestDistance = objectPosMeasurement;
                    currPosId = i;
                }
            }

            // to calculate next color holder position
            int keyId = 0;
            string curColorKey = string.Empty;
            bool cardFound = false;
            // positionCount is the first free slot key, or -1 when every slot is used.
            for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
            {
                KeyValuePair<int, string> valueObj = indexColorPropertyDictionary.ElementAt(ite);
                keyId = valueObj.Key;
                curColorKey = valueObj.Value;
                if (curColorKey == string.Empty)
                {
                    positionCount = keyId;
                    break;
                }
            }

            List<int> allSetsArr = new List<int>();
            List<int> halfSetArr = new List<int>();
            bool isSameCardPresent = false;
            // For each slot, counts entries of the dragged card's colour: a count equal to the set
            // size marks a complete set, a smaller non-zero count a partial one. e.g. one brown at
            // slot 0 puts 0 in halfSetArr; two put it in allSetsArr.
            if (cardObj.GetComponent<Cards>().cat != "Bonus")
                {
                    for (int idx = 0; idx < indexColorPropertyDictionary.Count; idx++)
                    {
                        KeyValuePair<int, string> item = indexColorPropertyDictionary.ElementAt(idx);
                        int cntr = 0;
                        for (int ite2 = 0; ite2 < propertyList.Count; ite2++)
                        {
                            if (convertSplitStrToStr(propertyList[ite2], 2) == cardObj.GetComponent<Cards>().colorId && int.Parse(convertSplitStrToStr(propertyList[ite2], 4)) == item.Key)
                            {
                                cntr++;
                                isSameCardPresent = true;
                            }
                        }

                        if (colorSetDic[cardObj.GetComponent<Cards>().colorId] == cntr)
                        {
                            allSetsArr.Add(item.Key);
                        }

                        if ((cntr > 0) && (cntr < colorSetDic[cardObj.GetComponent<Cards>().colorId]))
                        {
                            halfSetArr.Add(item.Key);
                        }
                    }
                }

            // A multicolour card dropped on a coloured slot: a complete set rejects it with a
            // message, an incomplete one accepts it with that colour. An "all" slot counts against
            // 100, so it is never full.
            if (cardObj.GetComponent<Cards>().colorId == "all")
            {
                KeyValuePair<int, string> colObj = indexColorPropertyDictionary.ElementAt(currPosId);
                int val = 0;
                if (colObj.Value != string.Empty)
                {
                    for (int ite2 = 0; ite2 < propertyList.Count; ite2++)
                    {
                        if (convertSplitStrToStr(propertyList[ite2], 2) == colObj.Value && currPosId == int.Parse(convertSplitStrToStr(propertyList[ite2], 4)))
                        {
                            val++;
                        }
                    }

                    if (val == colorSetDic[colObj.Value])
                    {
                        isHalfBrokenSet = false;
                        userComment.SetActive(true);

                        if (Globals.languageChoosen == "Arabic")
                        {
                            userCommentTxt.text = MyArabicFixer.Fix("هذه المجموعة مكتملة بالفعل ، جرب في مكان آخر");
                        }
                        else
                        {
                            userCommentTxt.text = "This set is completed, go for the next position.";
                        }

                        putOnCardCategory = string.Empty;
                    }
                    else
                    {
                        isHalfBrokenSet = true;
                        putOnCardCategory = colObj.Value;
                    }
                }
            }

            // Dropping a coloured card on an "all" slot will recolour every card there.
            if (cardObj.GetComponent<Cards>().cat != "Bonus")
            {
                if (indexColorPropertyDictionary.ElementAt(currPosId).Value == "all")
                {
                    isSingleColorCard = true;
                }
            }

            if (cardObj.GetComponent<Cards>().cat != "Bonus")
            {
                // A new slot is allowed only on the first free one, and only if the colour is
                // absent from the board, or every slot of it is complete with none partial, or the
                // card is multicolour. e.g. slot 0 holds one brown: a second brown on the free
                // slot 1 is refused and must go on slot 0.
                if (positionCount == currPosId)
                {
                    if (!isSameCardPresent || isSameCardPresent && allSetsArr.Count > 0 && halfSetArr.Count == 0 || cardObj.GetComponent<Cards>().colorId == "all")
                    {
                        add = true;
                    }
                }
            }
            if (cardObj.GetComponent<Cards>().cat != "Bonus")
            {
                // Same colour as the slot: accepted unless that slot's set is already complete.
                if (indexColorPropertyDictionary[currPosId] == cardObj.GetComponent<Cards>().colorId)
                {
                    if (allSetsArr.IndexOf(currPosId) == -1)
                    {
                        isAddWildCard = true;
                    }
                    else
                    {
                        userComment.SetActive(true);
                        if (Globals.languageChoosen == "Arabic")
                        {
                            userCommentTxt.text = MyArabicFixer.Fix("هذه المجموعة مكتملة بالفعل ، جرب في مكان آخر");
                        }
                        else
                        {
                            userCommentTxt.text = "This set is completed, go for the next position.";
                        }
                    }
                }
            }

            // A Bonus card needs a complete set beneath it. Entries of other card names on the
            // slot set the colour and count, while the same card name already on that slot blocks
            // it. It is accepted only if the count equals the set size and the slot is not "all".
            if (cardObj.GetComponent<Cards>().cat == "Bonus")
            {
                string bonusCol = string.Empty;
                int bonusPosCounter = 0;
                for (int ite = 0; ite < propertyList.Count; ite++)
                {
                    int r = int.Parse(convertSplitStrToStr(propertyList[ite], 0));
                    Hashtable cardHoldingList = CardsInfo[r] as Hashtable;
                    if (cardHoldingList["cardName"].ToString() != cardObj.GetComponent<Cards>().cardName)
                    {
                        if (int.Parse(convertSplitStrToStr(propertyList[ite], 4)) == currPosId && convertSplitStrToStr(propertyList[ite], 2) != "Bonus")
                        {
                            bonusCol = convertSplitStrToStr(propertyList[ite], 2);
                            bonusPosCounter++;
                        }
                    }
                    else
                    {
                        if (int.Parse(convertSplitStrToStr(propertyList[ite], 4)) != currPosId)
                        {
                            bonusCol = indexColorPropertyDictionary[currPosId];
                        }
                        else
                        {
                            bonusCol = string.Empty;
                            break;
                        }
                    }
                }
                if (bonusCol != string.Empty)
                {
                    if (colorSetDic[bonusCol] == bonusPosCounter && indexColorPropertyDictionary[currPosId] != "all")
                    {
                        isBonusCardAdding = true;
                    }
                    else
                    {
                        isBonusCardAdding = false;
                    }
                }
            }

            if (add || isAddWildCard || isSingleColorCard || isHalfBrokenSet || isBonusCardAdding)
            {
                Debug.Log("000000000000000000000000");
                cardObjCopy = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[cardObj.GetComponent<Cards>().IndexId]}");
                // The board copy is cloned from the dragged object, so it keeps that object's
                // current Cards state.
                cardObjCopy = Instantiate(cardObj);
                cardObjCopy.GetComponent<Cards>().IndexId = cardObj.GetComponent<Cards>().IndexId;
                cardObjCopy.transform.position = new Vector3(myPropertyCardHolder[currPosId].transform.position.x, myPropertyCardHolder[currPosId].transform.position.y, myPropertyCardHolder[currPosId].transform.position.z);

                cardObjCopy.transform.SetParent(myPropertyCardHolder[currPosId].transform);

                // Board cards are drawn at three-quarter size, and the collider is off so the copy
                // is not dragged.
                cardObjCopy.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                cardObjCopy.GetComponent<BoxCollider2D>().enabled = false;

                // A dual card turned 180 degrees counts as its second colour.
                if (cardObj.GetComponent<Cards>().angle == 180)
                {
                    cardObjCopy.GetComponent<Cards>().angle = 180;
                    cardObjCopy.GetComponent<Cards>().colorId = cardObjCopy.GetComponent<Cards>().color2;
                    cardObjCopy.GetComponent<CardPropertyRotateTap>().rotate_180();
                }

                // Board copies are tapped, not dragged.
                DragHandlerForCard _di = cardObjCopy.GetComponent<DragHandlerForCard>();
                if (_di)
                {
                    _di.enabled = false;
                }

                CardPropertyTap _cpt = cardObjCopy.GetComponent<CardPropertyTap>();
                if (_cpt)
                {
                    _cpt.enabled = true;
                }

                // A new slot takes the card's colour.
                if (add)
                {
                    indexColorPropertyDictionary[currPosId] = cardObj.GetComponent<Cards>().colorId;

                    // for other user's view
                    cardObjCopy.GetComponent<Cards>().colorId = cardObj.GetComponent<Cards>().colorId;
                    propertyList.Add(cardObj.GetComponent<Cards>().indexId.ToString() + "_" + cardObj.GetComponent<Cards>().angle + "_" + cardObj.GetComponent<Cards>().colorId + "_" + "property" + "_" + currPosId);
                }
                else if (isAddWildCard)
                {
                    // for other user's view
                    cardObjCopy.GetComponent<Cards>().colorId = cardObj.GetComponent<Cards>().colorId;
                    propertyList.Add(cardObj.GetComponent<Cards>().indexId.ToString() + "_" + cardObj.GetComponent<Cards>().angle + "_" + cardObj.GetComponent<Cards>().colorId + "_" + "property" + "_" + currPosId);
                }
                else if (isHalfBrokenSet)
                {
                    indexColorPropertyDictionary[currPosId] = putOnCardCategory;
                    cardObjCopy.GetComponent<Cards>().colorId = putOnCardCategory;
                    propertyList.Add(cardObj.GetComponent<Cards>().indexId.ToString() + "_" + cardObj.GetComponent<Cards>().angle + "_" + putOnCardCategory + "_" + "property" + "_" + currPosId);
                }
                else if (isSingleColorCard)
                {
                    indexColorPropertyDictionary[currPosId] = cardObj.GetComponent<Cards>().colorId;

                    for (int i = 0; i < myPropertyCardObjList.Count; i++)
                    {
                        if (int.Parse(convertSplitStrToStr(propertyList[i], 4)) == currPosId)
                        {
                            myPropertyCardObjList[i].GetComponent<Cards>().colorId = cardObj.GetComponent<Cards>().colorId;
                            propertyList[i] = myPropertyCardObjList[i].GetComponent<Cards>().indexId + "_" + myPropertyCardObjList[i].GetComponent<Cards>().angle + "_" + cardObj.GetComponent<Cards>().colorId + "_" + "Property" + "_" + currPosId;
                        }
                    }
                    propertyList.Add(cardObj.GetComponent<Cards>().indexId.ToString() + "_" + cardObj.GetComponent<Cards>().angle + "_" + cardObj.GetComponent<Cards>().colorId + "_" + "property" + "_" + currPosId);
                }
                else if (isBonusCardAdding)
                {
                    cardObjCopy.GetComponent<Image>().enabled = false;
                    cardObjCopy.GetComponent<SpecialBonusCardhandler>().LargeBtn.SetActive(false);
                    cardObjCopy.GetComponent<SpecialBonusCardhandler>().small.gameObject.SetActive(true);
                    propertyList.Add(cardObj.GetComponent<Cards>().indexId.ToString() + "_" + cardObj.GetComponent<Cards>().angle + "_" + "Bonus" + "_" + "action" + "_" + currPosId);
                }
                // Appended in the same order as the string entry, keeping the two lists parallel.
                myPropertyCardObjList.Add(cardObjCopy);
                cardAddedNow = true;
                RemoveFromHandCard(cardArr, cardObj);
                Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$ >>" + cardObj);

                refreshCardPosition();
                // Pushes the board, broadcasts the move, clears received-card markers and spends
                // one move.
                PlayerData_firebase._instance.changePlayerDataToFirebase("propertycards");
                {
                    broadCastUserMoveDetail("PlayedPropertyCard", cardObjCopy.GetComponent<Cards>().cardName);
                    for (int i = 0; i < my_propertycard_count_text.Length; i++)
                    {
                        propertyCardMarker[i].SetActive(false);
                    }
                    cardPayerIdListForMarker.Clear();
                    cardListForMarkerList.Clear();
                    moneyCardPayerIdListForMarker.Clear();
                    moneyCardListForMarkerList.Clear();
                    Globals.tempMoveCount--;
                    if (Globals.tempMoveCount < 0)
                    {
                        Globals.tempMoveCount = 0;
                    }
                    userMoveCountTxt.text = Globals.tempMoveCount.ToString();


                    // Sound by card kind: dual colour, angle 360, or plain.
                    if (cardObjCopy.GetComponent<Cards>().isDuelColor)
                    {
                        Sounds._instance.placePropertyWildCardEffect();
                    }
                    else if (cardObjCopy.GetComponent<Cards>().angle == 360)
                    {
                        Sounds._instance.placePropertyMultiColorWildCardEffect();
                    }
                    else
                    {
                        Sounds._instance.placeOnPropertyCardAreaEffect();
                    }
                }
            }
        }
        // Runs even when nothing was placed; it recounts sets and may write the game status when
        // the winning set count is reached.
        countCards(propertyList, myproprtycard_count_bg, my_propertycard_count_text, "MyProperty");

        return cardAddedNow;
    }

    /// <summary>
    /// Removes the first occurrence of the card index from the seat list, destroys the object and
    /// drops it from the hand list.
    /// </summary>
    void RemoveFromHandCard(List<int> handCardArray, GameObject card)
    {
        handCardArray.Remove(card.GetComponent<Cards>().IndexId);
        Destroy(card);
        myHandsCards.Remove(card);
        if (MyID == "P1")
        {
            user1 = handCardArray;
        }
        else if (MyID == "P2")
        {
            user2 = handCardArray;
        }
        else if (MyID == "P3")
        {
            user3 = handCardArray;
        }
        else if (MyID == "P4")
        {
            user4 = handCardArray;
        }
        else if (MyID == "P5")
        {
            user5 = handCardArray;
        }
        for (int i = 0; i < handCardArray.Count; i++)
        {
            Debug.Log("--- updated handarray " + handCardArray[i]);
        }
    }

    /// <summary>
    /// Moves hand object i to hand slot i after any removal or insert, closing gaps.
    /// </summary>
    public void refreshCardPosition()
    {
        for (int ite = 0; ite < myHandsCards.Count; ite++)
        {
            myHandsCards[ite].transform.position = new Vector3(myCardsPosHolder[ite].transform.position.x, myCardsPosHolder[ite].transform.position.y, myCardsPosHolder[ite].transform.position.z);
            myHandsCards[ite].transform.SetParent(myCardsPosHolder[ite].transform);
            myHandsCards[ite].transform.localScale = Vector3.one;
        }
    }


    /*  User Timer Function  */

    public void userGameTimerNew()
    {
        CancelInvoke("userGameTimer");
        StopCoroutine("Countdown");
        Invoke("userGameTimer", 0.5f);
    }

    /// <summary>
    /// Starts this seat's turn: draws five cards into an empty hand, draws two cards otherwise, or
    /// draws none. It then resets the timer, shows Pass, sets the move allowance and starts
    /// Countdown. Draws are written to the server as a batch after the loop.
    /// </summary>
    public void userGameTimer()
    {
        List<int> cardArr = new List<int>();

        if (MyID == "P1")
        {
            cardArr = user1;
        }
        else if (MyID == "P2")
        {
            cardArr = user2;
        }
        else if (MyID == "P3")
        {
            cardArr = user3;
        }
        else if (MyID == "P4")
        {
            cardArr = user4;
        }
        else if (MyID == "P5")
        {
            cardArr = user5;
        }

        // Empty hand, once the shuffle event counter is past 5: five draws starting from
        // deckCardCount -3, which ends at 2 only if all five succeed.
        if (myHandsCards.Count == 0 && (UIHandlerFirebase._instance.suffleEvtForFirstTime_count > 5))
        {
            Debug.Log("=================userGameTimer ============== userGameTimer======================= userGameTimer");
            deckCardCount = -3;
            isCardDrag = true;
            _instance.isPlay = true;
            for (int ite = 0; ite < 5; ite++)
            {
                // The seat list grows with each draw, so this passes slots 0, 1, 2, 3, 4 in turn.
                cardTakeFromDeck(cardArr.Count);
            }
            PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");
            Deck_firebase._instance.changeDeckToFirebase(5);

            if (deckCardCount == 2)
            {
                broadCastUserMoveDetail("FiveCards", string.Empty);
            }
        }
        else if (myHandsCards.Count < (1 + 10) && (timeLeft == Globals.TotalTimeLeft) && (UIHandlerFirebase._instance.suffleEvtForFirstTime_count > UIHandlerFirebase.FIRST_SHUFFLE_COUNTER))
        {
            Debug.Log("======else if===========userGameTimer ============== userGameTimer======================= userGameTimer");
            deckCardCount = 0;
            isCardDrag = true;
            _instance.isPlay = true;
            for (int ite = 0; ite < 2; ite++)
            {
                // Both draws target slot 5; refreshCardPosition re-lays the hand.
                cardTakeFromDeck(5);
            }
            PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");
            Deck_firebase._instance.changeDeckToFirebase(2);

            if (deckCardCount == 2)
            {
                broadCastUserMoveDetail("TwoCards", string.Empty);
            }
        }
        else
        {
            // No draw: dragging from the deck stays off.
            deckCardCount = 2;
            isCardDrag = false;
        }

        timeLeft = Globals.TotalTimeLeft;
        Debug.Log("passButton passButton passButton passButton passButton passButton passButton");
        passButton.SetActive(true);
        if (ActionCardsLogicLib._instance != null)
        {
            // A seat marked as playOnceUser gets Globals.playOnceMoveCount moves once, then the
            // mark is cleared.
            if (ActionCardsLogicLib._instance.playOnceUser == MyID)
            {
                Globals.tempMoveCount = Globals.playOnceMoveCount;
                ActionCardsLogicLib._instance.playOnceUser = string.Empty;
            }
            else
            {
                Globals.tempMoveCount = Globals.moveCount;
            }
        }

        else
        {
            Globals.tempMoveCount = Globals.moveCount;
        }

        userMoveCountTxt.text = Globals.tempMoveCount.ToString();
        // Started by name so that StopCoroutine("Countdown") can stop it.
        StartCoroutine("Countdown");// Loop till current user pass
    }

    /// <summary>
    /// Stops the turn timer and any pending start, resets the display and timeLeft, and hides Pass.
    /// </summary>
    public void userGameTimerStop()
    {
        CancelInvoke("userGameTimer");
        StopCoroutine("Countdown");
        timerTxt.text = "00:00";
        timeLeft = Globals.TotalTimeLeft;

        passButton.SetActive(false);
    }
    /// <summary>
    /// Once a second: counts down, shows mm:ss, flashes yellow and black, and counts idle seconds
    /// after moves run out. If time runs out the turn ends here: panels close, surplus cards
    /// return, the local turn index advances and the move count drops to zero.
    /// </summary>
    public IEnumerator Countdown()
    {
        while (timeLeft > 0)
        {
            timeLeft--;
            // e.g. timeLeft 75 becomes 74, giving min 1 and sec 14, shown as "01:14".
            int min = (int)timeLeft / 60; //Divide the guiTime by sixty to get the minutes.
            int sec = (int)timeLeft % 60;//Use the euclidean division for the seconds.
            if (isTimerTxtColorFlag)
            {
                isTimerTxtColorFlag = false;
                timerTxt.color = Color.yellow;
            }
            else
            {
                isTimerTxtColorFlag = true;
                timerTxt.color = Color.black;
            }
            // Pads both fields to two digits; a char plus a string concatenates, so '0' + "1" is
            // "01".
            if (min < 10 && sec < 10)
            {
                timerTxt.text = '0' + min.ToString() + ':' + '0' + sec.ToString(); ;
            }
            else if (min < 10 && sec > 9)
            {
                timerTxt.text = '0' + min.ToString() + ':' + sec.ToString(); ;
            }
            else if (min > 9 && sec < 10)
            {
                timerTxt.text = min.ToString() + ':' + '0' + sec.ToString(); ;
            }
            else if (min > 9 && sec > 9)
            {
                timerTxt.text = min.ToString() + ':' + sec.ToString(); ;
            }


            // e.g. moves reach 0; six ticks later autoPass is 6, which exceeds 5 and passes.
            if (Globals.tempMoveCount == 0)
            {
                autoPass++;
            }

            // click_Pass leads to userGameTimerStop, which stops this coroutine at its next yield
            // and resets timeLeft.
            if (autoPass > needToWaitAfterMoves)
            {
                automaticPassFunctionality();
            }
            isPlay = true;
            _instance.waitForOpponent.SetActive(false);
            yield return new WaitForSeconds(1f);
        }
        // Reached only when the time runs out, not after a stop.
        isTimerTxtColorFlag = false;
        timerTxt.color = Color.white;
        _instance.isPlay = false;

        rentPanel.SetActive(false);
        ActionCardsLogicLib._instance.selectPropertyCardPanel.SetActive(false);

        // Surplus cards go back first; deleteCards later writes the hand and the server turn
        // change, so the local change below does not write.
        cardsReturnToDeck();
        userTurnChange(false);
        for (int i = 0; i < myHandsCards.Count; i++)
        {
            myHandsCards[i].GetComponent<Cards>().closeAllButtons();
        }

        isConfiscation = isRentFlag = isReturnFlag = false;
        Globals.tempMoveCount = 0;
        userMoveCountTxt.text = Globals.tempMoveCount.ToString();
    }

    public void automaticPassFunctionality()
    {
        click_Pass();
    }

    /// <summary>
    /// Stops the countdown without resetting timeLeft, so restartTimer resumes from the remaining
    /// seconds.
    /// </summary>
    public void pauseTimer()
    {
        Globals.isTempGamePause = true;
        StopCoroutine("Countdown");
        isPlay = false;
    }

    /// <summary>
    /// Restarts only on the device whose seat holds the current turn.
    /// </summary>
    public void restartTimer()
    {
        Globals.isTempGamePause = false;
        StopCoroutine("Countdown");
        if (_instance.MyID == _instance.playerIdList[_instance.playerTurnCount - 1])
        {
            StartCoroutine("Countdown");
        }
    }

    /// <summary>
    /// Ends the response window: resets its time, leaves rent mode, closes card buttons and hides
    /// the pass-for-action button.
    /// </summary>
    public void rentGameTimerStop()
    {
        StopCoroutine("CountdownForRent");
        timerTxt.text = "00:00";
        timeLeftRent = Globals.TotalAdditionalTime;
        isRentFlag = false;
        for (int i = 0; i < myHandsCards.Count; i++)
        {
            myHandsCards[i].GetComponent<Cards>().closeAllButtons();
        }

        passForAction.SetActive(false);
    }

    /// <summary>
    /// Refills the response window without restarting it.
    /// </summary>
    public void userGameTimerForRent_AdditionTime()
    {
        timeLeftRent = Globals.TotalAdditionalTime;
    }

    /// <summary>
    /// Runs a separate response countdown on the same timer text, flashing red and black.
    /// </summary>
    public void userGameTimerForRent()
    {
        StopCoroutine("CountdownForRent");
        timeLeftRent = Globals.TotalAdditionalTime;
        StartCoroutine("CountdownForRent");// Loop till current user pass
    }
    /// <summary>
    /// Same display as Countdown; on timeout it only closes card buttons and hides the
    /// pass-for-action button.
    /// </summary>
    public IEnumerator CountdownForRent()
    {
        while (timeLeftRent > 0)
        {
            timeLeftRent--;
            int min = (int)timeLeftRent / 60; //Divide the guiTime by sixty to get the minutes.
            int sec = (int)timeLeftRent % 60;//Use the euclidean division for the seconds.
            if (isTimerTxtColorFlag)
            {
                isTimerTxtColorFlag = false;
                timerTxt.color = Color.red;
            }
            else
            {
                isTimerTxtColorFlag = true;
                timerTxt.color = Color.black;
            }
            if (min < 10 && sec < 10)
            {
                timerTxt.text = '0' + min.ToString() + ':' + '0' + sec.ToString(); ;
            }
            else if (min < 10 && sec > 9)
            {
                timerTxt.text = '0' + min.ToString() + ':' + sec.ToString(); ;
            }
            else if (min > 9 && sec < 10)
            {
                timerTxt.text = min.ToString() + ':' + '0' + sec.ToString(); ;
            }
            else if (min > 9 && sec > 9)
            {
                timerTxt.text = min.ToString() + ':' + sec.ToString(); ;
            }

            _instance.waitForOpponent.SetActive(false);
            yield return new WaitForSeconds(1f);
        }
        timerTxt.color = Color.white;
        for (int i = 0; i < myHandsCards.Count; i++)
        {
            myHandsCards[i].GetComponent<Cards>().closeAllButtons();
        }
        passForAction.SetActive(false);
    }

    /// <summary>
    /// True when the card's slot holds no more entries than its colour's set size, e.g. green with
    /// 3 entries is true and with 4 is false. The card must be on the board: otherwise the colour
    /// stays empty and the lookup throws KeyNotFoundException.
    /// </summary>
    public bool isRotateWildCard(GameObject wildCard)
    {
        bool check = false;
        List<string> propertyList = new List<string>();
        if (MyID == "P1")
        {
            propertyList = user1_propertyCards;
        }
        else if (MyID == "P2")
        {
            propertyList = user2_propertyCards;
        }
        else if (MyID == "P3")
        {
            propertyList = user3_propertyCards;
        }
        else if (MyID == "P4")
        {
            propertyList = user4_propertyCards;
        }
        else if (MyID == "P5")
        {
            propertyList = user5_propertyCards;
        }

        int colCnt = 0;
        string colSTR = string.Empty;
        for (int ite = 0; ite < propertyList.Count; ite++)
        {
            if (int.Parse(convertSplitStrToStr(propertyList[ite], 0)) == wildCard.GetComponent<Cards>().indexId)
            {
                colCnt = GetPropertyCardNumberFromTheIndexNumber(int.Parse(convertSplitStrToStr(propertyList[ite], 4)), propertyList);
                colSTR = convertSplitStrToStr(propertyList[ite], 2);
                break;
            }
        }

        if (colCnt <= colorSetDic[colSTR])
        {
            check = true;
        }

        return check;
    }


    ///////////////////////////////////////////// SPECIAL BONUS CARD PLACEMENT /////////////////////////////////////////////

    public void changePositionOfSpecialCard(int id)
    {
        Debug.Log("changePositionOfSpecialCard " + id);
        List<string> cardArr = new List<string>();

        if (MyID == "P1")
        {
            cardArr = user1_propertyCards;
        }
        else if (MyID == "P2")
        {
            cardArr = user2_propertyCards;
        }
        else if (MyID == "P3")
        {
            cardArr = user3_propertyCards;
        }
        else if (MyID == "P4")
        {
            cardArr = user4_propertyCards;
        }
        else if (MyID == "P5")
        {
            cardArr = user5_propertyCards;
        }

        if (specialcardObj.GetComponent<Cards>().cat == "Bonus")
        {
            forSpecialCardPositionChange(id, specialcardObj, cardArr);
        }
        else if (specialcardObj.GetComponent<Cards>().cat == "Property" && specialcardObj.GetComponent<Cards>().cardName == "joker")
        {
            forAllColorWildCardPositionChange(id, specialcardObj, cardArr);
        }
        else if (specialcardObj.GetComponent<Cards>().cat == "Property" && specialcardObj.GetComponent<Cards>().cardName != "joker")
        {
            forAllColorWildCardPositionChange(id, specialcardObj, cardArr);
        }
        else if (specialcardObj.GetComponent<Cards>().cat == "Property" && specialcardObj.GetComponent<Cards>().cardName != "joker" && !specialcardObj.GetComponent<Cards>().isDuelColor)
        {
            forAllColorWildCardPositionChange(id, specialcardObj, cardArr);
        }
    }

    /// <summary>
    /// Moves a wild card (dual colour or joker) to slot posId when one of four checks passes,
    /// rewriting its entry and colours. If only jokers remain on the slot it left, that slot
    /// becomes "all". A move is spent unless the card came from an opponent. Emptied slots are then
    /// cleared and the board is compacted.
    /// </summary>
    public void forAllColorWildCardPositionChange(int posId, GameObject spCard, List<string> propertyList)
    {
        int cnt = 0;
        string colCnt = string.Empty;
        int presentPositionId = 0;
        int changePlacingPositionId = 0;
        bool isCondition1 = false;
        bool isCondition2 = false;
        bool isCondition3 = false;
        bool isCondition4 = false;
        bool isCondition5 = false;
        bool isCondition6 = false;

        // Counts non-Bonus entries on the target and remembers their colour.
        for (int ite = 0; ite < propertyList.Count; ite++)
        {
            if (int.Parse(convertSplitStrToStr(propertyList[ite], 4)) == posId && convertSplitStrToStr(propertyList[ite], 2) != "Bonus")
            {
                colCnt = convertSplitStrToStr(propertyList[ite], 2);
                cnt++;
            }
        }

        if (colCnt != string.Empty)
        {
            // Non-joker: the target must be incomplete and of the card's current colour, e.g. red
            // slot with 2 of 3 for a wild card showing red. Joker: any incomplete coloured target.
            if (spCard.GetComponent<Cards>().cardName != "joker")
            {
                if (cnt < colorSetDic[colCnt] && colCnt == spCard.GetComponent<Cards>().colorId)
                {
                    isCondition1 = true;
                }
            }
            else
            {
                if (cnt < colorSetDic[colCnt])
                {
                    isCondition1 = true;
                }
            }
        }

        // A non-joker onto an "all" slot holding fewer cards than its colour's set size.
        if (spCard.GetComponent<Cards>().cardName != "joker")
        {
            string colCnt_changePos = string.Empty;
            int cnt_changePos = GetPropertyCardNumberFromTheIndexNumber(posId, propertyList);
            colCnt_changePos = indexColorPropertyDictionary[posId];
            if (colCnt_changePos == "all" && cnt_changePos < colorSetDic[spCard.GetComponent<Cards>().colorId])
            {
                isCondition6 = true;
            }
        }

        // An empty target just after an occupied slot is allowed only if every slot of the card's
        // colour is exactly complete. Here counter counts every entry on the slot, Bonus included.
        if (posId > 0)
        {
            int changedPosId = posId - 1;
            int cnt_prevPos = 0;
            string colCnt_prevPos = string.Empty;
            int counter = 0;
            bool isconditionPassed = true;
            for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
            {
                counter = 0;
                if (spCard.GetComponent<Cards>().colorId == indexColorPropertyDictionary[ite])
                {
                    for (int ite2 = 0; ite2 < propertyList.Count; ite2++)
                    {
                        if (int.Parse(convertSplitStrToStr(propertyList[ite2], 4)) == ite)
                        {
                            counter++;
                        }
                    }
                    if (colorSetDic[spCard.GetComponent<Cards>().colorId] != counter)
                    {
                        isconditionPassed = false;
                        break;
                    }
                }
            }

            for (int ite = 0; ite < propertyList.Count; ite++)
            {
                if (int.Parse(convertSplitStrToStr(propertyList[ite], 4)) == changedPosId)
                {
                    colCnt_prevPos = convertSplitStrToStr(propertyList[ite], 2);
                    cnt_prevPos++;
                }
            }

            // Slot posId-1 must hold more than one card.
            if (indexColorPropertyDictionary[changedPosId] != string.Empty && cnt_prevPos > 1 && indexColorPropertyDictionary[posId] == string.Empty && isconditionPassed == true)
            {
                isCondition2 = true;
            }

            Debug.Log(isconditionPassed + "XXXXXXXXXXXXXXXXXX>>" + colCnt_prevPos + "  " + spCard.GetComponent<Cards>().colorId);
            // Or slot posId-1's last colour differs from the card's colour.
            if (indexColorPropertyDictionary[changedPosId] != string.Empty && colCnt_prevPos != spCard.GetComponent<Cards>().colorId && indexColorPropertyDictionary[posId] == string.Empty && isconditionPassed == true)
            {
                isCondition3 = true;
            }
        }

        Debug.Log("Tester Tester Tester--------------->>condition1 >" + isCondition1 + " condition2>" + isCondition2 + " condition3 >" + isCondition3 + " condition4 >" + isCondition6);

        if (isCondition1 || isCondition2 || isCondition3 || isCondition6)
        {
            // Jokers are moved directly; other cards are moved by propertyCardShifting at the end.
            if (spCard.GetComponent<Cards>().cardName == "joker")
            {
                specialcardObj.transform.position = new Vector3(myPropertyCardHolder[posId].transform.position.x, myPropertyCardHolder[posId].transform.position.y, myPropertyCardHolder[posId].transform.position.z);
                specialcardObj.transform.SetParent(myPropertyCardHolder[posId].transform);
                specialcardObj.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            }

            for (int ite = 0; ite < propertyList.Count; ite++)
            {
                if (int.Parse(convertSplitStrToStr(propertyList[ite], 0)) == spCard.GetComponent<Cards>().indexId)
                {
                    // The source slot is kept for the joker-only check below.
                    changePlacingPositionId = int.Parse(convertSplitStrToStr(propertyList[ite], 4));
                    if (isCondition1 == true)
                    {
                        if (spCard.GetComponent<Cards>().cardName != "joker")
                        {
                            // Records the card's current colour and angle at the target and turns
                            // the board copy to match.
                            myPropertyCardObjList[ite].GetComponent<Cards>().colorId = spCard.GetComponent<Cards>().colorId;

                            propertyList[ite] = convertSplitStrToStr(propertyList[ite], 0) + "_" + spCard.GetComponent<Cards>().angle + "_" + spCard.GetComponent<Cards>().colorId + "_" + convertSplitStrToStr(propertyList[ite], 3) + "_" + posId;

                            if (spCard.GetComponent<Cards>().isDuelColor)
                            {
                                if (spCard.GetComponent<Cards>().angle == 180)
                                {
                                    myPropertyCardObjList[ite].GetComponent<CardPropertyRotateTap>().rotate_180();
                                }
                                else
                                {
                                    myPropertyCardObjList[ite].GetComponent<CardPropertyRotateTap>().rotate_0();
                                }
                            }
                        }
                        else
                        {
                            // A joker adopts the target's colour and keeps its stored angle.
                            spCard.GetComponent<Cards>().colorId = colCnt;
                            propertyList[ite] = convertSplitStrToStr(propertyList[ite], 0) + "_" + convertSplitStrToStr(propertyList[ite], 1) + "_" + colCnt + "_" + convertSplitStrToStr(propertyList[ite], 3) + "_" + posId;
                        }
                    }
                    else if (isCondition2 == true || isCondition3 == true)
                    {
                        if (spCard.GetComponent<Cards>().cardName == "joker")
                        {
                            // A joker opening a new slot makes it an "all" slot.
                            indexColorPropertyDictionary[posId] = "all";
                            spCard.GetComponent<Cards>().colorId = "all";

                            propertyList[ite] = convertSplitStrToStr(propertyList[ite], 0) + "_" + convertSplitStrToStr(propertyList[ite], 1) + "_all_" + convertSplitStrToStr(propertyList[ite], 3) + "_" + posId;
                        }
                        else
                        {
                            Debug.Log("PPPPPPPPPPPP>>");
                            indexColorPropertyDictionary[posId] = spCard.GetComponent<Cards>().colorId;
                            myPropertyCardObjList[ite].GetComponent<Cards>().colorId = spCard.GetComponent<Cards>().colorId;
                            propertyList[ite] = convertSplitStrToStr(propertyList[ite], 0) + "_" + spCard.GetComponent<Cards>().angle + "_" + spCard.GetComponent<Cards>().colorId + "_" + convertSplitStrToStr(propertyList[ite], 3) + "_" + posId;

                            if (spCard.GetComponent<Cards>().isDuelColor)
                            {
                                if (spCard.GetComponent<Cards>().angle == 180)
                                {
                                    myPropertyCardObjList[ite].GetComponent<CardPropertyRotateTap>().rotate_180();
                                }
                                else
                                {
                                    myPropertyCardObjList[ite].GetComponent<CardPropertyRotateTap>().rotate_0();
                                }
                            }
                        }

                    }
                    else if (isCondition6 == true)
                    {
                        // The "all" slot takes the card's colour, and every entry on it is
                        // rewritten with that colour.
                        indexColorPropertyDictionary[posId] = spCard.GetComponent<Cards>().colorId;
                        myPropertyCardObjList[ite].GetComponent<Cards>().colorId = spCard.GetComponent<Cards>().colorId;
                        propertyList[ite] = convertSplitStrToStr(propertyList[ite], 0) + "_" + spCard.GetComponent<Cards>().angle + "_" + spCard.GetComponent<Cards>().colorId + "_" + convertSplitStrToStr(propertyList[ite], 3) + "_" + posId;

                        for (int i = 0; i < propertyList.Count; i++)
                        {
                            if (convertSplitStrToStr(propertyList[i], 4) == posId.ToString())
                            {
                                myPropertyCardObjList[i].GetComponent<Cards>().colorId = spCard.GetComponent<Cards>().colorId;
                                propertyList[i] = convertSplitStrToStr(propertyList[i], 0) + "_" + convertSplitStrToStr(propertyList[i], 1) + "_" + spCard.GetComponent<Cards>().colorId + "_" + convertSplitStrToStr(propertyList[i], 3) + "_" + convertSplitStrToStr(propertyList[i], 4);
                            }
                        }

                        if (spCard.GetComponent<Cards>().isDuelColor)
                        {
                            if (spCard.GetComponent<Cards>().angle == 180)
                            {
                                myPropertyCardObjList[ite].GetComponent<CardPropertyRotateTap>().rotate_180();
                            }
                            else
                            {
                                myPropertyCardObjList[ite].GetComponent<CardPropertyRotateTap>().rotate_0();
                            }
                        }
                    }

                }
            }

            // If only jokers are left on the slot the card came from, that slot goes back to
            // "all", in the dictionary, the card objects and the property list.
            if (spCard.GetComponent<Cards>().cardName != "joker")
            {
                int jikaNotSameAgainPlzCounter = 0;
                List<string> sameIdCardPropertyName = new List<string>();
                List<GameObject> sameIdCardObjList = new List<GameObject>();
                for (int i = 0; i < propertyList.Count; i++)
                {
                    // Relies on strings and objects being index-parallel.
                    if (int.Parse(convertSplitStrToStr(propertyList[i], 0)) == myPropertyCardObjList[i].GetComponent<Cards>().indexId)
                    {
                        if (changePlacingPositionId == int.Parse(convertSplitStrToStr(propertyList[i], 4)))
                        {
                            sameIdCardPropertyName.Add(propertyList[i]);
                            sameIdCardObjList.Add(myPropertyCardObjList[i]);
                        }
                    }
                }
                for (int i = 0; i < sameIdCardPropertyName.Count; i++)
                {
                    if (sameIdCardObjList[i].GetComponent<Cards>().cardName == "joker")
                    {
                        jikaNotSameAgainPlzCounter++;
                    }
                }
                // An emptied source slot gives two zero counts and changes nothing here; the
                // cleanup below frees it.
                if (jikaNotSameAgainPlzCounter == sameIdCardPropertyName.Count)
                {
                    for (int i = 0; i < sameIdCardPropertyName.Count; i++)
                    {
                        indexColorPropertyDictionary[changePlacingPositionId] = "all";
                        sameIdCardObjList[i].GetComponent<Cards>().colorId = "all";
                        propertyList[propertyList.IndexOf(sameIdCardPropertyName[i])] = convertSplitStrToStr(sameIdCardPropertyName[i], 0) + "_" + convertSplitStrToStr(sameIdCardPropertyName[i], 1) + "_all_" + convertSplitStrToStr(sameIdCardPropertyName[i], 3) + "_" + convertSplitStrToStr(sameIdCardPropertyName[i], 4);
                    }
                }
            }


            specialCardChangingPanel.SetActive(false);
            specialcardObj = null;

            if (!Globals.isCardTakenFromOpponent)
            {
                if (spCard.GetComponent<Cards>().cardName != "joker" || spCard.GetComponent<Cards>().cardName == "joker")
                {
                    for (int i = 0; i < my_propertycard_count_text.Length; i++)
                    {
                        propertyCardMarker[i].SetActive(false);
                    }
                    cardPayerIdListForMarker.Clear();
                    cardListForMarkerList.Clear();
                    moneyCardPayerIdListForMarker.Clear();
                    moneyCardListForMarkerList.Clear();

                    Globals.tempMoveCount--;
                    if (Globals.tempMoveCount < 0)
                    {
                        Globals.tempMoveCount = 0;
                    }
                    userMoveCountTxt.text = Globals.tempMoveCount.ToString();
                }
            }

            // The from-opponent flag lasts for a single move.
            Globals.isCardTakenFromOpponent = false;

            isCondition4 = true;
        }

        // Any slot with no entries is marked free.
        for (int i = 0; i < indexColorPropertyDictionary.Count; i++)
        {
            KeyValuePair<int, string> item = indexColorPropertyDictionary.ElementAt(i);
            int tempCnt = 0;

            for (int ite = 0; ite < propertyList.Count; ite++)
            {
                if (item.Key == int.Parse(convertSplitStrToStr(propertyList[ite], 4)))
                {
                    tempCnt++;
                }
            }
            if (tempCnt == 0)
            {
                indexColorPropertyDictionary[item.Key] = string.Empty;
            }
        }

        if (isCondition4)
        {
            for (int i = 0; i < my_propertycard_count_text.Length; i++)
            {
                propertyCardMarker[i].SetActive(false);
            }
            cardPayerIdListForMarker.Clear();
            cardListForMarkerList.Clear();
            moneyCardPayerIdListForMarker.Clear();
            moneyCardListForMarkerList.Clear();

            // Compacts slots and marks the moved card as received from CardTakenFromOpponentId;
            // when no check passed, the panel stays open and nothing is shifted.
            propertyCardShifting(propertyList, true, spCard.GetComponent<Cards>().IndexId, CardTakenFromOpponentId);
        }
    }

    /// <summary>
    /// Rehomes a dual card after a rotate (cardObj already has its new colour and angle). It goes
    /// to the first slot of that colour or "all" with room, and an "all" slot takes that colour. If
    /// the card was alone the old slot is freed; otherwise jokers left there take the new colour.
    /// The entry is rewritten and the board compacted.
    /// </summary>
    public void changePropertyCardByRotate(GameObject cardObj)
    {
        bool condition1 = false;
        bool condition2 = false;
        bool condition3 = false;
        List<string> propertyList = new List<string>();

        if (MyID == "P1")
        {
            propertyList = user1_propertyCards;
        }
        else if (MyID == "P2")
        {
            propertyList = user2_propertyCards;
        }
        else if (MyID == "P3")
        {
            propertyList = user3_propertyCards;
        }
        else if (MyID == "P4")
        {
            propertyList = user4_propertyCards;
        }
        else if (MyID == "P5")
        {
            propertyList = user5_propertyCards;
        }

        int searchState = 0;
        int currentPositionId = 0;
        string searchColorStr = string.Empty;
        int beforePlacingPositionId = 0;


        // The card's old colour and slot, read before anything is rewritten.
        for (int ite = 0; ite < propertyList.Count; ite++)
        {
            if (int.Parse(convertSplitStrToStr(propertyList[ite], 0)) == cardObj.GetComponent<Cards>().indexId)
            {
                searchColorStr = convertSplitStrToStr(propertyList[ite], 2);
                beforePlacingPositionId = int.Parse(convertSplitStrToStr(propertyList[ite], 4));
                break;
            }
        }

        List<int> searchList = new List<int>();

        // Candidate slots in key order: same colour as the new one, or "all".
        for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
        {
            KeyValuePair<int, string> item = indexColorPropertyDictionary.ElementAt(ite);
            if (cardObj.GetComponent<Cards>().colorId == item.Value || item.Value == "all")
            {
                searchList.Add(item.Key);
            }
        }

        // First candidate with room, e.g. candidates [1, 4] with slot 1 a full green set and slot
        // 4 one green give 4. With none, currentPositionId stays 0.
        for (int ite = 0; ite < searchList.Count; ite++)
        {
            int colCnt_changePos = 0;
            string colName_changePos = string.Empty;
            for (int ite2 = 0; ite2 < propertyList.Count; ite2++)
            {
                if (int.Parse(convertSplitStrToStr(propertyList[ite2], 4)) == searchList[ite] && convertSplitStrToStr(propertyList[ite2], 2) != "Bonus")
                {
                    colName_changePos = convertSplitStrToStr(propertyList[ite2], 2);
                    colCnt_changePos++;
                }
            }
            if (colCnt_changePos < colorSetDic[colName_changePos])
            {
                currentPositionId = searchList[ite];
                break;
            }
        }

        // Every non-Bonus entry on an "all" target takes the card's colour; object index i must
        // match string index i.
        if (indexColorPropertyDictionary[currentPositionId] == "all")
        {
            for (int i = 0; i < propertyList.Count; i++)
            {
                if (int.Parse(convertSplitStrToStr(propertyList[i], 4)) == currentPositionId && convertSplitStrToStr(propertyList[i], 2) != "Bonus")
                {
                    propertyList[i] = convertSplitStrToStr(propertyList[i], 0) + "_" + convertSplitStrToStr(propertyList[i], 1) + "_" + cardObj.GetComponent<Cards>().colorId + "_" + convertSplitStrToStr(propertyList[i], 3) + "_" + convertSplitStrToStr(propertyList[i], 4);
                    myPropertyCardObjList[i].GetComponent<Cards>().colorId = cardObj.GetComponent<Cards>().colorId;
                }
            }
            indexColorPropertyDictionary[currentPositionId] = cardObj.GetComponent<Cards>().colorId;
        }

        // Counts non-Bonus entries on the old slot, this card included.
        int checkPassForRemove = 0;
        for (int ite = 0; ite < propertyList.Count; ite++)
        {
            if (int.Parse(convertSplitStrToStr(propertyList[ite], 4)) == beforePlacingPositionId && convertSplitStrToStr(propertyList[ite], 2) != "Bonus")
            {
                checkPassForRemove++;
            }
        }

        if (checkPassForRemove == 1)
        {
            condition1 = true;
        }
        else if (checkPassForRemove > 1)
        {
            for (int i = 0; i < propertyList.Count; i++)
            {
                for (int j = 0; j < myPropertyCardObjList.Count; j++)
                {
                    if (int.Parse(convertSplitStrToStr(propertyList[i], 0)) == myPropertyCardObjList[j].GetComponent<Cards>().indexId)
                    {
                        if (int.Parse(convertSplitStrToStr(propertyList[i], 4)) == beforePlacingPositionId)
                        {
                            if (myPropertyCardObjList[j].GetComponent<Cards>().cardName == "joker")
                            {
                                propertyList[i] = convertSplitStrToStr(propertyList[i], 0) + "_" + convertSplitStrToStr(propertyList[i], 1) + "_" + cardObj.GetComponent<Cards>().colorId + "_Property_" + beforePlacingPositionId;
                                myPropertyCardObjList[j].GetComponent<Cards>().colorId = cardObj.GetComponent<Cards>().colorId;
                            }
                        }
                    }
                }
            }
            condition2 = true;
        }

        int index1;
        int CntVar = 0;
        if (condition1)
        {
            indexColorPropertyDictionary[beforePlacingPositionId] = string.Empty;
        }
        // The break right after the write is required: setting an element through the indexer
        // changes the list's version, and the enumerator would throw InvalidOperationException on
        // its next step.
        foreach (var item in propertyList)
        {
            index1 = int.Parse(convertSplitStrToStr(item, 0));
            if (index1 == cardObj.GetComponent<Cards>().indexId)
            {
                propertyList[CntVar] = cardObj.GetComponent<Cards>().indexId + "_" + cardObj.GetComponent<Cards>().angle + "_" + cardObj.GetComponent<Cards>().colorId + "_" + "property" + "_" + currentPositionId;

                myPropertyCardObjList[CntVar].GetComponent<Cards>().colorId = cardObj.GetComponent<Cards>().colorId;
                if (cardObj.GetComponent<Cards>().angle == 180)
                {
                    myPropertyCardObjList[CntVar].GetComponent<CardPropertyRotateTap>().rotate_180();
                }
                else
                {
                    myPropertyCardObjList[CntVar].GetComponent<CardPropertyRotateTap>().rotate_0();
                }
                break;
            }
            CntVar++;
        }
        propertyCardShifting(propertyList, true);
    }

    /// <summary>
    /// Compacts occupied slots to keys 0..k-1 in order, rewriting field 4 and moving objects. e.g.
    /// {0:red, 1:"", 2:green} becomes {0:red, 1:green, 2:""}. If whoPayTheCard is set, givenCardId
    /// is recorded as received for marker outlines. Then recounts and optionally pushes the board.
    /// </summary>
    public void propertyCardShifting(List<string> propertyList, bool doPropertyCardShiftingToServer = true, int givenCardId = -1, string whoPayTheCard = "")
    {
        Debug.Log("<<<<< propertyCardShifting  >> ");
        Debug.Log(givenCardId + "<<<<< propertyCardShifting  whoPayTheCard>> " + whoPayTheCard);
        List<int> temp = new List<int>();
        // Occupied slots in ascending key order.
        for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
        {
            KeyValuePair<int, string> item = indexColorPropertyDictionary.ElementAt(ite);
            if (item.Value != string.Empty)
            {
                temp.Add(item.Key);
            }
        }

        for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
        {
            indexColorPropertyDictionary[ite] = string.Empty;
        }

        // Each entry moves to a slot no higher than its old one while temp rises, so an entry
        // already moved is never matched again.
        for (int ite = 0; ite < temp.Count; ite++)
        {
            string color = string.Empty;
            for (int ite2 = 0; ite2 < propertyList.Count; ite2++)
            {
                if (int.Parse(convertSplitStrToStr(propertyList[ite2], 4)) == temp[ite])
                {
                    Debug.Log("DDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDDI  >>" + whoPayTheCard + "::" + convertSplitStrToStr(propertyList[ite2], 0));
                    // The slot's colour is the last non-Bonus, non-empty colour seen; a slot of
                    // Bonus entries alone ends up with an empty colour.
                    if (convertSplitStrToStr(propertyList[ite2], 2) != "Bonus" && convertSplitStrToStr(propertyList[ite2], 2) != string.Empty)
                    {
                        color = convertSplitStrToStr(propertyList[ite2], 2);
                    }


                    Debug.Log("gggggggggggggggggggggggggggggggggggggggggggggg  >>" + whoPayTheCard + "::" + convertSplitStrToStr(propertyList[ite2], 0));
                    if (int.Parse(convertSplitStrToStr(propertyList[ite2], 0)) == givenCardId && givenCardId >= 0 && whoPayTheCard != string.Empty)
                    {
                        Debug.Log("URI URI URI URI URI URI URI URI URI URI URI URI  >>" + whoPayTheCard + "::" + convertSplitStrToStr(propertyList[ite2], 0));
                        int cardId = int.Parse(convertSplitStrToStr(propertyList[ite2], 0));
                        cardListForMarkerList.Add(cardId);
                        cardPayerIdListForMarker.Add(whoPayTheCard);

                    }



                    propertyList[ite2] = convertSplitStrToStr(propertyList[ite2], 0) + "_" + convertSplitStrToStr(propertyList[ite2], 1) + "_" + convertSplitStrToStr(propertyList[ite2], 2) + "_" + convertSplitStrToStr(propertyList[ite2], 3) + "_" + ite;

                    // Object index equals string index.
                    myPropertyCardObjList[ite2].transform.position = new Vector3(myPropertyCardHolder[ite].transform.position.x, myPropertyCardHolder[ite].transform.position.y, myPropertyCardHolder[ite].transform.position.z);
                    myPropertyCardObjList[ite2].transform.SetParent(myPropertyCardHolder[ite].transform);
                    myPropertyCardObjList[ite2].transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

                }
            }
            indexColorPropertyDictionary[ite] = color;
        }
        countCards(propertyList, myproprtycard_count_bg, my_propertycard_count_text, "MyProperty");
        if (doPropertyCardShiftingToServer)
        {
            PlayerData_firebase._instance.changePlayerDataToFirebase("propertycards");
        }
    }

    /// <summary>
    /// Moves a Bonus card to slot posId only if that slot holds no card of the same name and is a
    /// complete set. Then it spends a move and clears markers; the board is compacted in every
    /// case.
    /// </summary>
    public void forSpecialCardPositionChange(int posId, GameObject spCard, List<string> propertyList)
    {
        int cnt = 0;
        string colCnt = string.Empty;
        int presentPositionId = 0;
        Debug.Log("forSpecialCardPositionChange card name: " + spCard.GetComponent<Cards>().cardName);
        // The same card name already on the target blocks the move.
        if (GetCardNameFromTheIndexNumber(posId, propertyList, spCard.GetComponent<Cards>().cardName))
        {
            return;
        }

        for (int ite = 0; ite < propertyList.Count; ite++)
        {
            if (int.Parse(convertSplitStrToStr(propertyList[ite], 4)) == posId && convertSplitStrToStr(propertyList[ite], 2) != "Bonus")
            {
                colCnt = convertSplitStrToStr(propertyList[ite], 2);
                cnt++;
            }
        }

        // e.g. yellow with 3 non-Bonus entries completes the set and accepts the card.
        if (colCnt != string.Empty && colorSetDic[colCnt] == cnt)
        {
            for (int ite = 0; ite < propertyList.Count; ite++)
            {
                if (int.Parse(convertSplitStrToStr(propertyList[ite], 0)) == spCard.GetComponent<Cards>().indexId)
                {
                    propertyList[ite] = convertSplitStrToStr(propertyList[ite], 0) + "_" + convertSplitStrToStr(propertyList[ite], 1) + "_" + convertSplitStrToStr(propertyList[ite], 2) + "_" + convertSplitStrToStr(propertyList[ite], 3) + "_" + posId;

                    // The entry keeps colour "Bonus"; the object is moved directly.
                    myPropertyCardObjList[ite].transform.position = new Vector3(myPropertyCardHolder[posId].transform.position.x, myPropertyCardHolder[posId].transform.position.y, myPropertyCardHolder[posId].transform.position.z);
                    myPropertyCardObjList[ite].transform.SetParent(myPropertyCardHolder[posId].transform);
                }
            }

            specialCardChangingPanel.SetActive(false);
            specialcardObj = null;
            for (int i = 0; i < my_propertycard_count_text.Length; i++)
            {
                propertyCardMarker[i].SetActive(false);
            }
            cardPayerIdListForMarker.Clear();
            cardListForMarkerList.Clear();

            moneyCardPayerIdListForMarker.Clear();
            moneyCardListForMarkerList.Clear();

            moneyCardPayerIdListForMarker.Clear();
            moneyCardListForMarkerList.Clear();

            {
                Globals.tempMoveCount--;
                if (Globals.tempMoveCount < 0)
                {
                    Globals.tempMoveCount = 0;
                }
                userMoveCountTxt.text = Globals.tempMoveCount.ToString();
            }
        }

        propertyCardShifting(propertyList);
    }
    #endregion

    #region BUTTON_CLICK_FUNCTIONS
    // used in confiscation
    public void close_specialCardPanel()
    {
        specialcardObj = null;
        specialCardChangingPanel.SetActive(false);

        Globals.isCardTakenFromOpponent = false;
    }

    // New popup
    public void press_close()
    {
        GameObject popup = Instantiate(Resources.Load("myprefab/popup/QuitGamePanel")) as GameObject;
        popup.transform.SetParent(gameCanvas.transform);
        popup.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        popup.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        popup.transform.localScale = new Vector3(1f, 1f, 1f);        
    }

    /// <summary>
    /// Records each hand slot's position and tweens the five dummy deck cards there one after
    /// another, e.g. (0.15, 0.1): the fifth starts 0.4 s later and lands at 0.55 s. Requires at
    /// least five hand cards.
    /// </summary>
    public void PlaceMyCards(float animduration, float animDelay)
    {
        pos.Clear();
        for (int ite = 0; ite < myHandsCards.Count; ite++)
        {
            pos.Add(myCardsPosHolder[ite].transform.position);

        }
        for (int ite2 = 0; ite2 < 5; ite2++)
        {
            iTween.MoveTo(dummyDeckCard[ite2], iTween.Hash("position", pos[ite2], "easetype", iTween.EaseType.linear, "time", animduration, "delay", animDelay * ite2, "oncomplete", "placeMyCardsOnComplete", "oncompletetarget", this.gameObject, "oncompleteparams", ite2));
        }
    }

    // when tween done, showing my card and hiding dummy cards that were used
    public void placeMyCardsOnComplete(int ite)
    {
        // iTween calls this on this.gameObject by name, passing the index given as
        // oncompleteparams.
        dummyDeckCard[ite].SetActive(false);
        myHandsCards[ite].SetActive(true);
    }
    /// <summary>
    /// Leaves every steal or deal mode and closes the card viewer.
    /// </summary>
    public void hidePanel()
    {
        isSly = isConfiscation = isPowerfulSly = isJokerDeal = isForcedDeal = isMerchantDeal = isDealBreaker = false;
        pressBtnType = string.Empty;
        cover.SetActive(false);
        tempShowCardPanel.SetActive(false);
    }

    /// <summary>
    /// Ends this seat's turn: surplus cards return (the coroutine later writes the hand and the
    /// server turn change), then the local turn index advances without a server write and moves and
    /// markers reset. Clearing isShuffleUser keeps cardTakeFromDeck_firstTime from drawing again.
    /// </summary>
    public void click_Pass()
    {
        Globals.isShuffleUser = false;
        Sounds._instance.cardPassPressEffect();
        cardsReturnToDeck();

        userTurnChange(false);

        Globals.tempMoveCount = 0;
        userMoveCountTxt.text = Globals.tempMoveCount.ToString();
        autoPass = 0;
        for (int i = 0; i < my_propertycard_count_text.Length; i++)
        {
            propertyCardMarker[i].SetActive(false);
        }
        cardPayerIdListForMarker.Clear();
        cardListForMarkerList.Clear();

        for (int i = 0; i < moneyCardMarker.Count; i++)
        {
            moneyCardMarker[i].SetActive(false);
        }

        moneyCardPayerIdListForMarker.Clear();
        moneyCardListForMarkerList.Clear();
        Debug.Log("================click_Pass=======click_Pass=========click_Pass========");


    }
    /// <summary>
    /// Clears local turn state and stops the timer without advancing the turn.
    /// </summary>
    public void ResetUserTurn()
    {
        passButton.SetActive(false);

        Globals.isTempGamePause = false;
        Globals.isShuffleUser = false;
        Globals.tempMoveCount = 0;
        userMoveCountTxt.text = Globals.tempMoveCount.ToString();
        autoPass = 0;

        userGameTimerStop();
    }
    /// <summary>
    /// Advances the 1-based turn index with wrap-around, e.g. with three seats 2 becomes 3 and 3
    /// becomes 1. Also clears markers, stops the timer and hides Pass.
    /// </summary>
    public void userTurnChange(bool shouldUpdateToServer = true)
    {

        for (int i = 0; i < my_propertycard_count_text.Length; i++)
        {
            propertyCardMarker[i].SetActive(false);
        }
        cardPayerIdListForMarker.Clear();
        cardListForMarkerList.Clear();

        for (int i = 0; i < moneyCardMarker.Count; i++)
        {
            moneyCardMarker[i].SetActive(false);
        }

        moneyCardPayerIdListForMarker.Clear();
        moneyCardListForMarkerList.Clear();
        Debug.Log("================click_Pass=======click_Pass=========click_Pass========");

        if (playerTurnCount < _instance.playerIdList.Count)
        {
            playerTurnCount++;
            if (playerTurnCount > _instance.playerIdList.Count)
            {
                playerTurnCount = 1;
            }
        }
        else
        {
            playerTurnCount = 1;
        }
        // Callers that already change the player through deleteCards pass false.
        if (shouldUpdateToServer)
        {
            CurrentPlayer_firebase._instance.changeCurrentPlayerToFirebase();
        }
        Debug.Log("userTurnChange userTurnChange userTurnChange userTurnChange userTurnChange >>playerTurnCount >>" + playerTurnCount);
        passButton.SetActive(false);
        autoPass = 0;
        Globals.isTempGamePause = false;
        userGameTimerStop();
    }

    /// <summary>
    /// Shows every board card of the tapped card's colour in the subset panel, from any slot, with
    /// add and rotate buttons on.
    /// </summary>
    public void mySubSetPropertyCardShow_old(GameObject searchCardObj)
    {
        tempSubSetCardsPanel = subSetCardsPanel[0];
        tempSubSetCardsPanel.SetActive(true);
        foreach (Transform child in subSet_container.transform)
        {
            Destroy(child.gameObject);
        }

        List<string> propertyList = new List<string>();
        if (MyID == "P1")
        {
            propertyList = user1_propertyCards;
        }
        else if (MyID == "P2")
        {
            propertyList = user2_propertyCards;
        }
        else if (MyID == "P3")
        {
            propertyList = user3_propertyCards;
        }
        else if (MyID == "P4")
        {
            propertyList = user4_propertyCards;
        }
        else if (MyID == "P5")
        {
            propertyList = user5_propertyCards;
        }

        GameObject tempCardObj = null;

        int cardId;
        float angle = float.MaxValue;
        string colorStr = string.Empty;

        for (int ite = 0; ite < propertyList.Count; ite++)
        {
            cardId = int.Parse(convertSplitStrToStr(propertyList[ite], 0));
            // Read as int into a float, so the 180 test below is exact.
            angle = int.Parse(convertSplitStrToStr(propertyList[ite], 1));
            colorStr = convertSplitStrToStr(propertyList[ite], 2);

            if (searchCardObj.GetComponent<Cards>().colorId == colorStr)
            {
                tempCardObj = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[cardId]}");
                tempCardObj = Instantiate(tempCardObj);
                tempCardObj.transform.SetParent(subSet_container.transform, false);

                if (angle == 180)
                {
                    tempCardObj.GetComponent<Cards>().angle = 180;
                    tempCardObj.GetComponent<Cards>().colorId = tempCardObj.GetComponent<Cards>().color2;
                    tempCardObj.GetComponent<CardPropertyRotateTap>().rotate_180();
                }

                if (tempCardObj.GetComponent<Cards>().addWildCardBtn != null)
                {
                    tempCardObj.GetComponent<Cards>().addWildCardBtn.SetActive(true);
                }

                if (tempCardObj.GetComponent<Cards>().dualCardRotateBtn != null)
                {
                    tempCardObj.GetComponent<Cards>().dualCardRotateBtn.SetActive(true);
                }
                tempCardObj.GetComponent<Cards>().indexId = cardId;
                DragHandlerForCard _di = tempCardObj.GetComponent<DragHandlerForCard>();
                if (_di)
                {
                    _di.enabled = false;
                }
                RectTransform rt = (RectTransform)tempCardObj.transform;
                Vector3 position = rt.transform.localPosition;
                position.x = 0;
                position.y = 0;
                position.z = 0;
                rt.transform.localPosition = position;

                tempCardObj.transform.localScale = new Vector3(1, 1, 1);
                GameParameters _gp = tempCardObj.GetComponent<GameParameters>();
                if (!tempCardObj.activeSelf)
                {
                    tempCardObj.SetActive(true);
                }
            }


        }
    }

    /// <summary>
    /// Per seat, sums moneyValue over property entries and eachCardValue over bank entries, then
    /// writes each panel's totals and LEDs. The seat comes from the panel name's digit; the local
    /// names map seats 1..5 in order, whatever MyID is. Closes the card viewers at the end.
    /// </summary>
    public void updateTotalMoneyPropertyValues()
    {
        int myTotalMoney = 0;
        int oppTotalMoney_1 = 0;
        int oppTotalMoney_2 = 0;
        int oppTotalMoney_3 = 0;
        int oppTotalMoney_4 = 0;

        int myTotalProperty = 0;
        int oppTotalProperty_1 = 0;
        int oppTotalProperty_2 = 0;
        int oppTotalProperty_3 = 0;
        int oppTotalProperty_4 = 0;

        if (user1_propertyCards.Count > 0)
        {
            foreach (var item in user1_propertyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                myTotalProperty = myTotalProperty + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["moneyValue"]);
            }
        }
        if (user2_propertyCards.Count > 0)
        {
            foreach (var item in user2_propertyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalProperty_1 = oppTotalProperty_1 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["moneyValue"]);
            }
        }
        if (user3_propertyCards.Count > 0)
        {
            foreach (var item in user3_propertyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalProperty_2 = oppTotalProperty_2 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["moneyValue"]);
            }
        }
        if (user4_propertyCards.Count > 0)
        {
            foreach (var item in user4_propertyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalProperty_3 = oppTotalProperty_3 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["moneyValue"]);
            }
        }
        if (user5_propertyCards.Count > 0)
        {
            foreach (var item in user5_propertyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));
                oppTotalProperty_4 = oppTotalProperty_4 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["moneyValue"]);
            }
        }

        //money value
        if (user1_moneyCards.Count > 0)
        {
            foreach (var item in user1_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                myTotalMoney = myTotalMoney + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }
        if (user2_moneyCards.Count > 0)
        {
            foreach (var item in user2_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalMoney_1 = oppTotalMoney_1 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }
        if (user3_moneyCards.Count > 0)
        {
            foreach (var item in user3_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalMoney_2 = oppTotalMoney_2 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }
        if (user4_moneyCards.Count > 0)
        {
            foreach (var item in user4_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalMoney_3 = oppTotalMoney_3 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }
        if (user5_moneyCards.Count > 0)
        {
            foreach (var item in user5_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalMoney_4 = oppTotalMoney_4 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }


        foreach (var playerObj in playerArr)
        {
            string playerId = playerObj.name;
            // Only names like "Player3" (seven characters) are matched.
            if (playerId.Length == 7)
            {
                if (playerId.Substring(playerId.Length - 1) == "1")
                {
                    playerObj.GetComponent<PlayerPanel>().TotalPropertyTxt.text = myTotalProperty.ToString() + " M";
                    playerObj.GetComponent<PlayerPanel>().TotalMoneyTxt.text = myTotalMoney.ToString() + " M";

                    LedVisible(user1_propertyCards, playerObj);
                }
                if (playerId.Substring(playerId.Length - 1) == "2")
                {
                    playerObj.GetComponent<PlayerPanel>().TotalPropertyTxt.text = oppTotalProperty_1.ToString() + " M";
                    playerObj.GetComponent<PlayerPanel>().TotalMoneyTxt.text = oppTotalMoney_1.ToString() + " M";

                    LedVisible(user2_propertyCards, playerObj);
                }
                if (playerId.Substring(playerId.Length - 1) == "3")
                {
                    playerObj.GetComponent<PlayerPanel>().TotalPropertyTxt.text = oppTotalProperty_2.ToString() + " M";
                    playerObj.GetComponent<PlayerPanel>().TotalMoneyTxt.text = oppTotalMoney_2.ToString() + " M";

                    LedVisible(user3_propertyCards, playerObj);
                }
                if (playerId.Substring(playerId.Length - 1) == "4")
                {
                    playerObj.GetComponent<PlayerPanel>().TotalPropertyTxt.text = oppTotalProperty_3.ToString() + " M";
                    playerObj.GetComponent<PlayerPanel>().TotalMoneyTxt.text = oppTotalMoney_3.ToString() + " M";
                    LedVisible(user4_propertyCards, playerObj);
                }
                if (playerId.Substring(playerId.Length - 1) == "5")
                {
                    playerObj.GetComponent<PlayerPanel>().TotalPropertyTxt.text = oppTotalProperty_4.ToString() + " M";
                    playerObj.GetComponent<PlayerPanel>().TotalMoneyTxt.text = oppTotalMoney_4.ToString() + " M";
                    LedVisible(user5_propertyCards, playerObj);
                }
            }
        }
        subSetCardsPanel[0].SetActive(false);
        opp_propertycard_panel.SetActive(false);
        opp_moneycard_panel.SetActive(false);
        cover.SetActive(false);
    }

    /// <summary>
    /// Returns one "_"-separated field, e.g. "23_180_green_property_2" gives "green" for 2 and "2"
    /// for 4. A missing field throws IndexOutOfRangeException, and no colour name may contain "_".
    /// </summary>
    public string convertSplitStrToStr(string Str, int index)
    {
        string[] splitArr = Str.Split(new char[] { '_' });

        return splitArr[index];
    }

    /// <summary>
    /// If every entry on slot posIndex is a joker, that slot and its entries become "all"; an empty
    /// slot leaves both counts at zero, and the loop changes nothing.
    /// </summary>
    public void allCardSpecialFunc(int posIndex, List<string> propertyList)
    {
        int jikaCounter = 0;
        List<string> jikaNamePlzCounter = new List<string>();
        List<GameObject> jikaObjList = new List<GameObject>();
        for (int i = 0; i < propertyList.Count; i++)
        {
            // Relies on strings and objects being index-parallel.
            if (int.Parse(convertSplitStrToStr(propertyList[i], 0)) == myPropertyCardObjList[i].GetComponent<Cards>().indexId)
            {
                if (posIndex == int.Parse(convertSplitStrToStr(propertyList[i], 4)))
                {
                    jikaNamePlzCounter.Add(propertyList[i]);
                    jikaObjList.Add(myPropertyCardObjList[i]);
                }
            }
        }
        for (int i = 0; i < jikaNamePlzCounter.Count; i++)
        {
            if (jikaObjList[i].GetComponent<Cards>().cardName == "joker")
            {
                jikaCounter++;
            }
        }
        // If every card on the holder is a joker, the holder becomes "all", in the dictionary, the
        // objects and propertyList.
        if (jikaCounter == jikaNamePlzCounter.Count)
        {
            for (int i = 0; i < jikaNamePlzCounter.Count; i++)
            {
                indexColorPropertyDictionary[posIndex] = "all";
                jikaObjList[i].GetComponent<Cards>().colorId = "all";
                propertyList[propertyList.IndexOf(jikaNamePlzCounter[i])] = convertSplitStrToStr(jikaNamePlzCounter[i], 0) + "_" + convertSplitStrToStr(jikaNamePlzCounter[i], 1) + "_all_" + convertSplitStrToStr(jikaNamePlzCounter[i], 3) + "_" + convertSplitStrToStr(jikaNamePlzCounter[i], 4);
            }
        }
    }

    /// <summary>
    /// Ends the game on this device: stops the online check, records the winner, clears the loader,
    /// shows the result and stops play. Only the winner's device sends GAME_END, with its own uid.
    /// </summary>
    public void setGameStatus(string winId, string reason_)
    {
        Debug.Log(string.Format("--- game status : {0} and reason is {1}", winId, reason_));
        UIHandlerFirebase._instance.StopCoroutine("StartOnlineCheckingLoop");
        Globals.winnerId = winId;

        Debug.Log("childCount ============>>" + _instance.loaderObj.transform.childCount);
        if (_instance.loaderObj.transform.childCount > 0)
        {
            // Destroy is deferred, so childCount and the indices stay stable during this loop.
            for (int i = 0; i < _instance.loaderObj.transform.childCount; i++)
            {
                GameObject child = _instance.loaderObj.transform.GetChild(i).gameObject;
                Destroy(child);
            }
        }
        _instance.loaderObj.SetActive(false);
        Resources.UnloadUnusedAssets();
        gameOverPanel.SetActive(true);

        stopGame();
        // A blank winner id leaves the description unchanged.
        if (Globals.winnerId.Trim().Length > 0)
        {
            if (Globals.languageChoosen == "Arabic")
            {
                gameOverDesc.text = ArabicFixer.Fix(ActionCardsLogicLib._instance.getPlayerName(winId) + "" + Translater._instance.moveDetailsText("WonTheGame") + Translater._instance.moveDetailsText(reason_));
            }
            else
            {
                gameOverDesc.text = ActionCardsLogicLib._instance.getPlayerName(winId) + " has won the game " + Translater._instance.moveDetailsText(reason_);
            }
        }

        if (MyID == Globals.winnerId)
        {
            Sounds._instance.cardWinEffect();
            if (Globals.languageChoosen == "Arabic")
            {
                gameOverSubHeading.text = ArabicFixer.Fix(" انتصر ");
            }
            else
            {
                gameOverSubHeading.text = "WIN";
            }
            gameOverSubHeading.color = Color.green;

            var obj = new MiniJsonObject();

            obj.AddField("type", "GAME_END");
            obj.AddField("accessToken", Globals.accessToken);
            obj.AddField("winningId", Globals.uid);
            obj.AddField("gameId", Globals.currentGameId);
            obj.AddField("userId", Globals.uid);

            Debug.Log(obj.ToString());

            SocketManager.Send(obj, CallGameEnd);
        }
        else
        {
            Sounds._instance.gameLooseEffect();
            if (Globals.languageChoosen == "Arabic")
            {
                gameOverSubHeading.text = ArabicFixer.Fix(" خسارة ");
            }
            else
            {
                gameOverSubHeading.text = "LOSS";
            }
            gameOverSubHeading.color = Color.red;
        }
    }

    /// <summary>
    /// Errorcode "2" sets Globals.errorCode and returns to the Login scene; "0" needs no action.
    /// </summary>
    private void CallGameEnd(MiniJsonObject msgObj, bool isError)
    {
        if (isError)
        {
            Debug.Log("--- CallGameEnd error: ");
        }
        else
        {
            Debug.Log("--- CallGameEnd guest recieved: " + msgObj.ToString());

            if (msgObj.GetField("errorcode", string.Empty) == "0")
            {

            }
            else if (msgObj.GetField("errorcode", string.Empty) == "2")
            {
                Globals.errorCode = 2;
                SceneManager.LoadScene("Login");
            }
        }
    }

    void leaveRoom()
    {

    }

    /// <summary>
    /// Clears the static start flags so Update cannot restart the game, stops the timer and hides
    /// panels and cards.
    /// </summary>
    public void stopGame()
    {
        SuffleCardEvent = false;
        GameStarted = false;
        Sounds._instance.stopMusic();
        userGameTimerStop();
        myTotalMoneyTxt.text = "0 M";

        for (int i = 0; i < playerArr.Count; i++)
        {
            playerArr[i].SetActive(false);
        }
        for (int i = 0; i < myPropertyCardObjList.Count; i++)
        {
            myPropertyCardObjList[i].SetActive(false);
        }
        for (int i = 0; i < myHandsCards.Count; i++)
        {
            myHandsCards[i].SetActive(false);
        }
        for (int i = 0; i < myproprtycard_count_bg.Length; i++)
        {
            myproprtycard_count_bg[i].SetActive(false);
        }
    }

    /// <summary>
    /// Leaves for the Win or Lost scene, or Home when the heading reads exactly "Problem
    /// Occurred!".
    /// </summary>
    public void afterGameOver()
    {
        Globals.myRoomId = string.Empty;
        Globals.gameCompletedOrNot = false;
        if (gameOverSubHeading.text == "Problem Occurred!")
        {
            SceneManager.LoadScene("Home");
            return;
        }
        if (MyID == Globals.winnerId)
        {
            Globals.winnerId = string.Empty;
            Sounds._instance.stopMusic();
            SceneManager.LoadScene("Win");
        }
        else
        {
            Globals.winnerId = string.Empty;
            Sounds._instance.stopMusic();
            SceneManager.LoadScene("Lost");
        }
    }

    /// <summary>
    /// Blank ids are ignored.
    /// </summary>
    public void setGameId(string str)
    {

        if (str.Trim().Length > 0) Globals.currentGameId = str;
    }

    /// <summary>
    /// Adds a move line at the top of the move log and appends it, with a local timestamp and MyID,
    /// to log.txt under persistentDataPath. The list is reversed and detached, the new entry is
    /// appended, and it is reversed again and reattached, e.g. [B, A] becomes [C, B, A].
    /// </summary>
    public void showUserMoves(string str)
    {
        reverseTheObjectListAndMakeItParentFree(updateTxtObjects);

        if (Globals.languageChoosen == "Arabic")
        {
            // Arabic text is fixed and split into display lines, each added separately.
            var strList = Translater._instance.methodDealingMultilineArabic(MyArabicFixer.Fix(str));
            Text popupMsgText = null;
            SimpalTextUpdate obj = Instantiate(textParentPrefab).GetComponent<SimpalTextUpdate>();

            for (var i = 0; i < strList.Count; i++)
            {
                obj.AddText(strList[i]);
            }
            obj.AddText("-----------");

            updateTxtObjects.Add(obj.gameObject);
        }
        else
        {
            SimpalTextUpdate obj = Instantiate(textParentPrefab).GetComponent<SimpalTextUpdate>();
            obj.AddText(str);
            obj.AddText("-----------");

            updateTxtObjects.Add(obj.gameObject);
        }

        updateTxtObjects.Reverse();


        for (int ite = 0; ite < updateTxtObjects.Count; ite++)
        {
            // The parent setter keeps world position, and the scale is reset afterwards.
            updateTxtObjects[ite].gameObject.transform.parent = moveUpdateTxtParent.transform;
            updateTxtObjects[ite].gameObject.transform.localScale = Vector3.one;
        }

        string what = "This device ======MyID >>" + _instance.MyID + "\n";

        what += string.Format("[{0}] {1}\n",
            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            str);
        string path = Path.Combine(Application.persistentDataPath, "log.txt");
        // Append mode creates the file if it does not exist.
        StreamWriter writer = new StreamWriter(path, true);
        writer.WriteLine(what);
        writer.Close();
    }

    public void reverseTheObjectList(List<GameObject> objList)
    {
        objList.Reverse();
    }

    public void reverseTheObjectListAndMakeItParentFree(List<GameObject> objList)
    {
        objList.Reverse();
        for (int i = 0; i < objList.Count; i++)
        {
            objList[i].transform.parent = null;
        }
    }

    public void broadCastUserMoveDetail(string type, string card)
    {
        EvUserMoveDetail_firbase._instance.changeEvUserMoveDetailToFirebase(Globals.userName, _instance.MyID, type, card);
    }

    /// <summary>
    /// True when the colour occupies two or more board slots.
    /// </summary>
    bool dualExistanceOfColorInDictionary(string col)
    {
        bool status = false;
        int cntr = 0;
        foreach (KeyValuePair<int, string> item in indexColorPropertyDictionary)
        {
            if (col == item.Value)
            {
                cntr++;
            }
        }

        if (cntr > 1)
        {
            status = true;
        }

        return status;
    }

    /// <summary>
    /// Opens the subset panel for the tapped card's slot, one copy per entry, and enables buttons
    /// by state. Received cards get outlines, rotate and move buttons hide on overfull slots, and
    /// the single-colour move needs a duplicate colour and moves left. Rent shows Pay on eligible
    /// cards, confiscation shows Give Back, and Monopoly shows Pay on all.
    /// </summary>
    public void mySubSetPropertyCardShow(GameObject searchCardObj)
    {
        Debug.Log("================>>> mySubSetPropertyCardShow<<<====================");

        List<string> propertyList = new List<string>();
        if (MyID == "P1")
        {
            propertyList = user1_propertyCards;
        }
        else if (MyID == "P2")
        {
            propertyList = user2_propertyCards;
        }
        else if (MyID == "P3")
        {
            propertyList = user3_propertyCards;
        }
        else if (MyID == "P4")
        {
            propertyList = user4_propertyCards;
        }
        else if (MyID == "P5")
        {
            propertyList = user5_propertyCards;
        }

        GameObject tempCardObj = null;

        int cardId;
        float angle = float.MaxValue;
        string colorStr = string.Empty;

        int postion = 0;
        // A card not found falls back to slot 0.
        int posIndex = getPosIndOfTappedPropCard(searchCardObj, propertyList);
        int total_number_in_the_cur_color = GetPropertyCardNumberFromTheIndexNumber(posIndex, propertyList);
        bool isAlredayDualPresent_colorInDict = dualExistanceOfColorInDictionary(searchCardObj.GetComponent<Cards>().colorId);

        // During confiscation a complete set does not open.
        if (isConfiscation && GetPropertyCardNumberFromTheIndexNumber(posIndex, propertyList) >= colorSetDic[searchCardObj.GetComponent<Cards>().colorId])
        {
            return;
        }
        tempSubSetCardsPanel = subSetCardsPanel[0];
        tempSubSetCardsPanel.SetActive(true);
        foreach (Transform child in subSet_container.transform)
        {
            Destroy(child.gameObject);
        }

        // Each list holds the slot number once per matching card, so IndexOf(posIndex) > -1 means
        // the slot contains that named card.
        List<int> breakableSetChk = checkForCardExist(posIndex, "PrivateArea");
        List<int> breakableSetChk_2 = checkForCardExist(posIndex, "Church");
        List<int> breakableSetChk_3 = checkForCardExist(posIndex, "House");
        List<int> breakableSetChk_4 = checkForCardExist(posIndex, "Hotel");

        int totalSetPresentCounter = 0;
        int posId = 0;

        bool isWantYouToAddWildCard = false;
        for (int ite = 0; ite < propertyList.Count; ite++)
        {
            posId = int.Parse(convertSplitStrToStr(propertyList[ite], 4));
            if (posId == posIndex)
            {
                totalSetPresentCounter++;
            }
        }
        string isHalfBrokenSetCol = indexColorPropertyDictionary[posIndex];
        int isHalfBrokenSetVal = colorSetDic[isHalfBrokenSetCol];
        // The slot holds no more entries than its colour's set size.
        if (isHalfBrokenSetVal >= totalSetPresentCounter)
        {
            isWantYouToAddWildCard = true;
        }

        for (int i = 0; i < cardListForMarkerList.Count; i++)
        {
            Debug.Log("UUUUUUUUUUUUUUUU>> " + cardListForMarkerList[i]);
        }

        for (int ite = 0; ite < propertyList.Count; ite++)
        {
            cardId = int.Parse(convertSplitStrToStr(propertyList[ite], 0));
            angle = int.Parse(convertSplitStrToStr(propertyList[ite], 1));
            colorStr = convertSplitStrToStr(propertyList[ite], 2);
            postion = int.Parse(convertSplitStrToStr(propertyList[ite], 4));
            if (postion == posIndex)
            {
                Debug.Log(cardId + "-------WWWWWWWWWWWWWWWWWWWW------->>" + cardId);
                tempCardObj = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[cardId]}");
                tempCardObj = Instantiate(tempCardObj);

                Debug.Log("7777777777777777777777777>>cardListForMarkerList.count >> " + cardListForMarkerList.Count + "<><>" + cardListForMarkerList.IndexOf(cardId));
                Debug.Log("8888888888888888888888888888>>cardPayerIdListForMarker.count >>" + cardPayerIdListForMarker.Count);



                // Outline colour comes from the payer seat, e.g. payer "P3" picks colour index 2.
                if (cardListForMarkerList.IndexOf(cardId) > -1 && cardPayerIdListForMarker.Count > 0)
                {
                    int cardPlayerPos = cardListForMarkerList.IndexOf(cardId);
                    string accessId = cardPayerIdListForMarker[cardPlayerPos];
                    int payerId = int.Parse(accessId.Substring(accessId.Length - 1));
                    if (tempCardObj.GetComponent<Outline>())
                    {
                        tempCardObj.GetComponent<Outline>().enabled = true;
                        tempCardObj.GetComponent<Outline>().effectColor = new Color32(Globals.playerColorR[payerId - 1], Globals.playerColorG[payerId - 1], Globals.playerColorB[payerId - 1], 255);

                    }
                }

                tempCardObj.transform.SetParent(subSet_container.transform);

                if (angle == 180)
                {
                    tempCardObj.GetComponent<Cards>().angle = 180;
                    tempCardObj.GetComponent<Cards>().colorId = tempCardObj.GetComponent<Cards>().color2;
                    tempCardObj.GetComponent<CardPropertyRotateTap>().rotate_180();
                }


                if (tempCardObj.GetComponent<Cards>().addWildCardBtn != null && !isRentFlag)
                {
                    tempCardObj.GetComponent<Cards>().addWildCardBtn.SetActive(true);
                }
                if (tempCardObj.GetComponent<Cards>().dualCardRotateBtn != null && !isRentFlag)
                {
                    tempCardObj.GetComponent<Cards>().dualCardRotateBtn.SetActive(true);
                }
                if (tempCardObj.GetComponent<Cards>().moveToDiffSet != null && !isRentFlag)
                {
                    Debug.Log("FGFGFGFGFGFGFG");

                    if (!isWantYouToAddWildCard && tempCardObj.GetComponent<Cards>().cat != "Bonus")
                    {
                        tempCardObj.GetComponent<Cards>().moveToDiffSet.SetActive(true);
                    }
                    else
                    {
                        tempCardObj.GetComponent<Cards>().moveToDiffSet.SetActive(true);
                    }
                }
                // Counts include Bonus entries, e.g. a complete brown pair plus a House gives 3 >
                // 2 and hides rotate and move.
                if (tempCardObj.GetComponent<Cards>().cat != "Bonus")
                {
                    if (total_number_in_the_cur_color > colorSetDic[colorStr])
                    {
                        if (tempCardObj.GetComponent<Cards>().dualCardRotateBtn != null && !isRentFlag)
                        {
                            tempCardObj.GetComponent<Cards>().dualCardRotateBtn.SetActive(false);
                        }
                        if (tempCardObj.GetComponent<Cards>().moveToDiffSet != null && !isRentFlag)
                        {
                            tempCardObj.GetComponent<Cards>().moveToDiffSet.SetActive(false);
                        }
                    }
                }

                if (isAlredayDualPresent_colorInDict && isWantYouToAddWildCard)
                {
                    if (tempCardObj.GetComponent<Cards>().btnChangePositionForSingleColor != null && Globals.tempMoveCount > 0)
                    {
                        tempCardObj.GetComponent<Cards>().btnChangePositionForSingleColor.gameObject.SetActive(true);
                    }
                }

                // In rent, a card can pay only if the slot has none of the four named cards, the
                // set is incomplete and the card has a non-zero value, e.g. 2 of 3 reds show Pay
                // while a full red set does not.
                if (isRentFlag && breakableSetChk.IndexOf(posIndex) == -1 && breakableSetChk_2.IndexOf(posIndex) == -1 && breakableSetChk_3.IndexOf(posIndex) == -1 && breakableSetChk_4.IndexOf(posIndex) == -1 && GetPropertyCardNumberFromTheIndexNumber(postion, propertyList) < colorSetDic[colorStr] && tempCardObj.GetComponent<Cards>().eachCardValue != 0)
                {
                    tempCardObj.GetComponent<Cards>().btnPay.gameObject.SetActive(true);
                }
                else
                {
                    if (isRentFlag && breakableSetChk.IndexOf(posIndex) == -1)
                    {
                        if (breakableSetChk_2.IndexOf(posIndex) > -1 || breakableSetChk_3.IndexOf(posIndex) > -1 || breakableSetChk_4.IndexOf(posIndex) > -1)
                        {
                            if (tempCardObj.GetComponent<Cards>().cat == "Bonus")
                            {
                                Debug.Log("+++++++++++++++++++++++++++++ADADADADAD:");
                            }
                        }
                    }
                }
                if (isConfiscation)
                {
                    tempCardObj.GetComponent<Cards>().btnGiveBackToPropertyPile.gameObject.SetActive(true);
                }

                if (isMonopolyFlag)
                {
                    if (tempCardObj.GetComponent<Cards>().isDuelColor)
                    {
                        tempCardObj.GetComponent<Cards>().dualCardRotateBtn.SetActive(false);
                    }
                    if (tempCardObj.GetComponent<Cards>().addWildCardBtn)
                    {
                        tempCardObj.GetComponent<Cards>().addWildCardBtn.SetActive(false);
                    }
                    tempCardObj.GetComponent<Cards>().btnPay.gameObject.SetActive(true);
                }

                // The copy is a viewer only: drag off, position zeroed so the container's layout
                // places it.
                tempCardObj.GetComponent<Cards>().indexId = cardId;
                DragHandlerForCard _di = tempCardObj.GetComponent<DragHandlerForCard>();
                if (_di)
                {
                    _di.enabled = false;
                }
                RectTransform rt = (RectTransform)tempCardObj.transform;
                Vector3 position = rt.transform.localPosition;
                position.x = 0;
                position.y = 0;
                position.z = 0;
                rt.transform.localPosition = position;

                tempCardObj.transform.localScale = new Vector3(1, 1, 1);
                GameParameters _gp = tempCardObj.GetComponent<GameParameters>();
                if (!tempCardObj.activeSelf)
                {
                    tempCardObj.SetActive(true);
                }
            }
        }
    }

    public void press_msg_ok()
    {
        msgBox.SetActive(false);
    }
    /// <summary>
    /// Rebuilds a popup with one copy per entry, outlines money, action or bonus cards received
    /// this turn, and turns 180-degree cards. Buttons follow the active mode: Pay in rent, Return
    /// in return mode, Give Back for confiscation, sly and forced deals, for jokers in joker deals,
    /// and for affordable non-jokers in merchant deals.
    /// </summary>
    public void populatePropertyCardPopup(List<string> cards, GameObject GameOptionButtonContainer)
    {
        Debug.Log("populatePropertyCardPopup");
        foreach (Transform child in GameOptionButtonContainer.transform)
        {
            Destroy(child.gameObject);
        }

        GameObject cardObjCopy = null;
        GameObject cardObj = null;
        int r;
        int angle;

        for (int ite = 0; ite < cards.Count; ite++)
        {
            r = int.Parse(convertSplitStrToStr(cards[ite], 0));
            angle = int.Parse(convertSplitStrToStr(cards[ite], 1));
            cardObjCopy = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[r]}");
            cardObjCopy = Instantiate(cardObjCopy);
            cardObjCopy.GetComponent<Cards>().indexId = r;

            // Outline colour from the payer's seat digit, as in the property markers.
            if (moneyCardListForMarkerList.IndexOf(r) > -1 && moneyCardPayerIdListForMarker.Count > 0)
            {
                if (cardObjCopy.GetComponent<Cards>().cat == "Money" || cardObjCopy.GetComponent<Cards>().cat == "Action" || cardObjCopy.GetComponent<Cards>().cat == "Bonus")
                {
                    int cardPlayerPos = moneyCardListForMarkerList.IndexOf(r);
                    string accessId = moneyCardPayerIdListForMarker[cardPlayerPos];
                    int lastNumber = int.Parse(accessId.Substring(accessId.Length - 1));

                    if (cardObjCopy.GetComponent<Outline>())
                    {
                        Outline outline = cardObjCopy.GetComponent<Outline>();
                        Debug.Log("==Color Color Color Color Color Color Color==============>>" + Globals.playerColorR[lastNumber - 1] + ":" + Globals.playerColorG[lastNumber - 1] + ":" + Globals.playerColorB[lastNumber - 1]);
                        outline.enabled = true;
                        outline.effectColor = new Color32(Globals.playerColorR[lastNumber - 1], Globals.playerColorG[lastNumber - 1], Globals.playerColorB[lastNumber - 1], 255);
                    }
                }
            }

            // A 180-degree card shows its second colour.
            if (angle == 180)
            {
                cardObjCopy.GetComponent<Cards>().angle = 180;
                cardObjCopy.GetComponent<Cards>().colorId = cardObjCopy.GetComponent<Cards>().color2;
                cardObjCopy.GetComponent<CardPropertyRotateTap>().rotate_180();
            }
            cardObjCopy.transform.SetParent(GameOptionButtonContainer.transform);
            if (angle == 180)
            {
                cardObjCopy.GetComponent<Cards>().angle = 180;
                cardObjCopy.GetComponent<Cards>().colorId = cardObjCopy.GetComponent<Cards>().color2;
                Vector3 wanttoFlip = cardObjCopy.transform.localScale;
                wanttoFlip.y = -cardObjCopy.transform.localScale.y;
                cardObjCopy.transform.localScale = wanttoFlip;
            }

            DragHandlerForCard _di = cardObjCopy.GetComponent<DragHandlerForCard>();
            if (_di)
            {
                _di.enabled = false;
            }

            if (isRentFlag)
            {
                if (cardObjCopy.GetComponent<Cards>() && (cardObjCopy.GetComponent<Cards>().btnPay != null))
                {
                    cardObjCopy.GetComponent<Cards>().btnPay.gameObject.SetActive(true);
                }
            }
            if (isReturnFlag)
            {
                if (cardObjCopy.GetComponent<Cards>() && (cardObjCopy.GetComponent<Cards>().btnReturn != null))
                {
                    cardObjCopy.GetComponent<Cards>().btnReturn.gameObject.SetActive(true);
                }
            }
            if (isConfiscation || isSly || isPowerfulSly || isForcedDeal)
            {
                if (cardObjCopy.GetComponent<Cards>().btnGiveBackToPropertyPile != null)
                {
                    cardObjCopy.GetComponent<Cards>().btnGiveBackToPropertyPile.gameObject.SetActive(true);
                }
            }
            if (isJokerDeal)
            {
                if (cardObjCopy.GetComponent<Cards>().cardName == "joker" && (cardObjCopy.GetComponent<Cards>().btnGiveBackToPropertyPile != null))
                {
                    cardObjCopy.GetComponent<Cards>().btnGiveBackToPropertyPile.gameObject.SetActive(true);
                }
            }
            // Reads the number before the space in "N M", e.g. "7 M" allows cards with moneyValue
            // up to 7.
            if (isMerchantDeal)
            {
                string[] str = _instance.myTotalMoneyTxt.text.Split(' ');
                if (cardObjCopy.GetComponent<Cards>().moneyValue <= int.Parse(str[0]))
                {
                    if (cardObjCopy.GetComponent<Cards>().btnGiveBackToPropertyPile != null && cardObjCopy.GetComponent<Cards>().cardName != "joker")
                    {
                        cardObjCopy.GetComponent<Cards>().btnGiveBackToPropertyPile.gameObject.SetActive(true);
                    }
                }
            }

            RectTransform rt = (RectTransform)cardObjCopy.transform;
            Vector3 position = rt.transform.localPosition;
            position.x = 0;
            position.y = 0;
            position.z = 0;
            rt.transform.localPosition = position;

            {
                cardObjCopy.transform.localScale = new Vector3(1, 1, 1);
            }

            if (!cardObjCopy.activeSelf)
            {
                cardObjCopy.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Points the arrow at the tapped panel and shows the seat's board at 0.65 scale; the seat is
    /// the last character of the panel name.
    /// </summary>
    public void press_oponent_property_info(GameObject PlayerObj)
    {
        for (int i = 0; i < opp_propertycard_panelArrow.Length; i++)
        {
            opp_propertycard_panelArrow[i].SetActive(false);
        }
        pressBtnType = "Property";

        opp_propertycard_panelArrow[playerArr.IndexOf(PlayerObj)].SetActive(true);

        string playerId = PlayerObj.name;
        if (playerId.Substring(playerId.Length - 1) == "1")
        {
            showCardPanel_level1(opp_propertycard_posHolder, user1_propertyCards, "Property", 0.65f);
        }
        else if (playerId.Substring(playerId.Length - 1) == "2")
        {
            showCardPanel_level1(opp_propertycard_posHolder, user2_propertyCards, "Property", 0.65f);
        }
        else if (playerId.Substring(playerId.Length - 1) == "3")
        {
            showCardPanel_level1(opp_propertycard_posHolder, user3_propertyCards, "Property", 0.65f);
        }
        else if (playerId.Substring(playerId.Length - 1) == "4")
        {
            showCardPanel_level1(opp_propertycard_posHolder, user4_propertyCards, "Property", 0.65f);
        }
        else if (playerId.Substring(playerId.Length - 1) == "5")
        {
            showCardPanel_level1(opp_propertycard_posHolder, user5_propertyCards, "Property", 0.65f);
        }
    }

    /// <summary>
    /// Shows the tapped seat's bank; does nothing during confiscation.
    /// </summary>
    public void press_oponent_money_info(GameObject PlayerObj)
    {
        if (isConfiscation)
            return;

        for (int i = 0; i < opp_moneycard_panelArrow.Length; i++)
        {
            opp_moneycard_panelArrow[i].SetActive(false);
        }
        opp_moneycard_panelArrow[playerArr.IndexOf(PlayerObj)].SetActive(true);
        pressBtnType = "Money";

        string playerId = PlayerObj.name;
        if (playerId.Substring(playerId.Length - 1) == "1")
        {
            showCardPanel_level1(opp_moneycard_posHolder, user1_moneyCards, "Money", 0.65f);
        }
        else if (playerId.Substring(playerId.Length - 1) == "2")
        {
            showCardPanel_level1(opp_moneycard_posHolder, user2_moneyCards, "Money", 0.65f);
        }
        else if (playerId.Substring(playerId.Length - 1) == "3")
        {
            showCardPanel_level1(opp_moneycard_posHolder, user3_moneyCards, "Money", 0.65f);
        }
        else if (playerId.Substring(playerId.Length - 1) == "4")
        {
            showCardPanel_level1(opp_moneycard_posHolder, user4_moneyCards, "Money", 0.65f);
        }
        else if (playerId.Substring(playerId.Length - 1) == "5")
        {
            showCardPanel_level1(opp_moneycard_posHolder, user5_moneyCards, "Money", 0.65f);
        }
    }

    /// <summary>
    /// Shows this seat's bank at full scale; does nothing during confiscation.
    /// </summary>
    public void press_my_money_info()
    {
        if (isConfiscation)
            return;

        pressBtnType = "Money";

        if (MyID == "P1")
        {
            showCardPanel_level1(my_moneycard_posHolder, user1_moneyCards, "MyMoney", 1f);
        }
        else if (MyID == "P2")
        {
            showCardPanel_level1(my_moneycard_posHolder, user2_moneyCards, "MyMoney", 1f);
        }
        else if (MyID == "P3")
        {
            showCardPanel_level1(my_moneycard_posHolder, user3_moneyCards, "MyMoney", 1f);
        }
        else if (MyID == "P4")
        {
            showCardPanel_level1(my_moneycard_posHolder, user4_moneyCards, "MyMoney", 1f);
        }
        else if (MyID == "P5")
        {
            showCardPanel_level1(my_moneycard_posHolder, user5_moneyCards, "MyMoney", 1f);
        }

    }
    /// <summary>
    /// Returns the slot of the tapped card's entry, or 0 if none is found.
    /// </summary>
    private int getPosIndOfTappedPropCard(GameObject tappedCardObj, List<string> cards)
    {
        int posIndex = 0;
        int cardId;
        for (int ite = 0; ite < cards.Count; ite++)
        {
            cardId = int.Parse(convertSplitStrToStr(cards[ite], 0));
            if (cardId == tappedCardObj.GetComponent<Cards>().indexId)
            {
                posIndex = int.Parse(convertSplitStrToStr(cards[ite], 4));
                break;
            }
        }
        return posIndex;
    }

    /// <summary>
    /// Opens a group from the last level-one list: a property slot, or all bank cards of the tapped
    /// card's value. In steal modes Bonus cards and protected sets are refused first.
    /// </summary>
    public void showCardPanel_level2(GameObject clickCardObj, string cardType)
    {
        for (int ite = 0; ite < TempSubSetCardPosHolder.Length; ite++)
        {
            Transform posHolder = TempSubSetCardPosHolder[ite].transform;
            foreach (Transform child in posHolder)
            {
                Destroy(child.gameObject);
            }
        }

        GameObject tempCardObj = null;
        int total_number_in_the_cur_color = 0;

        List<string> cards = new List<string>();

        int cardId;
        string colorId;
        int position;

        int posIndex = getPosIndOfTappedPropCard(clickCardObj, subSetCardsArr);
        // Confiscation, sly, forced and merchant deals refuse a slot at or above its set size.
        // Powerful sly and joker deals below refuse only above it, e.g. a full green set of 3
        // passes them but a green set plus a House (4) does not.
        if (isConfiscation || isSly || isForcedDeal || isMerchantDeal)
        {
            if (clickCardObj.GetComponent<Cards>().colorId == "Bonus")
            {
                return;
            }
            if (GetPropertyCardNumberFromTheIndexNumber(posIndex, subSetCardsArr) >= colorSetDic[clickCardObj.GetComponent<Cards>().colorId])
            {
                return;
            }
        }

        if (isPowerfulSly)
        {
            if (clickCardObj.GetComponent<Cards>().colorId == "Bonus")
            {
                return;
            }
            if (GetPropertyCardNumberFromTheIndexNumber(posIndex, subSetCardsArr) > colorSetDic[clickCardObj.GetComponent<Cards>().colorId])
            {
                return;
            }
        }

        if (isJokerDeal)
        {
            if (clickCardObj.GetComponent<Cards>().colorId == "Bonus")
            {
                return;
            }
            if (GetPropertyCardNumberFromTheIndexNumber(posIndex, subSetCardsArr) > colorSetDic[clickCardObj.GetComponent<Cards>().colorId])
            {
                return;
            }
        }

        tempSubSetCardsPanel.SetActive(true);
        foreach (var item in subSetCardsArr)
        {
            cardId = int.Parse(convertSplitStrToStr(item, 0));
            colorId = convertSplitStrToStr(item, 2);
            position = int.Parse(convertSplitStrToStr(item, 4));
            // pressBtnType decides whether cards match by slot or by money value.
            if (posIndex == position && pressBtnType == "Property")
            {
                cards.Add(item);
            }
            else if (System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]) == clickCardObj.GetComponent<Cards>().eachCardValue && pressBtnType == "Money")
            {
                cards.Add(item);
            }
        }

        // showing pay rent pop for stealting money cards and property cards

        if (cardType == "Property" || cardType == "Money" || clickCardObj.GetComponent<Cards>().eachCardValue > 0 || clickCardObj.GetComponent<Cards>().cardName == "OpenCheque")
        {
            populatePropertyCardPopup(cards, subSet_container);
        }
    }

    /// <summary>
    /// Shows the hand of the seat on panel playerId in the opponent property panel, or a message
    /// when it is empty. Panel names "PlayerN" or "PN" select the seat, and there must be a holder
    /// for every hand card.
    /// </summary>
    public void showOpponentHandCards(int playerId)
    {
        _instance.rentPanel.SetActive(false);
        if (Globals.languageChoosen == "Arabic")
        {
            _instance.rentPanelTxt.text = MyArabicFixer.Fix("اختر الخصم الذي تريد كشف بطاقات يده");
        }
        else
        {
            _instance.rentPanelTxt.text = "Tap to select opponent to view opponent's hand";
        }

        tempShowCardPanel = opp_propertycard_panel;

        for (int i = 0; i < opp_propertycard_panelArrow.Length; i++)
        {
            opp_propertycard_panelArrow[i].SetActive(false);
        }

        for (int i = 0; i < opp_proprtycard_count_bg.Length; i++)
        {
            opp_proprtycard_count_bg[i].gameObject.SetActive(false);
        }
        opp_propertycard_panelArrow[playerId].SetActive(true);

        for (int i = 0; i < opp_propertycard_posHolder.Length; i++)
        {
            Transform posHolder = opp_propertycard_posHolder[i].transform;
            int cnt = posHolder.childCount;
            // Destroy is deferred, so GetChild(j) stays valid while counting up.
            for (int j = 0; j < cnt; j++)
            {
                Destroy(posHolder.GetChild(j).gameObject);
            }
        }

        GameObject tempCardObj = null;
        List<int> handArr = new List<int>();

        if ((playerArr[playerId].name == "Player1") || (playerArr[playerId].name == "P1"))
        {
            handArr = user1;
        }
        else if ((playerArr[playerId].name == "Player2") || (playerArr[playerId].name == "P2"))
        {
            handArr = user2;
        }
        else if ((playerArr[playerId].name == "Player3") || (playerArr[playerId].name == "P3"))
        {
            handArr = user3;
        }
        else if ((playerArr[playerId].name == "Player4") || (playerArr[playerId].name == "P4"))
        {
            handArr = user4;
        }
        else if ((playerArr[playerId].name == "Player5") || (playerArr[playerId].name == "P5"))
        {
            handArr = user5;
        }

        opp_propertycard_panel.SetActive(true);
        if (handArr.Count == 0)
        {
            opp_propertycard_panel.SetActive(false);
            _instance.userComment.SetActive(true);
            if (Globals.languageChoosen == "Arabic")
            {
                userCommentTxt.text = MyArabicFixer.Fix("لا يوجد بطاقات لدى اللاعب");
            }
            else
            {
                _instance.userCommentTxt.text = "User's hand is empty - No card to show.";
            }
        }

        for (int cnt = 0; cnt < handArr.Count; cnt++)
        {
            tempCardObj = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[handArr[cnt]]}");
            tempCardObj = Instantiate(tempCardObj);
            tempCardObj.transform.position = new Vector3(opp_propertycard_posHolder[cnt].transform.position.x, opp_propertycard_posHolder[cnt].transform.position.y, opp_propertycard_posHolder[cnt].transform.position.z);
            tempCardObj.transform.SetParent(opp_propertycard_posHolder[cnt].transform);
            tempCardObj.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

            if (tempCardObj.GetComponent<DragHandlerForCard>())
            {
                DragHandlerForCard _di = tempCardObj.GetComponent<DragHandlerForCard>();
                _di.enabled = false;
            }
            if (tempCardObj.GetComponent<DragHandlerForMoneyCard>())
            {
                DragHandlerForMoneyCard _di = tempCardObj.GetComponent<DragHandlerForMoneyCard>();
                _di.enabled = false;
            }
        }
    }
    /// <summary>
    /// Clears every holder, then shows the list in the panel for its type with counts. Property
    /// cards go by slot; bank cards are grouped by value in order of first appearance, e.g. values
    /// 1,3,1,5 use holders 0,1,0,2. The list is kept for showCardPanel_level2 even when empty.
    /// </summary>
    public void showCardPanel_level1(GameObject[] posHolder, List<string> cards, string searchType, float scaleVal)
    {
        bool checkForDeduct = false;
        opp_propertycard_panel.SetActive(false);
        opp_moneycard_panel.SetActive(false);
        my_moneycard_panel.SetActive(false);
        for (int i = 0; i < posHolder.Length; i++)
        {
            Transform posHolder1 = posHolder[i].transform;
            foreach (Transform child in posHolder1)
            {
                Destroy(child.gameObject);
            }
        }

        List<string> breakableCards = new List<string>();

        if (cards.Count > 0)
        {
            cover.SetActive(true);
            if (searchType == "Property")
            {
                tempShowCardPanel = opp_propertycard_panel;
                opp_propertycard_panel.SetActive(true);
                countCards(cards, opp_proprtycard_count_bg, opp_propertycard_count_text, searchType);// calling counting cards function
            }
            else if (searchType == "Money")
            {
                tempShowCardPanel = opp_moneycard_panel;
                opp_moneycard_panel.SetActive(true);
                countCards(cards, opp_moneycard_count_bg, opp_moneycard_count_text, searchType);// calling counting cards function
            }
            else if (searchType == "MyMoney")
            {
                tempShowCardPanel = my_moneycard_panel;
                my_moneycard_panel.SetActive(true);
                countCards(cards, my_moneycard_count_bg, my_moneycard_count_text, searchType);// calling counting cards function
            }

            GameObject tempCardObj = null;
            int j = 0;
            int posIndex = 0;
            int cnt = 0;
            string cardColorId = string.Empty;
            Dictionary<string, int> valueToPosHolder = new Dictionary<string, int>();
            int cardId;
            int cardIndex;
            int angle = 0;
            string colorIdSTR = string.Empty;

            foreach (var item in cards)
            {
                cardId = int.Parse(convertSplitStrToStr(item, 0));
                colorIdSTR = convertSplitStrToStr(item, 2);
                if (searchType == "Property")
                {
                    cardColorId = colorIdSTR;
                    posIndex = int.Parse(convertSplitStrToStr(item, 4));
                }
                else if (searchType == "MyMoney" || searchType == "Money")
                {
                    cardColorId = ((Hashtable)CardsInfo[cardId])["eachCardValue"].ToString();
                }

                if (searchType == "MyMoney" || searchType == "Money")
                {
                    if (valueToPosHolder.ContainsKey(cardColorId))
                    {
                        posIndex = valueToPosHolder[cardColorId];
                    }
                    else
                    {
                        valueToPosHolder.Add(cardColorId, cnt);
                        posIndex = valueToPosHolder[cardColorId];
                        cnt++;
                    }
                }
                // j counts foreach positions, so cards[j] is item.
                cardIndex = int.Parse(convertSplitStrToStr(cards[j], 0));
                angle = int.Parse(convertSplitStrToStr(cards[j], 1));
                tempCardObj = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[cardIndex]}");
                tempCardObj = Instantiate(tempCardObj);
                if (searchType == "Property")
                {
                    tempCardObj.GetComponent<Cards>().colorId = cardColorId;
                    tempCardObj.GetComponent<Cards>().indexId = cardIndex;
                    // In deal breaker mode a complete set shows Give Back on its cards. A slot
                    // with PrivateArea counts as stealable without a button, and Bonus cards
                    // always get the button. With nothing eligible the mode ends with a message.
                    if (isDealBreaker)
                    {
                        dealBreakerCards = cards;
                        if (IsPrivateAreaPlaced(posIndex, cards))
                        {
                            checkForDeduct = true;
                        }
                        else if (tempCardObj.GetComponent<Cards>().cat == "Bonus")
                        {
                            if (tempCardObj.GetComponent<Cards>().btnGiveBackToPropertyPile != null)
                            {
                                tempCardObj.GetComponent<Cards>().btnGiveBackToPropertyPile.gameObject.SetActive(true);
                                if (!checkForDeduct)
                                {
                                    checkForDeduct = true;
                                }
                            }
                        }
                        else if (GetPropertyCardNumberFromTheIndexNumber(posIndex, cards) >= colorSetDic[cardColorId])
                        {
                            if (tempCardObj.GetComponent<Cards>().btnGiveBackToPropertyPile != null)
                            {
                                tempCardObj.GetComponent<Cards>().btnGiveBackToPropertyPile.gameObject.SetActive(true);
                            }
                            if (!checkForDeduct)
                            {
                                checkForDeduct = true;
                            }
                        }
                    }
                }
                tempCardObj.transform.position = new Vector3(posHolder[posIndex].transform.position.x, posHolder[posIndex].transform.position.y, posHolder[posIndex].transform.position.z);
                tempCardObj.transform.SetParent(posHolder[posIndex].transform);
                tempCardObj.transform.localScale = new Vector3(scaleVal, scaleVal, scaleVal);
                if (angle == 180)
                {
                    tempCardObj.GetComponent<Cards>().angle = 180;
                    tempCardObj.GetComponent<Cards>().colorId = tempCardObj.GetComponent<Cards>().color2;
                    tempCardObj.GetComponent<CardPropertyRotateTap>().rotate_180();
                }

                if (tempCardObj.GetComponent<DragHandlerForCard>())
                {
                    DragHandlerForCard _di = tempCardObj.GetComponent<DragHandlerForCard>();
                    _di.enabled = false;
                }
                if (tempCardObj.GetComponent<DragHandlerForMoneyCard>())
                {
                    DragHandlerForMoneyCard _di = tempCardObj.GetComponent<DragHandlerForMoneyCard>();
                    _di.enabled = false;
                }
                if (searchType == "MyMoney" || searchType == "Money")
                {
                    if (tempCardObj.GetComponent<CardPropertyTap>())
                    {
                        CardPropertyTap _cpt = tempCardObj.GetComponent<CardPropertyTap>();
                        _cpt.enabled = false;
                    }
                }

                CardTap _ct = tempCardObj.GetComponent<CardTap>();
                _ct.enabled = true;

                j++;
            }

            if (!checkForDeduct && isDealBreaker)
            {
                _instance.userComment.SetActive(true);
                if (Globals.languageChoosen == "Arabic")
                {
                    userCommentTxt.text = MyArabicFixer.Fix("ليس هناك مجموعة كاملة لكي تسرق");
                }
                else
                {
                    _instance.userCommentTxt.text = "No full property set to steal!";
                }
                isDealBreaker = false;
            }

            int value;
            int sum = 0;
            foreach (var item in cards)
            {
                value = int.Parse(convertSplitStrToStr(item, 0));
                Debug.Log("-------------------->>" + ((Hashtable)CardsInfo[value])["CardValue"]);
                sum = sum + System.Convert.ToInt32(((Hashtable)CardsInfo[value])["CardValue"]);
            }
        }

        setParamsForsubSetCards(cards, subSetCardsPanel[0]);
    }

    /// <summary>
    /// Recounts per slot or per money value and updates the count badges and markers. For this
    /// seat's board a complete set turns yellow, adds to Globals.mySetCount and plays a sound;
    /// reaching winSetCount writes the game status. mySetCount restarts at zero on every call.
    /// </summary>
    public void countCards(List<string> cardList, GameObject[] txtBg, Text[] txt, string cardType)
    {
        Globals.mySetCount = 0;
        if (cardType == "Property" || cardType == "MyProperty")
        {
            Image tempTextBgObj = null;
            for (int i = 0; i < indexColorPropertyDictionary.Count; i++)
            {
                KeyValuePair<int, string> item = indexColorPropertyDictionary.ElementAt(i);
                int cardCnt = 0;
                bool isMarker = false;
                string colorStr = string.Empty;
                for (int ite = 0; ite < cardList.Count; ite++)
                {
                    // Bonus entries do not count toward a set.
                    if (int.Parse(convertSplitStrToStr(cardList[ite], 4)) == item.Key)
                    {
                        if (convertSplitStrToStr(cardList[ite], 2) == "Bonus")
                        {
                            continue;
                        }
                        int cardId = int.Parse(convertSplitStrToStr(cardList[ite], 0));
                        if (cardListForMarkerList.IndexOf(cardId) > -1)
                        {
                            isMarker = true;
                        }
                        colorStr = convertSplitStrToStr(cardList[ite], 2);
                        cardCnt++;
                    }
                }

                if (cardCnt > 0)
                {
                    txtBg[item.Key].SetActive(true);
                    txt[item.Key].text = cardCnt.ToString();
                    if (isMarker)
                    {
                        propertyCardMarker[item.Key].SetActive(true);
                    }
                    tempTextBgObj = txtBg[item.Key].GetComponent<Image>();
                    Color color = tempTextBgObj.color;
                    if (colorSetDic.ContainsKey(colorStr))
                    {
                        // e.g. 3 pink entries meet size 3: yellow, and with MyProperty mySetCount
                        // rises by one.
                        if (colorSetDic[colorStr] <= cardCnt)
                        {
                            color = Color.yellow;
                            if (cardType == "MyProperty")
                            {
                                Globals.mySetCount++;
                                Sounds._instance.setCompletedEffect();
                                if (Globals.winSetCount == Globals.mySetCount)
                                {
                                    GameData_firebase._instance.AddOrEditGameDataToFirebase("gamestatus");
                                }
                            }
                        }
                        else
                        {
                            color = Color.white;
                        }
                    }
                    tempTextBgObj.color = color;
                }
                else
                {
                    // An empty slot hides its badge and marker.
                    txtBg[item.Key].SetActive(false);
                    propertyCardMarker[item.Key].SetActive(false);
                }
            }
        }
        else if (cardType == "MyMoney" || cardType == "Money")
        {
            // Clears every money badge first.
            for (int i = 0; i < txt.Length; i++)
            {
                moneyCardMarker[i].SetActive(false);
                txtBg[i].SetActive(false);
                txt[i].text = string.Empty;
            }

            cardsDic.Clear();
            string colorStr = string.Empty;
            int cardId;
            int posIndex = 0;
            List<string> colList = new List<string>();
            // Counts bank cards per value; a value is marked if any card of it was received this
            // turn.
            foreach (var item in cardList)
            {
                cardId = int.Parse(convertSplitStrToStr(item, 0));
                colorStr = ((Hashtable)CardsInfo[cardId])["eachCardValue"].ToString();

                if (cardsDic.ContainsKey(colorStr))
                {
                    cardsDic[colorStr] = cardsDic[colorStr] + 1;
                    if (moneyCardListForMarkerList.IndexOf(cardId) > -1 && colList.IndexOf(colorStr) == -1)
                    {
                        colList.Add(colorStr);
                    }
                }
                else
                {
                    cardsDic.Add(colorStr, 1);
                    if (moneyCardListForMarkerList.IndexOf(cardId) > -1 && colList.IndexOf(colorStr) == -1)
                    {
                        colList.Add(colorStr);
                    }
                }
            }
            posIndex = 0;
            // Badges are numbered in cardsDic enumeration order.
            foreach (var item in cardsDic)
            {
                txtBg[posIndex].SetActive(true);
                txt[posIndex].text = item.Value.ToString();

                if (colList.IndexOf(item.Key) > -1)
                {
                    moneyCardMarker[posIndex].SetActive(true);
                }

                posIndex++;
            }
        }
    }

    /// <summary>
    /// Counts every entry on the slot, Bonus cards included.
    /// </summary>
    public int GetPropertyCardNumberFromTheIndexNumber(int _index, List<string> propertyArr)
    {
        int propertyCount = 0;
        for (int i = 0; i < propertyArr.Count; i++)
        {
            if (_index == int.Parse(convertSplitStrToStr(propertyArr[i], 4)))
            {
                propertyCount++;
            }
        }
        return propertyCount;
    }

    /// <summary>
    /// True if any entry on the slot has the given card name in CardsInfo.
    /// </summary>
    public bool GetCardNameFromTheIndexNumber(int _index, List<string> propertyArr, string name)
    {
        bool status = false;
        for (int i = 0; i < propertyArr.Count; i++)
        {
            if (_index == int.Parse(convertSplitStrToStr(propertyArr[i], 4)))
            {
                if (name == ((Hashtable)CardsInfo[int.Parse(convertSplitStrToStr(propertyArr[i], 0))])["cardName"].ToString())
                {
                    status = true;
                }
            }
        }
        return status;
    }

    /// <summary>
    /// True if the slot holds a card named "PrivateArea".
    /// </summary>
    public bool IsPrivateAreaPlaced(int _index, List<string> propertyArr)
    {
        bool status = false;
        int cardId = 0;
        for (int i = 0; i < propertyArr.Count; i++)
        {
            if (_index == int.Parse(convertSplitStrToStr(propertyArr[i], 4)))
            {
                cardId = int.Parse(convertSplitStrToStr(propertyArr[i], 0));
                if (((Hashtable)CardsInfo[cardId])["cardName"].ToString() == "PrivateArea")
                {
                    status = true;
                }
            }
        }
        return status;
    }

    /// <summary>
    /// First real colour on the slot, skipping "Bonus", "all" and empty; empty if none.
    /// </summary>
    public string GetPropertyCardColorFromTheIndexNumber(int _index, List<string> propertyArr)
    {
        string colr = string.Empty;
        for (int i = 0; i < propertyArr.Count; i++)
        {
            if (_index == int.Parse(convertSplitStrToStr(propertyArr[i], 4)))
            {
                if (convertSplitStrToStr(propertyArr[i], 2) != "Bonus" && convertSplitStrToStr(propertyArr[i], 2) != "all" && convertSplitStrToStr(propertyArr[i], 2) != string.Empty)
                {
                    colr = convertSplitStrToStr(propertyArr[i], 2);
                    break;
                }

            }
        }
        return colr;
    }

    /// <summary>
    /// Stores the list reference itself, so later changes to it show in level two.
    /// </summary>
    public void setParamsForsubSetCards(List<string> cards, GameObject panel)
    {
        subSetCardsArr = cards;
        tempSubSetCardsPanel = panel;
        TempSubSetCardPosHolder = subSetCardPosHolder;
    }

    public void hideSubSetPanel()
    {
        tempSubSetCardsPanel.SetActive(false);
        if (currentTappedDualCard != null)
        {
            currentTappedDualCard = null;
        }
    }
    #endregion


    /// <summary>
    /// Sums eachCardValue over each seat's bank and shows the total of this seat as "N M"; seat 1's
    /// card data is also logged.
    /// </summary>
    public void moneyCardValuation()
    {
        int myTotalMoney = 0;
        int oppTotalMoney_1 = 0;
        int oppTotalMoney_2 = 0;
        int oppTotalMoney_3 = 0;
        int oppTotalMoney_4 = 0;

        if (user1_moneyCards.Count > 0)
        {

            foreach (var item in user1_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                Hashtable test = CardsInfo[cardId] as Hashtable;
                foreach (DictionaryEntry de in test)
                {
                    Debug.Log(string.Format("@@@@@@-key: {0}, value: {1}, typeof: {2}", de.Key, de.Value, de.Value.GetType()));
                }
                Debug.Log(string.Format("~~~~~~~~~~~~~~~ index: {0}", cardId));
                myTotalMoney = myTotalMoney + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }
        if (user2_moneyCards.Count > 0)
        {

            foreach (var item in user2_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalMoney_1 = oppTotalMoney_1 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }
        if (user3_moneyCards.Count > 0)
        {

            foreach (var item in user3_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalMoney_2 = oppTotalMoney_2 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }
        if (user4_moneyCards.Count > 0)
        {

            foreach (var item in user4_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalMoney_3 = oppTotalMoney_3 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }
        if (user5_moneyCards.Count > 0)
        {

            foreach (var item in user5_moneyCards)
            {
                int cardId = int.Parse(convertSplitStrToStr(item, 0));

                oppTotalMoney_4 = oppTotalMoney_4 + System.Convert.ToInt32(((Hashtable)CardsInfo[cardId])["eachCardValue"]);
            }
        }

        if (MyID == "P1")
        {
            myTotalMoneyTxt.text = myTotalMoney.ToString() + " M";
        }
        else if (MyID == "P2")
        {
            myTotalMoneyTxt.text = oppTotalMoney_1.ToString() + " M";
        }
        else if (MyID == "P3")
        {
            myTotalMoneyTxt.text = oppTotalMoney_2.ToString() + " M";
        }
        else if (MyID == "P4")
        {
            myTotalMoneyTxt.text = oppTotalMoney_3.ToString() + " M";
        }
        else if (MyID == "P5")
        {
            myTotalMoneyTxt.text = oppTotalMoney_4.ToString() + " M";
        }
    }

    #region AUTO_PROPERTY_CARD_PLACEMENT


    /// <summary>
    /// Puts a card received from another seat onto this board. It goes to the same-colour slot if
    /// that has room, else to the first free slot, which takes the colour. The board is then
    /// compacted and the card marked as paid by whoPayTheCard. A received wild card then asks for a
    /// position.
    /// </summary>
    public void autoPropertyCardPlacement(List<string> propertyCardList, int cardId, bool doUpdateToServer = true, string whoPayTheCard = "")
    {
        Debug.Log("%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%");
        bool matched = false;
        GameObject tempCardObj = null;
        int currPosId = -1;
        int mathedPosId = -1;

        // input variable initializing
        string curColor = ((Hashtable)CardsInfo[cardId])["colorId"].ToString();


        List<int> inactiveHolders = new List<int>();
        // Stops at the first free slot, remembering the last same-colour slot before it.
        for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
        {
            KeyValuePair<int, string> valueObj = indexColorPropertyDictionary.ElementAt(ite);
            Debug.Log("----" + valueObj.Key + "-----> item.Value>>" + valueObj.Value);
            if (valueObj.Value == string.Empty)
            {
                currPosId = valueObj.Key;
                break;
            }

            if (curColor == valueObj.Value)
            {
                matched = true;
                mathedPosId = valueObj.Key;
            }
        }
        Debug.Log("(((((((((((((((((((((((((((((((((======" + matched);
        if (matched)
        {
            int cnt = GetPropertyCardNumberFromTheIndexNumber(mathedPosId, propertyCardList);
            Debug.Log("<><><><><><>+++++++++cnt >> " + cnt);
            // e.g. red at slot 2 with 2 cards: 2 < 3, so it joins slot 2; with 3 it takes the
            // first free slot.
            if (cnt < colorSetDic[indexColorPropertyDictionary[mathedPosId]])
            {
                currPosId = mathedPosId;
                Debug.Log("currentPosIdcurrentPosIdcurrentPosIdcurrentPosIdcurrentPosId >" + currPosId);
            }
            else
            {
                for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
                {
                    KeyValuePair<int, string> valueObj = indexColorPropertyDictionary.ElementAt(ite);
                    if (valueObj.Value == string.Empty)
                    {
                        currPosId = valueObj.Key;
                        indexColorPropertyDictionary[currPosId] = curColor;
                        break;
                    }
                }
            }
        }
        else
        {
            indexColorPropertyDictionary[currPosId] = curColor;
        }
        Debug.Log("--2222222--" + currPosId);
        tempCardObj = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[cardId]}");
        tempCardObj = Instantiate(tempCardObj);
        tempCardObj.GetComponent<Cards>().IndexId = cardId;

        DragHandlerForCard _di = tempCardObj.GetComponent<DragHandlerForCard>();
        if (_di)
        {
            _di.enabled = false;
        }

        CardPropertyTap _cpt = tempCardObj.GetComponent<CardPropertyTap>();
        if (_cpt)
        {
            _cpt.enabled = true;
        }

        tempCardObj.transform.position = new Vector3(myPropertyCardHolder[currPosId].transform.position.x, myPropertyCardHolder[currPosId].transform.position.y, myPropertyCardHolder[currPosId].transform.position.z);
        tempCardObj.transform.SetParent(myPropertyCardHolder[currPosId].transform);
        tempCardObj.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

        // The entry uses the prefab's own angle and colorId.
        propertyCardList.Add(cardId + "_" + tempCardObj.GetComponent<Cards>().angle + "_" + tempCardObj.GetComponent<Cards>().colorId + "_" + "Property" + "_" + currPosId);
        myPropertyCardObjList.Add(tempCardObj);
        Debug.Log("currentPosId >>" + currPosId + "----------cardId--->>" + cardId + " ---------------cardObj>>" + tempCardObj.GetComponent<Cards>().indexId);

        propertyCardShifting(propertyCardList, doUpdateToServer, cardId, whoPayTheCard);

        // A dual card gets a clone as specialcardObj, turned when its second colour matches a
        // slot. A joker uses its board object and opens the position panel.
        if (Globals.isCardTakenFromOpponent)
        {
            if (tempCardObj.GetComponent<Cards>().isDuelColor || tempCardObj.GetComponent<Cards>().cardName == "joker")
            {
                GameObject cardObj = null;

                cardObj = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[cardId]}");
                cardObj = Instantiate(tempCardObj);
                cardObj.GetComponent<Cards>().IndexId = cardId;
                if (tempCardObj.GetComponent<Cards>().isDuelColor)
                {
                    specialcardObj = cardObj;
                    cardObj.GetComponent<Cards>().me = cardObj;
                    for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
                    {
                        KeyValuePair<int, string> valueObj = indexColorPropertyDictionary.ElementAt(ite);
                        if (cardObj.GetComponent<Cards>().color2 == valueObj.Value)
                        {
                            cardObj.GetComponent<Cards>().ChildRotate();

                            break;
                        }
                    }
                }
                else
                {
                    int posIndex = 0;
                    for (int ite = 0; ite < myPropertyCardObjList.Count; ite++)
                    {
                        if (cardObj.GetComponent<Cards>().indexId == myPropertyCardObjList[ite].GetComponent<Cards>().indexId)
                        {
                            posIndex = ite;
                            break;
                        }
                    }
                    specialcardObj = myPropertyCardObjList[posIndex];
                    specialCardChangingPanel.SetActive(true);
                    specialCardChangingPanel.GetComponent<RentPanel>().setPostion();
                }
            }
        }
    }



    /// <summary>
    /// Adds a hand object at slot count-1 of the seat list, so the caller must already have
    /// appended the index there; an empty seat list gives -1.
    /// </summary>
    public void autoLandCardPlacement(List<int> propertyCardList, int cardId)
    {
        List<int> cardArr = new List<int>();

        if (_instance.MyID == "P1")
        {
            cardArr = user1;
        }
        else if (_instance.MyID == "P2")
        {
            cardArr = user2;
        }
        else if (_instance.MyID == "P3")
        {
            cardArr = user3;
        }
        else if (_instance.MyID == "P4")
        {
            cardArr = user4;
        }
        else if (_instance.MyID == "P5")
        {
            cardArr = user5;
        }

        GameObject tempCardObj = null;

        tempCardObj = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[cardId]}");
        tempCardObj = Instantiate(tempCardObj);
        tempCardObj.GetComponent<Cards>().IndexId = cardId;

        CardPropertyTap _cpt = tempCardObj.GetComponent<CardPropertyTap>();
        if (_cpt)
        {
            _cpt.enabled = true;
        }

        myHandsCards.Add(tempCardObj);
        tempCardObj.transform.position = new Vector3(myCardsPosHolder[cardArr.Count - 1].transform.position.x, myCardsPosHolder[cardArr.Count - 1].transform.position.y, myCardsPosHolder[cardArr.Count - 1].transform.position.z);
        tempCardObj.transform.SetParent(myCardsPosHolder[cardArr.Count - 1].transform);
        tempCardObj.transform.localScale = Vector3.one;
    }

    #endregion

    /// <summary>
    /// Shows Play Now on the first hand card named type, with an optional hint popup; "YouPayNotMe"
    /// only counts in rent mode. The rent taker just sees the button, while other seats also get
    /// the card activated.
    /// </summary>
    public void CheckForNoTypeCards(string type, bool isShowPopup)
    {
        if (!isRentFlag && type == "YouPayNotMe")
        {
            return;
        }
        for (int ite = 0; ite < myHandsCards.Count; ite++)
        {
            if (myHandsCards[ite].GetComponent<Cards>().cardName == type)
            {
                if (isShowPopup)
                {
                    GameObject msgObj = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
                    msgObj.transform.SetParent(msgBox.transform);
                    msgObj.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                    msgObj.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                    msgObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    if (Globals.languageChoosen != "Arabic")
                    {
                        msgObj.GetComponent<Msgbox>().setDescriptionTxt("You can play your rejector cards to protect your cards.");
                    }
                    else
                    {
                        msgObj.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix("بإمكانك استخدام بطاقة الرفض لديك لتحمي بطاقاتك"));
                    }

                }
                Debug.Log(string.Format("--- ActionCardsLogicLib._instance.rentTaker ; {0} and MyID {1} and ActionCardsLogicLib._instance.prevActionCardCat_normal {2}", ActionCardsLogicLib._instance.rentTaker, MyID, ActionCardsLogicLib._instance.prevActionCardCat_normal));

                if (ActionCardsLogicLib._instance.rentTaker == MyID && Globals.tempMoveCount >= 0)
                {
                    myHandsCards[ite].GetComponent<Cards>().btnPlayNow.gameObject.SetActive(true);
                    Debug.Log("--- showing rent buttons 1");
                }
                else if (ActionCardsLogicLib._instance.rentTaker != MyID)
                {
                    myHandsCards[ite].GetComponent<Cards>().btnPlayNow.gameObject.SetActive(true);
                    myHandsCards[ite].GetComponent<Cards>().isAtivated = true;
                    Debug.Log("--- showing rent buttons 2 " + myHandsCards[ite].GetComponent<Cards>().btnPlayNow.gameObject.activeSelf);
                    Debug.Log("--- showing rent buttons 2 " + myHandsCards[ite].GetComponent<Cards>().cardName);
                }

                break;
            }
        }
    }

    /// <summary>
    /// First hand card named type, or null.
    /// </summary>
    public GameObject CheckForGiveMeTheChange(string type)
    {
        for (int ite = 0; ite < myHandsCards.Count; ite++)
        {
            if (myHandsCards[ite].GetComponent<Cards>().cardName == type)
            {
                Debug.Log(string.Format("--- ActionCardsLogicLib._instance.rentTaker ; {0} and MyID {1} and ActionCardsLogicLib._instance.prevActionCardCat_normal {2}", ActionCardsLogicLib._instance.rentTaker, MyID, ActionCardsLogicLib._instance.prevActionCardCat_normal));
                return myHandsCards[ite];
            }
        }
        return null;
    }

    /// <summary>
    /// Closes the response window early.
    /// </summary>
    public void press_passForAction()
    {
        rentGameTimerStop();
    }

    /// <summary>
    /// Hand index of the first card with that name, or -1.
    /// </summary>
    public int checkForCardExistance(string cardName)
    {
        int idx = -1;
        for (int i = 0; i < myHandsCards.Count; i++)
        {
            if (myHandsCards[i].GetComponent<Cards>().cardName == cardName)
            {
                idx = i;
                break;
            }
        }
        return idx;
    }

    /// <summary>
    /// Puts every property, hand and bank card of the leaving seat at the bottom of the deck; the
    /// seat's lists are not cleared.
    /// </summary>
    public void leaveUserUpdate(string leavedUser)
    {
        List<string> temp = new List<string>();
        List<string> tempCardList = new List<string>();
        List<int> tempHandCardList = new List<int>();

        List<string> tempMoneyCardListNew = new List<string>();

        if (leavedUser == "P1")
        {
            tempCardList = user1_propertyCards;
            tempHandCardList = user1;
            tempMoneyCardListNew = user1_moneyCards;
        }
        else if (leavedUser == "P2")
        {
            tempCardList = user2_propertyCards;
            tempHandCardList = user2;
            tempMoneyCardListNew = user2_moneyCards;
        }
        else if (leavedUser == "P3")
        {
            tempCardList = user3_propertyCards;
            tempHandCardList = user3;
            tempMoneyCardListNew = user3_moneyCards;
        }
        else if (leavedUser == "P4")
        {
            tempCardList = user4_propertyCards;
            tempHandCardList = user4;
            tempMoneyCardListNew = user4_moneyCards;
        }
        else if (leavedUser == "P5")
        {
            tempCardList = user5_propertyCards;
            tempHandCardList = user5;
            tempMoneyCardListNew = user5_moneyCards;
        }

        for (int ite = 0; ite < tempCardList.Count; ite++)
        {
            deckCards.Add(int.Parse(convertSplitStrToStr(tempCardList[ite], 0)));
        }
        deckCards.AddRange(tempHandCardList);

        for (int ite = 0; ite < tempMoneyCardListNew.Count; ite++)
        {
            deckCards.Add(int.Parse(convertSplitStrToStr(tempMoneyCardListNew[ite], 0)));
        }
        PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");

    }

    /// <summary>
    /// Hand index of the card, or 0 if not found.
    /// </summary>
    public int ReturnPosIndexOfMyHandCards(GameObject handCard)
    {
        int posId = 0;
        for (int i = 0; i < myHandsCards.Count; i++)
        {
            if (handCard.GetComponent<Cards>().indexId == myHandsCards[i].GetComponent<Cards>().indexId)
            {
                posId = i;
                break;
            }
        }
        return posId;
    }

    /// <summary>
    /// Removes a confiscated card's entries and objects, frees emptied slots and resets joker-only
    /// slots to "all", stores the list and compacts without a server write. Card indices must
    /// appear at most once: after RemoveAt, later objects shift down, keeping strings and objects
    /// aligned only for a single match.
    /// </summary>
    public void ConfiscateCard(int cardId, List<string> myPropertyCardList)
    {
        if (myPropertyCardList.Count <= 0)
            return;

        List<string> tempList = new List<string>();
        for (int ite = 0; ite < myPropertyCardList.Count; ite++)
        {
            int r = int.Parse(convertSplitStrToStr(myPropertyCardList[ite], 0));
            if (cardId == r)
            {
                tempList.Add(myPropertyCardList[ite]);
                Destroy(myPropertyCardObjList[ite]);
                myPropertyCardObjList.RemoveAt(ite);
            }
        }

        if (tempList.Count > 0)
        {
            for (int ite = 0; ite < tempList.Count; ite++)
            {
                myPropertyCardList.Remove(tempList[ite]);
            }

            for (int ite = 0; ite < indexColorPropertyDictionary.Count; ite++)
            {
                KeyValuePair<int, string> item = indexColorPropertyDictionary.ElementAt(ite);

                if (GetPropertyCardNumberFromTheIndexNumber(item.Key, myPropertyCardList) == 0)
                {
                    indexColorPropertyDictionary[item.Key] = string.Empty;
                }
                else
                {
                    allCardSpecialFunc(item.Key, myPropertyCardList);
                }
            }

            if (_instance.MyID == "P1")
            {
                _instance.user1_propertyCards = myPropertyCardList;
            }
            else if (_instance.MyID == "P2")
            {
                _instance.user2_propertyCards = myPropertyCardList;
            }
            else if (_instance.MyID == "P3")
            {
                _instance.user3_propertyCards = myPropertyCardList;
            }
            else if (_instance.MyID == "P4")
            {
                _instance.user4_propertyCards = myPropertyCardList;
            }
            else if (_instance.MyID == "P5")
            {
                _instance.user5_propertyCards = myPropertyCardList;
            }

            propertyCardShifting(myPropertyCardList, false);
        }
    }

    /// <summary>
    /// All entries on the card's slot; a card not found falls back to slot 0.
    /// </summary>
    public List<string> GetAlltheIdsFromOnePosition(GameObject cardObj, List<string> cards)
    {
        List<int> temp = new List<int>();

        List<string> temp2 = new List<string>();
        int value = 0;
        for (int ite = 0; ite < cards.Count; ite++)
        {
            if (cardObj.GetComponent<Cards>().indexId == int.Parse(convertSplitStrToStr(cards[ite], 0)))
            {
                value = int.Parse(convertSplitStrToStr(cards[ite], 4));
                break;
            }
        }
        for (int ite = 0; ite < cards.Count; ite++)
        {
            if (value == int.Parse(convertSplitStrToStr(cards[ite], 4)))
            {
                temp.Add(int.Parse(convertSplitStrToStr(cards[ite], 0)));
                temp2.Add(cards[ite]);

            }
        }
        return temp2;
    }

    /// <summary>
    /// The slot number once per card of that name on it.
    /// </summary>
    List<int> checkForCardExist(int placeId, string cardName)
    {
        List<int> check = new List<int>();

        List<string> propertyList = new List<string>();
        if (_instance.MyID == "P1")
        {
            propertyList = _instance.user1_propertyCards;
        }
        else if (_instance.MyID == "P2")
        {
            propertyList = _instance.user2_propertyCards;
        }
        else if (_instance.MyID == "P3")
        {
            propertyList = _instance.user3_propertyCards;
        }
        else if (_instance.MyID == "P4")
        {
            propertyList = _instance.user4_propertyCards;
        }
        else if (_instance.MyID == "P5")
        {
            propertyList = _instance.user5_propertyCards;
        }

        for (int i = 0; i < propertyList.Count; i++)
        {
            int cardId = int.Parse(convertSplitStrToStr(propertyList[i], 0));
            int posId = int.Parse(convertSplitStrToStr(propertyList[i], 4));
            if (posId == placeId && ((Hashtable)CardsInfo[cardId])["cardName"].ToString() == cardName)
            {
                check.Add(posId);
            }
        }

        return check;
    }

    // used in actioncardslogiclib page
    public void ForceDealCardShow(List<string> cards)
    {
        GameObject cardObjCopy = null;
        int r;
        float angle = float.MaxValue;
        string colStr = string.Empty;
        int posIndex = 0;

        foreach (Transform child in forceDealPanelGameObjectPosition.transform)
        {
            Destroy(child.gameObject);
        }

        for (int ite = 0; ite < cards.Count; ite++)
        {
            r = int.Parse(convertSplitStrToStr(cards[ite], 0));
            angle = int.Parse(convertSplitStrToStr(cards[ite], 1));
            colStr = convertSplitStrToStr(cards[ite], 2);
            posIndex = int.Parse(convertSplitStrToStr(cards[ite], 4));
            if (!colorSetDic.ContainsKey(colStr))
            {
                continue;
            }
            if (GetPropertyCardNumberFromTheIndexNumber(posIndex, cards) < colorSetDic[colStr])
            {
                cardObjCopy = Resources.Load<GameObject>($"myprefab/cards/{PrefabRef._instance.totalPrefabCardArr[r]}");
                cardObjCopy = Instantiate(cardObjCopy);

                cardObjCopy.transform.SetParent(forceDealPanelGameObjectPosition.transform);
                if (angle == 180)
                {
                    cardObjCopy.GetComponent<Cards>().angle = 180;
                    cardObjCopy.GetComponent<Cards>().colorId = cardObjCopy.GetComponent<Cards>().color2;
                    cardObjCopy.GetComponent<CardPropertyRotateTap>().rotate_180();
                }


                if (isForcedDeal)
                {
                    cardObjCopy.GetComponent<Cards>().btnGiveBackToPropertyPile.gameObject.SetActive(true);
                }

                cardObjCopy.GetComponent<Cards>().indexId = r;
                DragHandlerForCard _di = cardObjCopy.GetComponent<DragHandlerForCard>();
                if (_di)
                {
                    _di.enabled = false;
                }

                RectTransform rt = (RectTransform)cardObjCopy.transform;
                Vector3 position = rt.transform.localPosition;
                position.x = 0;
                position.y = 0;
                position.z = 0;
                rt.transform.localPosition = position;


                cardObjCopy.transform.localScale = new Vector3(1, 1, 1);
                GameParameters _gp = cardObjCopy.GetComponent<GameParameters>();
                if (!cardObjCopy.activeSelf)
                {
                    cardObjCopy.SetActive(true);
                }
            }
        }
        forceDealPanel.SetActive(true);
    }

    /// <summary>
    /// Spends one move and clears received markers; reaching zero passes the turn, e.g. 1 becomes 0
    /// and click_Pass runs.
    /// </summary>
    public void moveCountDecr()
    {
        for (int ite = 0; ite < my_propertycard_count_text.Length; ite++)
        {
            propertyCardMarker[ite].SetActive(false);
        }
        cardPayerIdListForMarker.Clear();
        cardListForMarkerList.Clear();

        moneyCardPayerIdListForMarker.Clear();
        moneyCardListForMarkerList.Clear();
        Globals.tempMoveCount--;

        if (Globals.tempMoveCount < 0)
        {
            Globals.tempMoveCount = 0;
        }
        if (Globals.tempMoveCount >= 0)
        {
            _instance.userMoveCountTxt.text = Globals.tempMoveCount.ToString();
            if (Globals.tempMoveCount == 0)
            {
                click_Pass();
            }
        }
    }

    /// <summary>
    /// All LEDs turn black, then one LED per complete set turns green from the left. The dictionary
    /// keys serve only as slot numbers here, even for other seats.
    /// </summary>
    public void LedVisible(List<string> cardList, GameObject player)
    {
        Image tempLedImg = null;
        for (int i = 0; i < player.GetComponent<PlayerPanel>().ledLightList.Count; i++)
        {
            tempLedImg = player.GetComponent<PlayerPanel>().ledLightList[i].GetComponent<Image>();
            Color colorTemp = tempLedImg.color;
            colorTemp = Color.black;
            tempLedImg.color = colorTemp;
        }
        int rightCounter = 0;
        for (int i = 0; i < indexColorPropertyDictionary.Count; i++)
        {
            KeyValuePair<int, string> item = indexColorPropertyDictionary.ElementAt(i);
            int cardCnt = 0;
            string colorStr = string.Empty;
            for (int ite = 0; ite < cardList.Count; ite++)
            {
                if (int.Parse(convertSplitStrToStr(cardList[ite], 4)) == item.Key)
                {
                    if (convertSplitStrToStr(cardList[ite], 2) == "Bonus")
                    {
                        continue;
                    }
                    colorStr = convertSplitStrToStr(cardList[ite], 2);
                    cardCnt++;
                }
            }

            if (cardCnt > 0)
            {
                tempLedImg = player.GetComponent<PlayerPanel>().ledLightList[rightCounter].GetComponent<Image>();
                Color color = tempLedImg.color;
                if (colorSetDic.ContainsKey(colorStr))
                {
                    if (colorSetDic[colorStr] <= cardCnt)
                    {
                        color = Color.green;
                        rightCounter++;
                    }
                }
                tempLedImg.color = color;
            }
        }
    }

    /// <summary>
    /// Leaves to the Lost scene after time is exhausted: resets timeScale, unpauses the action
    /// logic, stops music and the timer.
    /// </summary>
    public void leaveGameWhenMaximumTimeOver()
    {
        FirebaseDatabase.DefaultInstance
                .GetReference(UIHandlerFirebase.DATABASE_NAME)
                .Child(Globals.myRoomId).OnDisconnect();

        Time.timeScale = 1f;
        ActionCardsLogicLib._instance.isPause = false;
        SceneManager.LoadScene("Lost");
        Sounds._instance.stopMusic();
        userGameTimerStop();
        myTotalMoneyTxt.text = "0 M";
    }

    /// <summary>
    /// Rewrites this seat's hand cards to the server.
    /// </summary>
    public void reconnectTest()
    {
        PlayerData_firebase._instance.changePlayerDataToFirebase("handcards");

    }

    /// <summary>
    /// Lowest moneyValue in the list, starting from 100, so an empty list returns 100.
    /// </summary>
    public int checkForOpponentLowestCardValue(List<string> cardArray)
    {
        int cardPrice = 100;
        for (int ite = 0; ite < cardArray.Count; ite++)
        {
            int cardId = int.Parse(convertSplitStrToStr(cardArray[ite], 0));
            Hashtable cardHoldingList = CardsInfo[cardId] as Hashtable;
            int moneyValue = System.Convert.ToInt32(cardHoldingList["moneyValue"]);
            if (cardPrice > moneyValue)
            {
                cardPrice = moneyValue;
            }
        }
        return cardPrice;
    }

    /// <summary>
    /// Closes the rent and property-select panels.
    /// </summary>
    public void close_selectPropertyCardPanel()
    {
        rentPanel.SetActive(false);
        ActionCardsLogicLib._instance.selectPropertyCardPanel.SetActive(false);
    }
}
