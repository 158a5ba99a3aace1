/*
 * Holds game-wide state as static fields on a MonoBehaviour: server endpoints, login and session
 * identifiers, match counters, timer durations, page-name constants, sound settings and player
 * colours. It also does two jobs. XP levelling needs RequiredXp to run first, turning per-level XP
 * steps into running totals. MyXpLevel then places myXp among those totals, sets xpLevel and
 * currentLevelXpProgress, and may add level-up bonuses to myCoins. Email checking goes through one
 * pattern built when the class is first used.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Every member is static, so values live for the whole run and outlast scene changes, and any
/// script can read or change them without an instance.
/// </summary>
public class Globals : MonoBehaviour
{
    public static int RAMSize = 512;

    public static string apiUrlHeader = "wss://game-server.example";

    public static string firebaseURL = "https://YOUR_FIREBASE_PROJECT.firebaseio.com/";

    public static string logInFrom = string.Empty;//"Back" Or "Profile"

    public static int errorCode = -1;

    public static int feesForPlay = 0;
    public static List<string> playerNameList_new = new List<string>();

    public static string takeAnNapUserId = string.Empty;
    public static string currentGameId = string.Empty;
    public static int winSetCount = 0;
    public static string winnerId = string.Empty;
    public static int mySetCount = 0;
    public static string currentGameWinXp = string.Empty;
    public static string currentGameLooseXp = string.Empty;
    public static int currentGameReward = 0;
    public static int currentGameLostReward = 0;

    //timer durations
    public static float TotalEvtBufferTime = 2;
    public static float TotalTimeLeft = 60;
    public static float TotalAdditionalTime = 15;
    public static float generalWaitingTimeForAction = 15;


    public static float totalPickupCoinVal = 10;
    public static float totalPickupInterval = 3600;
    public static float pickupTimeDiff = 0;

    public static float totalBarWidth = 0;
    public static string networkCheckingURLForRejoin = "https://www.google.com";
    public static int moveCount = 3, greenLightMoveBonus = 2, playAgainMoveBonus = 3, playOnceMoveCount = 1, tempMoveCount = 0;

    public static int actionIsOn = -1;

    public static string actionIsOnId = string.Empty;

    public static string needOfferVal = "Y";

    public static string numberOfOffer = string.Empty;

    public static string highestOfferVal = string.Empty;

    public const string LOGIN = "Login";
    public const string SETTINGS = "Settings";
    public const string SIGNUP = "Signup";
    public const string HOME = "Home";
    public const string STORE = "Store";
    public const string PROFILE = "Profile";
    public const string GAME = "Game";
    public const string WIN = "Win";
    public const string LOST = "Lost";
    public const string CHANGEPASSWORD = "ChangePassword";

    //BLOCK: Facebook variables
    public static string fbName = string.Empty;
    public static string fbUserId = string.Empty;
    public static string fbEmail = string.Empty;
    public static string fbImgUrl = string.Empty;

    public static int TryToConnectGame = 0;
    public static int firstEnterToGame = 0;
    public static bool isCardTakenFromOpponent = false;
    public static bool gameCompletedOrNot = false;
    public static List<string> userHexColorList = new List<string>() { "#33FF00FF", "#FF0101FF", "#FFF801FF", "#0102FFFF", "#FF01CEFF" };
    public static List<byte> playerColorR = new List<byte>() { 51, 255, 255, 1, 255 };
    public static List<byte> playerColorG = new List<byte>() { 255, 1, 248, 2, 1 };
    public static List<byte> playerColorB = new List<byte>() { 1, 1, 1, 255, 206 };

    public static Texture2D userProfPic;

    public static bool canResetLockPlayer = false;
    public static string lockPlayerId = string.Empty;

    public static bool isShuffleUser = false;

    public static string myRoomId = string.Empty;

    public static string firebaseGetData = string.Empty;

    public static bool isfirebaseGetResponseCompleted = false;

    public static bool isRoomForMe = false;

    public static string leaveUserNameForLeaveBtn = string.Empty;

    public static bool isNewGame = false;

    public static long mytimestamp = 0;

    public static int tempWaitTimeForLeaveUser = 60;

    public static int countLeave = 0;

    public static bool isTempGamePause = false;

    public static string prev_page = string.Empty;
    //END : BLOCK

    //BLOCK: Setting Variable

    //Sound & Music
    public static bool isSound = true;
    public static bool isMusic = true;

    //END : BLOCK


    //BLOCK: Profile 
    public static string playerOption = string.Empty;//Will be "guest" or "facebook" or "normal"

    //Id of guest player
    public static string guestId = string.Empty; //Will be "number"
    public static string fbId = string.Empty;//id of player registered via facebook
    public static string normalUserId = string.Empty;//id of normal registered player 

    public static string userName = string.Empty;
    public static string PROFILE_PIC = "https://game-server.example/uploads/";
    public static string userProfImgUrl = string.Empty;

    //END : BLOCK

    //BLOCK: Buy Game
    public static bool tempForcedDeal = false;
    //END : BLOCK

    //BLOCK: Login
    public static string languageChoosen = string.Empty;// "English" or "Arabic"
    public static string tutorialShown = string.Empty;// "yes" or "no"
    public static string accessToken = string.Empty;
    public static string accessTokenGuest = string.Empty;
    public static string uidGuest = "0";
    public static string uid = string.Empty;
    public static string myLevel = string.Empty;
    public static string myCurrentXp = string.Empty;
    public static string myCurrentXpPercent = string.Empty;
    public static bool directLogin = false;
    //END : BLOCK

    //BLOCK: Xp conversion
    public static int myXp = 80;
    public static int myCoins = 0;
    /// <summary>
    /// Per-level XP steps, fifty entries. Entry 0 is 0, so the running totals start at 0, which
    /// places zero XP at level 1 in MyXpLevel.
    /// </summary>
    public static int[] RequiredXpForLevelChange = new int[] {0,
    3, 4, 6, 8, 12, 16, 23, 32, 44, 62, 87, 121, 170, 238, 333, 467, 653, 915, 1281, 1793, 2510, 3514, 4920, 6888, 9643, 13500, 18899, 26459, 37043, 51860, 72604, 101646, 142304, 199226, 278917, 390483, 546677, 765347, 1071486, 1500081, 2100113, 2940158, 4116222, 5762710, 8067794, 11294912, 15812877, 22138028, 30993239};
    
    /// <summary>
    /// Starts empty and is filled only by RequiredXp; until then MyXpLevel's loop runs zero times
    /// and leaves xpLevel unchanged.
    /// </summary>
    public static List<int> RequiredXpCumulative = new List<int>();
    public static int currentLevelXpProgress = 0;
    public static int xpLevel = 0;
    public static int prevXpLevel = 0;
    /// <summary>
    /// Fifty bonuses, indexed by the same i as RequiredXpCumulative, so passing threshold 6 pays
    /// entry 6, which is 100.
    /// </summary>
    public static int[] levelRiseCoinBonus = new int[] { 30, 30, 30, 30, 30, 100, 100, 100, 100, 100, 200, 200, 200, 200, 200, 500, 500, 500, 500, 500, 1000, 1000, 1000, 1000, 1000, 2000, 2000, 2000, 2000, 2000, 5000, 5000, 5000, 5000, 5000, 100000, 100000, 100000, 100000, 100000, 1000000, 1000000, 1000000, 1000000, 1000000, 10000000, 10000000, 10000000, 10000000, 10000000 };
    /// <summary>
    /// Appends to the list instead of replacing it, so it should run once; a second call adds
    /// another fifty totals after the first. Example: steps 0, 3, 4, 6 give totals 0, 3, 7, 13.
    /// </summary>
    public static void RequiredXp()
    {
        int cumulativeCountForThisElement = 0;
        for (int i = 0; i < RequiredXpForLevelChange.Length; i++)
        {
            cumulativeCountForThisElement = cumulativeCountForThisElement + RequiredXpForLevelChange[i];
            RequiredXpCumulative.Add(cumulativeCountForThisElement);
        }

    }
    /// <summary>
    /// Walks the totals upward until one equals or exceeds myXp. With the default myXp of 80 and
    /// totals ending 49, 72, 104, it stops at index 8, giving xpLevel 8 and progress 80 − 72 = 8.
    /// If myXp passes every total, nothing breaks and xpLevel and progress keep their old values.
    /// </summary>
    public static void MyXpLevel()
    {

        for (int i = 0; i < RequiredXpCumulative.Count; i++)
        {
            // An exact hit counts that level as completed: myXp 7 equals the total at index 2, so
            // xpLevel becomes 3 with zero progress.
            if (RequiredXpCumulative[i] == myXp)
            {
                xpLevel = i + 1;
                currentLevelXpProgress = 0;
                break;
            }
            else if (RequiredXpCumulative[i] > myXp)
            {
                xpLevel = i;
                // Index 0 holds total 0, so for non-negative myXp this branch only fires at i ≥ 1
                // and i − 1 is a valid index.
                currentLevelXpProgress = myXp - RequiredXpCumulative[i - 1];
                break;
            }
            else
            {
                // This runs for every threshold already passed; threshold i reaches level i + 1.
                // Coins are added only while prevXpLevel differs from xpLevel, and only for the
                // levels above prevXpLevel, each with its own level's bonus.
                if (prevXpLevel == xpLevel || i < prevXpLevel)
                {

                }
                else
                {
                    // xpLevel here still holds its value from before this call, because it is only
                    // assigned at a break. Example: prevXpLevel 6, stored xpLevel 0, myXp 80:
                    // indices 6 and 7 pay 100 each, adding 200. prevXpLevel is not changed here,
                    // so a repeat call with the same values pays again.
                    myCoins = myCoins + levelRiseCoinBonus[i];
                }
                continue;
            }
        }
    }
    //END : BLOCK

    //BLOCK: Email Validation
    private static Regex ValidEmailRegex = CreateValidEmailRegex();
    /// <summary>
    /// Runs once, through the static field initializer. IgnoreCase lets uppercase letters match the
    /// lowercase classes. The local part is a quoted string or characters with single dots that are
    /// not at either end. The domain must end in a dot followed by letters and dots that begin and
    /// end with a letter.
    /// </summary>
    private static Regex CreateValidEmailRegex()
    {
        string validEmailPattern = @"^(?!\.)(""([^""\ r\\]|\\[""\ r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        return new Regex(validEmailPattern,
            RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
    }
    internal static bool EmailIsValid(string emailAddress)
    {
        // Regex.IsMatch throws ArgumentNullException on null; an empty string has no @ and returns
        // false.
        bool isValidEmail = ValidEmailRegex.IsMatch(emailAddress);

        return isValidEmail;
    }
    //END : BLOCK
}
