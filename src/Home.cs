/*
 * Runs the home screen of a card game. On Start it reads the GameData JSON text asset from
 * Resources, builds the buttons for the chosen table size and asks the server through
 * SocketManager for either the full user details or only the pickup timer. Replies arrive in
 * callbacks that update Globals and the coin, name and XP labels, and the user-details reply then
 * sends its own pickup-time request. The pickup bar fills over time until a button lets the player
 * claim coins, and the bar then starts again. Matchmaking shows a loader bar tweened over
 * totalWaitingTime, retried by CancelTheSearchAndReconnect, with a separate CancelGame timer that
 * stops matchmaking and returns to Login.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using System;

public class Home : MonoBehaviour
{
    /// <summary>
    /// GameScene and HomeScene are swapped by gotoGamePage once the entry fee animation has played.
    /// </summary>
    public GameObject GameScene;
    public GameObject HomeScene;
    /// <summary>
    /// Set in Awake, so it points at whichever Home awoke last; the matchmaking methods go through
    /// it rather than through this.
    /// </summary>
    public static Home _instance = null;
    /// <summary>
    /// selectGameOpt switches panelArrow entries 0 to 3 by index, so it needs at least four;
    /// gameOptBtn is indexed by the button id passed to click_gameOpt.
    /// </summary>
    public GameObject[] gameOptBtn, panelArrow;
    public GameObject subGameOption;

    /// <summary>
    /// Indexed 0 to 3 by selectGameOpt, one icon per table size from 1 on 1 to 1 on 4.
    /// </summary>
    public Sprite[] loaderScreenIcon;
    public Image loaderScreenIconImage;

    public GameObject loaderScreen;
    public GameObject loader_searching;
    public GameObject loadBarAll;
    public GameObject loaderBar;
    public Text titleTxt;
    public Animator loaderAnimation;

    public GameObject GameOptionButtons;
    public GameObject GameOptionButtonContainer;

    /// <summary>
    /// Parsed once in Start; AddGameOptionButtons reads the game name from element 0 of each entry
    /// and the rows of buttons from a later element.
    /// </summary>
    JsonData jsonGameTxt;

    JsonData jsonData, jsonDataForPickTime;

    public Text xpCountTxt, coinsTxt, unameTxt, xpLevelTxt;
    public string gameSubCatId;
    /// <summary>
    /// Width runs from 0 to 398 units: 0 is an empty pickup and 398 is full, when the claim button
    /// appears.
    /// </summary>
    public RectTransform pickUpBar;
    public Text pickUpBarTxt;
    public GameObject pickBtn;
    public Image profImage;

    public GameObject OfferObj;

    public GameObject insufficientCoinMsg;
    public GameObject networkIssueMsg;
    public GameObject loadingAnimation;
    public GameObject coinAnimPrefab, canvasHome;

    /// <summary>
    /// Seconds the loader bar takes to fill; StartTimer fires CancelGame 5 s after this.
    /// </summary>
    public float totalWaitingTime = 60;
    /// <summary>
    /// Passed to the coin deduction animation when a game starts.
    /// </summary>
    public string roomParentId = string.Empty;

    /// <summary>
    /// Holds the spawned coin animation between LoadCoinAnimation and its destruction 1.5 s after
    /// AnimateCoins.
    /// </summary>
    private GameObject coinAnim;

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// The subscription exists only while this object is enabled; OnDisable removes it so a
    /// disabled screen is not called on a disconnect.
    /// </summary>
    private void OnEnable()
    {
        Debug.Log("Home screen on enable..........");
        SocketManager.OnSocketDisconnecting += HideMatchMakingLoader;
    }

    private void OnDisable()
    {
        Debug.Log("Home screen on disable.........");
        SocketManager.OnSocketDisconnecting -= HideMatchMakingLoader;
    }

    /// <summary>
    /// Does nothing unless the loader is showing. It clears the same timer, music and GameManager
    /// flags as CancelGame, but sends no STOP_MATCHMAKING and stays in this scene.
    /// </summary>
    private void HideMatchMakingLoader()
    {
        if (loaderScreen.activeSelf)
        {
            Debug.Log("Home screen socket disconnecting.........");
            loaderScreen.SetActive(false);
            loaderBar.transform.localScale = new Vector3(0, 1, 1);
            Debug.Log("Timer end...");
            Sounds._instance.stopMusic();
            CancelInvoke("CancelGame");
            GameManager.SuffleCardEvent = false;
            GameManager.GameStarted = false;
        }
    }

    /// <summary>
    /// Forces a test crash through Crashlytics.
    /// </summary>
    public void demoCrash()
    {
        Fabric.Crashlytics.Crashlytics.Crash();
    }

    // Use this for initialization
    void Start()
    {
		//ads show
		Admanager._instance.ShowInterstitial();


        TextAsset txt = (TextAsset)Resources.Load("GameData");
        jsonGameTxt = JsonMapper.ToObject(txt.text);



        // Hides the sub options and arrows first; click_gameOpt(0) below shows them again with 1
        // on 1 selected.
        subGameOption.SetActive(false);
        for (int i = 0; i < panelArrow.Length; i++)
        {
            panelArrow[i].SetActive(false);
        }

        Globals.prev_page = "Home";
        // Each search from this screen gets its retries afresh.
        Globals.TryToConnectGame = 0;
        Globals.MyXpLevel();
        // Stores the level as it is on entry, before any server reply can change it.
        Globals.prevXpLevel = Globals.xpLevel;
        // click_gameOpt(0) calls this again with the same arguments, so these buttons are
        // destroyed and rebuilt straight away.
        AddGameOptionButtons("OneonOne", 1);
        titleTxt.text = "1 on 1";
        click_gameOpt(0);

        Globals.playerOption = "1on1";

        coinsTxt.text = Globals.myCoins + "";
        unameTxt.text = Globals.userName;
        xpCountTxt.text = Globals.myCurrentXp;

        xpLevelTxt.text = Globals.myLevel;
        pickBtn.SetActive(false);
        pickUpBar.sizeDelta = new Vector2(0, pickUpBar.sizeDelta.y);

        // The spinner shows only for the first visits; a successful user-details reply sets the
        // counter to 4, and Click_NetworkError sets it back to 0.
        if (Globals.firstEnterToGame < 3)
        {
            loadingAnimation.SetActive(true);
        }
        MiniJsonObject mmObj = new MiniJsonObject();

        // A direct login fetches the whole profile, and its reply then asks for the pickup time;
        // otherwise only the pickup time is asked for.
        if (Globals.directLogin)
        {
            mmObj.AddField("type", "USER_DETAILS");
            mmObj.AddField("accessToken", Globals.accessToken);
            mmObj.AddField("userId", Globals.uid);

            // The in_app field is sent only when the flag is exactly "Y".
            if (Globals.needOfferVal == "Y")
            {
                mmObj.AddField("in_app", Globals.needOfferVal);
            }


            Debug.Log("-------miniObj------->>" + mmObj.GetField("type", string.Empty));
            SocketManager.Send(mmObj, GetAllUserDetails);
        }
        else
        {
            mmObj.AddField("type", "GET_PICKUP_TIME");
            mmObj.AddField("accessToken", Globals.accessToken);
            mmObj.AddField("userId", Globals.uid);

            Debug.Log("-------miniObj------->>" + mmObj.GetField("type", string.Empty));
            SocketManager.Send(mmObj, GetPickupTime);
        }

        gameSubCatId = string.Empty;

        // A texture already cached in Globals is reused; otherwise it is downloaded and
        // LoadProfImage caches it.
        if (Globals.userProfImgUrl != string.Empty)
        {
            if (Globals.userProfPic != null)
            {
                profImage.sprite = Sprite.Create(Globals.userProfPic, new Rect(0, 0, Globals.userProfPic.width, Globals.userProfPic.height), Vector2.zero);
            }
            else
            {
                StartCoroutine(LoadProfImage());
            }
        }
    }

    /// <summary>
    /// Spawned under the home canvas as its last sibling so it draws above the rest;
    /// press_pickUpButton creates it before the server has answered.
    /// </summary>
    public void LoadCoinAnimation()
    {
        coinAnim = Instantiate(coinAnimPrefab);
        coinAnim.transform.SetParent(canvasHome.transform, false);
        coinAnim.transform.SetAsLastSibling();
        coinAnim.name = "CoinsAnimationObj";
    }

    /// <summary>
    /// Plays the coins along the two paths, then schedules the destruction of the spawned object.
    /// </summary>
    void AnimateCoins()
    {
        CoinAnimation.coinInstance.animateCoin("Path1", "Path2");
        DestroyAnimationPrefab();
    }

    public void DestroyAnimationPrefab()
    {
        StartCoroutine(waitTillAnimationEnds());
    }

    /// <summary>
    /// Uses real time, so a changed Time.timeScale does not stretch the 1.5 s wait.
    /// </summary>
    IEnumerator waitTillAnimationEnds()
    {
        yield return new WaitForSecondsRealtime(1.5f);

        Destroy(coinAnim);
    }

    /// <summary>
    /// Error code "0" fills Globals and the labels, "2" sets Globals.errorCode and goes back to
    /// Login, and any other code or a transport error shows the network issue message.
    /// </summary>
    private void GetAllUserDetails(MiniJsonObject msgObj, bool isError)
    {
        if (isError)
        {
            Debug.Log("error: ");
            loadingAnimation.SetActive(false);
            networkIssueMsg.SetActive(true);
        }
        else
        {
            Debug.Log("data guest recieved: " + msgObj.GetField("errorcode", string.Empty));

            if (msgObj.GetField("errorcode", string.Empty) == "0")
            {
                Globals.userName = msgObj.GetJsonObject("data").GetField("name", string.Empty);
                Globals.accessToken = msgObj.GetJsonObject("data").GetField("accessToken", string.Empty);
                // A missing coin field reads as 0.
                Globals.myCoins = msgObj.GetJsonObject("data").GetField("coin", 0);

                Globals.myLevel = msgObj.GetJsonObject("data").GetJsonObject("xpStat").GetField("lvl", string.Empty);
                Globals.myCurrentXp = msgObj.GetJsonObject("data").GetJsonObject("xpStat").GetField("lvlXp", string.Empty);
                Globals.myCurrentXpPercent = msgObj.GetJsonObject("data").GetJsonObject("xpStat").GetField("percentCompleted", string.Empty);

                string profPic = msgObj.GetJsonObject("data").GetField("profilePic", string.Empty);
                if (profPic.Length > 0)
                {
                    Globals.userProfImgUrl = profPic;
                    Debug.Log("Globals.userProfImgUrl " + Globals.userProfImgUrl);
                    StartCoroutine(LoadProfImage());
                }
                else
                {
                    // Fallback when the server has no profile picture. As the callback is written,
                    // code 0 clears the URL and any other code treats arg as the image URL
                    // to load.
                    FirebaseImageUpload._instance.DownloadImage(Globals.uid, (arg, successCode) =>
                    {
                        if (successCode == 0)
                        {
                            Debug.Log(arg);
                            Globals.userProfImgUrl = string.Empty;
                        }
                        else
                        {
                            Globals.userProfImgUrl = arg;
                            StartCoroutine(LoadProfImage());
                        }
                    });
                }

                // An empty name from the server is shown as GUEST.
                if (Globals.userName == string.Empty)
                {
                    Globals.userName = "GUEST";
                }

                // Token and user id are saved so that they outlast this session.
                PlayerPrefs.SetString("accessToken", Globals.accessToken);
                PlayerPrefs.Save();

                PlayerPrefs.SetString("uid", Globals.uid);
                PlayerPrefs.Save();


                coinsTxt.text = Globals.myCoins + "";
                unameTxt.text = Globals.userName;
                xpCountTxt.text = Globals.myCurrentXp;
                // Must follow the assignment of myCurrentXp and myCurrentXpPercent above, since it
                // parses both.
                CalculateXpBarValue();

                // Shows the level label 1.5 s later rather than at once.
                ShowXpLevel(true);

                // The pickup timer is asked for only after the user details have arrived, so that
                // the refreshed access token is sent.
                MiniJsonObject mmObj = new MiniJsonObject();
                mmObj.AddField("type", "GET_PICKUP_TIME");
                mmObj.AddField("accessToken", Globals.accessToken);
                mmObj.AddField("userId", Globals.uid);

                Debug.Log(mmObj.GetField("type", string.Empty));
                SocketManager.Send(mmObj, GetPickupTime);

                Globals.numberOfOffer = msgObj.GetJsonObject("data").GetField("isOffer", string.Empty);
                Globals.highestOfferVal = msgObj.GetJsonObject("data").GetField("offerVal", string.Empty);

                // "0" means no offers and the offer tag stays hidden.
                if (Globals.numberOfOffer != "0")
                {
                    populateOfferTag();
                }

                Globals.firstEnterToGame = 4;
                loadingAnimation.SetActive(false);

                string gift = msgObj.GetJsonObject("data").GetField("offerCoin", string.Empty);
                // A positive offerCoin shows the gift popup.
                if (int.Parse(gift) > 0)
                {
                    GameObject go = Instantiate(Resources.Load("myprefab/popup/GiftPopup")) as GameObject;
                    go.transform.SetParent(gameObject.transform);
                    // Zero offsets stretch the popup to fill its parent.
                    go.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    go.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                }

            }
            else if (msgObj.GetField("errorcode", string.Empty) == "2")
            {
                Globals.errorCode = 2;
                loadingAnimation.SetActive(false);
                SceneManager.LoadScene("Login");
            }
            else
            {
                loadingAnimation.SetActive(false);
                networkIssueMsg.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Resets the first-entry counter so the spinner shows again after logging in anew.
    /// </summary>
    public void Click_NetworkError()
    {
        Globals.firstEnterToGame = 0;
        SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// True delays the label update through waitForXp; false sets it at once.
    /// </summary>
    public void ShowXpLevel(bool status)
    {
        if (status)
        {
            StartCoroutine(waitForXp());
        }
        else
        {
            xpLevelTxt.text = Globals.myLevel;
        }
    }
    IEnumerator waitForXp()
    {
        yield return new WaitForSeconds(1.5f);
        xpLevelTxt.text = Globals.myLevel;
    }

    /// <summary>
    /// Walks the level thresholds to the first one at or above the current XP. For example, with
    /// thresholds 0, 100 and 250 and XP 120, it stops at 250. If XP is above every threshold, the
    /// bar is not touched. A matching threshold of 0 empties the bar without breaking, so the loop
    /// goes on to the next threshold.
    /// </summary>
    void CalculateXpBarValue()
    {
        int currXp = int.Parse(Globals.myCurrentXp);
        for (int i = 0; i < Globals.RequiredXpForLevelChange.Length; i++)
        {
            if (currXp <= Globals.RequiredXpForLevelChange[i])
            {
                int xpTillAchivableLevel = Globals.RequiredXpForLevelChange[i];

                if (xpTillAchivableLevel == 0)
                {
                    XpBarFillScript.xpBarInstance.CallXpBar(0);
                }
                else
                {


                    // InvariantCulture parses a value such as "42.6" the same way whatever the
                    // device locale.
                    float xpPercent = float.Parse(Globals.myCurrentXpPercent, System.Globalization.CultureInfo.InvariantCulture);
                    // Math.Round rounds halves to even by default: 42.5 becomes 42 and 43.5
                    // becomes 44.
                    int roundedXpValue = Convert.ToInt32(Math.Round(xpPercent));

                    // A percentage that rounds to 100 (99.5 or more) counts as a level-up. The
                    // level is raised locally, and ResetProgressBar empties the bar 3 s after it
                    // is drawn full. The percent is spent, so that no screen raises it again.
                    if (roundedXpValue == 100)
                    {
                        int tempLevel = int.Parse(Globals.myLevel);
                        tempLevel = tempLevel + 1;
                        Globals.myLevel = tempLevel.ToString();
                        Globals.myCurrentXpPercent = "0";
                        xpLevelTxt.text = Globals.myLevel;

                        StartCoroutine(ResetProgressBar());
                    }

                    // A percentage that rounds to zero or below draws an empty bar.
                    if (roundedXpValue <= 0)
                    {
                        XpBarFillScript.xpBarInstance.CallXpBar(0);
                    }
                    else
                    {
                        XpBarFillScript.xpBarInstance.CallXpBar(roundedXpValue);
                    }
                    // Only the first matching threshold that is not zero draws the bar.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Waits 3 s so the full bar from a level-up is seen before it empties.
    /// </summary>
    IEnumerator ResetProgressBar()
    {
        yield return new WaitForSeconds(3f);
        XpBarFillScript.xpBarInstance.CallXpBar(0);
    }

    /// <summary>
    /// The offer tag is always shown. With exactly one offer, showOffer stays false and the
    /// pendulum stays active. With any other count, the pendulum shows when highestOfferVal is
    /// above zero and is hidden otherwise. setAttributes is called in every case.
    /// </summary>
    void populateOfferTag()
    {
        OfferObj.SetActive(true);
        bool showOffer = false;
        Debug.Log("LLLLLLLLLLLLLLLLL>>" + Globals.highestOfferVal);
        if (Globals.numberOfOffer != "1")
        { 
            if(int.Parse(Globals.highestOfferVal) > 0)
            {
                showOffer = true;
            }
            else
            {
                showOffer = false;
                Pendulum._instance.gameObject.SetActive(false);
            }
        }
          

        Debug.Log("LLLLLLLLLLLLLLLLL>>sh>>" + showOffer);
        Pendulum._instance.setAttributes(showOffer, Globals.highestOfferVal);
    }

    /// <summary>
    /// Downloads through the WWW class from the URL in Globals and caches the texture in
    /// Globals.userProfPic, so Start can reuse it on later visits.
    /// </summary>
    IEnumerator LoadProfImage()
    {
        Debug.Log("--- laoding profile image");
        WWW imgLoader = new WWW(Globals.userProfImgUrl);
        yield return imgLoader;
        // A failed download leaves the picture as it is.
        if (!string.IsNullOrEmpty(imgLoader.error)) { imgLoader.Dispose(); yield break; }
        // The WWW is disposed as soon as its texture has been taken.
        Texture2D profImg = imgLoader.texture;
        imgLoader.Dispose();

        Globals.userProfPic = profImg;
        profImage.sprite = Sprite.Create(profImg, new Rect(0, 0, profImg.width, profImg.height), Vector2.zero);
    }

    /// <summary>
    /// timeDiff arrives in milliseconds and is turned into seconds. If the pickup interval has not
    /// yet passed, the coins earned so far and the bar width are set in proportion and
    /// pickUpBarProgress goes on from there. Otherwise the bar is drawn full and the claim button
    /// shown. Error code "2" returns to Login.
    /// </summary>
    private void GetPickupTime(MiniJsonObject msgObj, bool isError)
    {
        if (isError)
        {
            Debug.Log("error: ");
        }
        else
        {
            Debug.Log("GetPickupTime data guest recieved: " + msgObj.ToString());

            if (msgObj.GetField("errorcode", string.Empty) == "0")
            {
                float amountToDisplay = 0;
                Globals.pickupTimeDiff = msgObj.GetJsonObject("data").GetField("timeDiff", 0);
                Globals.pickupTimeDiff = Globals.pickupTimeDiff / 1000;
                if (Globals.pickupTimeDiff < Globals.totalPickupInterval)
                {
                    // For example, 199 coins over 199 s with timeDiff 100000 gives 100 s, an
                    // amount of 100 and a width of 398/199 × 100 = 200.
                    amountToDisplay = (Globals.totalPickupCoinVal / Globals.totalPickupInterval) * Globals.pickupTimeDiff;
                    float barwidthToDisplay = (398 / Globals.totalPickupCoinVal) * amountToDisplay;
                    // The label holds a whole number, because pickUpBarProgress parses it back
                    // with int.Parse.
                    pickUpBarTxt.text = Mathf.Floor(amountToDisplay) + "";
                    pickUpBar.sizeDelta = new Vector2(barwidthToDisplay, pickUpBar.sizeDelta.y);

                    Debug.Log("data guest recieved: " + amountToDisplay + " //  " + barwidthToDisplay);
                    StartCoroutine(pickUpBarProgress());
                }
                else
                {
                    pickUpBar.sizeDelta = new Vector2(398, pickUpBar.sizeDelta.y);
                    pickUpBarTxt.text = Globals.totalPickupCoinVal + "";
                    pickBtn.SetActive(true);
                }
            }
            else if (msgObj.GetField("errorcode", string.Empty) == "2")
            {
                Globals.errorCode = 2;
                SceneManager.LoadScene("Login");
            }
        }
    }

    /// <summary>
    /// Each step adds one coin to the label and 398/totalPickupCoinVal to the width, then waits
    /// totalPickupInterval/totalPickupCoinVal seconds; 199 coins over 199 s means one coin a
    /// second. It stops, snapping the bar to full and showing the button, once the width reaches
    /// 398 or the count reaches the total.
    /// </summary>
    IEnumerator pickUpBarProgress()
    {
        while (true)
        {
            pickUpBar.sizeDelta = new Vector2(pickUpBar.sizeDelta.x + (398 / Globals.totalPickupCoinVal), pickUpBar.sizeDelta.y);

            int val = int.Parse(pickUpBarTxt.text) + 1;
            pickUpBarTxt.text = val + "";
            if (pickUpBar.rect.width >= 398 || val == Globals.totalPickupCoinVal)
            {
                pickBtn.SetActive(true);
                pickUpBar.sizeDelta = new Vector2(398, pickUpBar.sizeDelta.y);
                Debug.Log("pickUpBarProgress stopped: ");
                break;
            }
            yield return new WaitForSeconds(Globals.totalPickupInterval / Globals.totalPickupCoinVal);
        }
    }

    /// <summary>
    /// Sends the same GET_PICKUP_TIME type with a coin field added; the reply goes to
    /// UpdatePickupTime. The button is hidden at once so that it cannot be pressed twice while the
    /// request is pending.
    /// </summary>
    public void press_pickUpButton()
    {
        Sounds._instance.buttonPressEffect();
        LoadCoinAnimation();
        pickBtn.SetActive(false);
        loadingAnimation.SetActive(true);
        MiniJsonObject mmObj = new MiniJsonObject();
        mmObj.AddField("type", "GET_PICKUP_TIME");
        mmObj.AddField("accessToken", Globals.accessToken);
        mmObj.AddField("userId", Globals.uid);
        mmObj.AddField("coin", Globals.totalPickupCoinVal + "");

        Debug.Log(mmObj.GetField("type", string.Empty));
        SocketManager.Send(mmObj, UpdatePickupTime);
    }

    /// <summary>
    /// Code "0" adds the coins locally, empties the bar and starts filling again after one step's
    /// interval. Code "2" returns to Login, and any other code or error shows the button again for
    /// a retry.
    /// </summary>
    private void UpdatePickupTime(MiniJsonObject msgObj, bool isError)
    {
        if (isError)
        {
            Debug.Log("error: ");
            pickBtn.SetActive(true);
            loadingAnimation.SetActive(false);
        }
        else
        {
            Debug.Log("data guest recieved: " + msgObj.ToString());

            if (msgObj.GetField("errorcode", string.Empty) == "0")
            {
                pickBtn.SetActive(false);
                Globals.myCoins += (int)(Globals.totalPickupCoinVal);
                coinsTxt.text = Globals.myCoins + "";
                pickUpBarTxt.text = 0 + "";
                pickUpBar.sizeDelta = new Vector2(0, pickUpBar.sizeDelta.y);
                // Waits the same time as one step of pickUpBarProgress.
                Invoke("startThePickupAgain", Globals.totalPickupInterval / Globals.totalPickupCoinVal);
                loadingAnimation.SetActive(false);
                AnimateCoins();
            }
            else if (msgObj.GetField("errorcode", string.Empty) == "2")
            {
                Globals.errorCode = 2;
                loadingAnimation.SetActive(false);
                SceneManager.LoadScene("Login");
            }
            else
            {
                pickBtn.SetActive(true);
                loadingAnimation.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A coroutine cannot start on an inactive GameObject, so it runs only while the screen is
    /// active.
    /// </summary>
    public void startThePickupAgain()
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(pickUpBarProgress());
        }
    }

    /// <summary>
    /// Loads the Settings scene after the button sound.
    /// </summary>
    public void press_setting()
    {
        Debug.Log("press_setting ");
        Sounds._instance.buttonPressEffect();
        SceneManager.LoadScene("Settings");
    }

    public void press_home()
    {
        Sounds._instance.buttonPressEffect();
        SceneManager.LoadScene("Home");
    }

    public void press_profile()
    {
        Sounds._instance.buttonPressEffect();
        SceneManager.LoadScene("Profile");
    }

    public void press_store()
    {
        Sounds._instance.buttonPressEffect();
        Debug.Log("press_store");
        SceneManager.LoadScene("Store");
    }

    /// <summary>
    /// Ids 0 to 3 pick 1 on 1 through 1 on 4 and rebuild their buttons. Any id still pulses
    /// gameOptBtn[btnId]: it scales to 0.9 over 0.15 s, and EndOfFirstAnim scales it back.
    /// </summary>
    public void click_gameOpt(int btnId)
    {
        if (btnId == 0)
        {
            selectGameOpt("1on1");
            AddGameOptionButtons("OneonOne", 1);
        }
        else if (btnId == 1)
        {
            selectGameOpt("1on2");
            AddGameOptionButtons("OneonTwo", 1);
        }
        else if (btnId == 2)
        {
            selectGameOpt("1on3");
            AddGameOptionButtons("OneonThree", 1);
        }
        else if (btnId == 3)
        {
            selectGameOpt("1on4");
            AddGameOptionButtons("OneonFour", 1);
        }
        iTween.ScaleTo(gameOptBtn[btnId], iTween.Hash("scale", new Vector3(0.9f, 0.9f, 0.9f), "easetype", "linear", "time", 0.15f, "oncomplete", "EndOfFirstAnim", "oncompletetarget", gameObject, "oncompleteparams", gameOptBtn[btnId]));
    }
    /// <summary>
    /// Called by iTween on completion with the tweened object as its parameter; restores full scale
    /// over 0.15 s.
    /// </summary>
    public void EndOfFirstAnim(GameObject obj)
    {
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "easetype", "linear", "time", 0.15f));
    }

    /// <summary>
    /// Sets Globals.playerOption, the title, the loader icon and the one arrow for the chosen size,
    /// then pulses the sub-option panel. An unknown id leaves every arrow hidden.
    /// </summary>
    public void selectGameOpt(string Id)
    {
        Sounds._instance.gameTypeSelectEffect();
        subGameOption.SetActive(true);
        for (int i = 0; i < panelArrow.Length; i++)
        {
            panelArrow[i].SetActive(false);
        }

        if (Id == "1on1")
        {
            Globals.playerOption = "1on1";
            titleTxt.text = "1 on 1";
            loaderScreenIconImage.sprite = loaderScreenIcon[0];
            panelArrow[0].SetActive(true);
        }
        else if (Id == "1on2")
        {
            Globals.playerOption = "1on2";
            titleTxt.text = "1 on 2";
            loaderScreenIconImage.sprite = loaderScreenIcon[1];
            panelArrow[1].SetActive(true);
        }
        else if (Id == "1on3")
        {
            Globals.playerOption = "1on3";
            titleTxt.text = "1 on 3";
            loaderScreenIconImage.sprite = loaderScreenIcon[2];
            panelArrow[2].SetActive(true);
        }
        else if (Id == "1on4")
        {
            Globals.playerOption = "1on4";
            titleTxt.text = "1 on 4";
            loaderScreenIconImage.sprite = loaderScreenIcon[3];
            panelArrow[3].SetActive(true);
        }

        iTween.ScaleTo(subGameOption, iTween.Hash("scale", new Vector3(0.9f, 0.9f, 0.9f), "easetype", "linear", "time", 0.15f, "oncomplete", "EndOfFirstAnim", "oncompletetarget", gameObject, "oncompleteparams", subGameOption));
    }

    /// <summary>
    /// Shows the loader with the bar, then tweens the bar from zero width to full over
    /// totalWaitingTime; the tween is named barTween. When it completes, EndOfLoaderBar starts a
    /// retry.
    /// </summary>
    private void showBar()
    {
        loaderScreen.SetActive(true);
        loader_searching.SetActive(false);
        loadBarAll.SetActive(true);
        loaderBar.transform.localScale = new Vector3(0f, 1f, 1f);
        iTween.ScaleTo(loaderBar, iTween.Hash("name", "barTween", "scale", new Vector3(1f, 1f, 1f), "easetype", "linear", "time", totalWaitingTime, "oncomplete", "EndOfLoaderBar", "oncompletetarget", gameObject, "oncompleteparams", loaderBar));
    }
    void EndOfLoaderBar()
    {
        loaderBar.transform.localScale = new Vector3(0f, 1f, 1f);
        Debug.Log("EndOfLoaderBar EndOfLoaderBar");
        CancelTheSearchAndReconnect();
    }

    /// <summary>
    /// Goes through _instance, so it acts on whichever Home awoke last.
    /// </summary>
    public void gotoGamePage()
    {
		_instance.GameScene.SetActive(true);
        _instance.HomeScene.SetActive(false);
    }

    /// <summary>
    /// Deducts feesForPlay from the shown coins locally and switches to the game after 1.6 s,
    /// giving the coin animation time to play.
    /// </summary>
    public void playCoinDeductAnim()
    {
        loaderScreen.SetActive(false);
        GameParameters._gameParameterInstance.LoadCoinAnimation(roomParentId);
        Globals.myCoins -= (Globals.feesForPlay);

        coinsTxt.text = Globals.myCoins + "";
        Invoke("gotoGamePage", 1.6f);
    }

    /// <summary>
    /// With the default 60 s, CancelGame fires after 65 s unless it is cancelled or scheduled
    /// again.
    /// </summary>
    public void StartTimer()
    {
        Invoke("CancelGame", totalWaitingTime + 5);
    }

    /// <summary>
    /// Resets the matchmaking state, tells the server to stop matchmaking with no reply handler,
    /// and loads Login without waiting.
    /// </summary>
    public void CancelGame()
    {
        loaderScreen.SetActive(true);
        loaderAnimation.Play("play");
        loaderBar.transform.localScale = new Vector3(0f, 1f, 1f);
        Debug.Log("Timer end...");
        Sounds._instance.stopMusic();
        CancelInvoke("CancelGame");
        GameManager.SuffleCardEvent = false;
        GameManager.GameStarted = false;

        MiniJsonObject mmObj = new MiniJsonObject();
        mmObj.AddField("type", "STOP_MATCHMAKING");
        mmObj.AddField("userId", Globals.uid);
        mmObj.AddField("roomId", Globals.myRoomId);
        SocketManager.Send(mmObj, null);
        SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// Start sets the counter to 0, and the check allows counts 0 to 3, so there are four retries.
    /// Each retry waits 1 s for the bar, and the bar fills in 60 s, while CancelGame is scheduled
    /// 65 s out. Once retries run out, no new bar starts and the pending CancelGame fires about 4 s
    /// after the last bar ended.
    /// </summary>
    public void CancelTheSearchAndReconnect()
    {
        Debug.Log("CancelTheSearchAndReconnect 11 is " + Globals.TryToConnectGame);

        if (Globals.TryToConnectGame <= 3)
        {
            Globals.TryToConnectGame++;
            Debug.Log("CancelTheSearchAndReconnect 22  is " + Globals.TryToConnectGame);
            // The pending hard-cancel timer is started again on each retry, so that it fires only
            // after the last retry has run out.
            _instance.CancelInvoke("CancelGame");
            _instance.StartTimer();
            _instance.loaderScreen.SetActive(true);
            _instance.loaderAnimation.Play("play");
            _instance.Invoke("showBar", 1f);
            // Marks the next search as a retry rather than a new game.
            Globals.isNewGame = false;
        }
    }

    /// <summary>
    /// Destroys the container's old buttons, then builds one button for each row in
    /// jsonGameTxt[pairName][index]. Each row holds the sub name, the lower pot, the higher pot,
    /// the fee, the background type and the screen background type, in that order. The numbers are
    /// read with int.Parse.
    /// </summary>
    public void AddGameOptionButtons(string pairName, int index)
    {
        foreach (Transform child in GameOptionButtonContainer.transform)
        {
            // Destroy takes effect at the end of the frame, so the old children stay in the
            // container until then.
            GameObject.Destroy(child.gameObject);
        }

        GameObject go = null;

            for (int i = 0; i < jsonGameTxt[pairName][index].Count; i++)
            {
                go = Instantiate(GameOptionButtons);
                go.transform.SetParent(GameOptionButtonContainer.transform);
                RectTransform goRectTransform = (RectTransform)go.transform;
                goRectTransform.transform.localPosition = new Vector3(0, 0, 0);
                // Resets the scale after SetParent, which keeps world transforms by default.
                go.transform.localScale = new Vector3(1, 1, 1);

                GameParameters gameParams = go.GetComponent<GameParameters>();
                string gameName = jsonGameTxt[pairName][0].ToString();
                string gameSubName = jsonGameTxt[pairName][index][i][0].ToString();


                int lowerPot = int.Parse(jsonGameTxt[pairName][index][i][1].ToString());
                int higherPot = int.Parse(jsonGameTxt[pairName][index][i][2].ToString());
                int feesToPlay = int.Parse(jsonGameTxt[pairName][index][i][3].ToString());
                string gameBGType = jsonGameTxt[pairName][index][i][4].ToString();
                string gameScreenBGType = jsonGameTxt[pairName][index][i][5].ToString();

                gameParams.SetAttributes(gameName, gameSubName, lowerPot, higherPot, feesToPlay, gameBGType, gameScreenBGType);
                // Turns on a clone whose prefab was saved inactive.
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                }
            }
    }
}
