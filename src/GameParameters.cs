/*
 * Holds the settings of one game tier (fee, reward, number of winning sets, and win and loss XP),
 * shows the fee, reward and sets on labels, and starts matchmaking when clicked. Starting first
 * checks the fee against the player's coins, then copies the settings into Globals and Home, shows
 * the loader and sends a game request through MatchMaking_firebase. forFirebaseEvtCompelete is
 * called repeatedly through Invoke. Once Globals reports a finished response, it cancels further
 * calls and schedules the next steps after a random wait.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class GameParameters : MonoBehaviour {

    string subCatId = string.Empty;
    int fees = 0;
    int rewards = 0;
    int sets = 0;
    string winXp = string.Empty;
    string LooseXp = string.Empty;
    public string parentCatId = string.Empty;
    public Text feesText;
    public Text rewardsText;
    public Text setsText;
    public GameObject border;
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static GameParameters _gameParameterInstance;

    /// <summary>
    /// Seconds per random step in forFirebaseEvtCompelete.
    /// </summary>
    public int multiplierFactor = 3;
    JsonData jsonData1;
    void OnApplicationPause(bool isPause)
    {
       
    }
    void Awake()
    {
        _gameParameterInstance = this;
    }

    void OnEnable()
    {

    }

    public void SetAttributes(string parentId, string catId, int fee, int rew, int set,string winX,string looseX)
    {
        parentCatId = parentId;
        subCatId = catId;
        fees = fee;
        rewards = rew;
        sets = set;
        winXp = winX;
        LooseXp = looseX;

        // Fee and reward are shown with a "$" prefix; for example, a fee of 500 shows as "$500".
        feesText.text ="$"+ fee;
        rewardsText.text ="$"+ rew;

        setsText.text = string.Empty+ set;
    }
	public void ClickToStartGame()
    {
        MatchMaking_firebase._instance.isGameCreated = false;
        clickToStartAfterChecking();
        Debug.Log("========ClickToStartGame >>Globals.accessToken >>" + Globals.uid);

    }
    public void clickToStartAfterChecking()
    {
        // A fee equal to the coin count is allowed. Only a larger fee shows the insufficient-coins
        // message and stops.
        if (fees > Globals.myCoins)
        {
            Home._instance.insufficientCoinMsg.SetActive(true); 
            return;
        }
        Debug.Log("UUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUU");
        border.SetActive(true);
        Sounds._instance.gameSubTypeSelectEffect();
        Home._instance.roomParentId = parentCatId;

        // The static GameManager flags are cleared before the request is sent.
        GameManager.SuffleCardEvent = false;
        GameManager.GameStarted = false;
        Home._instance.gameSubCatId = subCatId;
        Globals.winSetCount = sets;
        Globals.currentGameWinXp = winXp;
        Globals.currentGameLooseXp = LooseXp;
        Globals.currentGameReward = rewards;
        Home._instance.loaderScreen.SetActive(true);
        Home._instance.loaderAnimation.Play("play");
        Globals.feesForPlay = fees;
        Globals.isNewGame = false;
        // The room id is emptied before the new request.
        Globals.myRoomId = string.Empty;

        MatchMaking_firebase._instance.sendGameRequest(Globals.accessToken, Globals.uid, parentCatId, subCatId, string.Empty);
    }

    public void forFirebaseEvtCompelete()
    {
        // Clearing the flag first means each completed response is handled only once.
        if (Globals.isfirebaseGetResponseCompleted)
        {
            Globals.isfirebaseGetResponseCompleted = false;
            JsonData items = JsonMapper.ToObject(Globals.firebaseGetData);
            // Cancels any pending Invoke calls of this method so polling stops.
            CancelInvoke("forFirebaseEvtCompelete");

            items = JsonMapper.ToObject(Globals.firebaseGetData);
               
            for (int i = 0; i < items.Count; i++)
            {
                
                if (i != items.Count - 1)
                {
                
                }
            }
            Home._instance.Invoke("showBar", 2f);
          
            // Random.Range with int arguments excludes 5, so randTime is 0 to 4. With the default
            // factor the wait is 0, 3, 6, 9 or 12 seconds.
            int randTime = Random.Range(0, 5);
            Invoke("callToPhotonForGameSearch", randTime * multiplierFactor);

        }
		
	}

    public void callToPhotonForGameSearch()
    {
        
    }
    /// <summary>
    /// A parent of "1", "2" or "3" picks the matching coin paths. Any other value uses the 1on4
    /// paths.
    /// </summary>
    public void LoadCoinAnimation(string parent)
    {
        Home._instance.DestroyAnimationPrefab();
        Home._instance.LoadCoinAnimation();
        if (parent == "1")
        {
            CoinAnimation.coinInstance.animateCoin("1on1Path1", "1on1Path2");
        }
        else if (parent == "2")
        {
            CoinAnimation.coinInstance.animateCoin("1on2Path1", "1on2Path2");
        }
        else if (parent == "3")
        {
            CoinAnimation.coinInstance.animateCoin("1on3Path1", "1on3Path2");
        }
        else
        {
            CoinAnimation.coinInstance.animateCoin("1on4Path1", "1on4Path2");
        }
        Home._instance.DestroyAnimationPrefab();
    }
}
