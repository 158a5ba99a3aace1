/*
 * Holds a multiplayer game's shared settings: byte event codes, player and room property keys,
 * turn data and saved games. GetPlayerIndex turns a player name into a 1-based position in
 * keylist. playerForcefullyLeave looks through GameManager._instance.playerArr for the leaving
 * player's panel and switches on its disable overlay. The remaining send and event methods have
 * empty bodies, so calling them changes no state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DemoGame : MonoBehaviour
{
    public GameManager gm;
    public TurnManager tm;
    public TimerManager timer_manager;

    public byte MaxPlayers;
    public int CoinsForRoom;
    public int lastTurnPlayer;

    /// <summary>
    /// Each event type has its own byte code. Codes 1–22 are in sequence, but
    /// EvPlayerLeaveByPressLeaveBtn is 101 and EvPlayerLeave is 254, so a new code must not reuse
    /// any of these values.
    /// </summary>
    public const byte EvTileClick = 1;
    public const byte EvGameStart = 2;
    public const byte EvSuffleCard = 3;
    public const byte EvSetPlayersDetails = 4;
    public const byte EveUpdateGameInfo = 5;
    public const byte EveSetTurn = 6;
    public const byte EvSentMoneyCardsDetails = 7;
    public const byte EvSentPropertyCardsDetails = 8;
    public const byte EvUpdateScoreToAll = 9;
    public const byte EvRematch = 10;
    public const byte EvCardShaffleToOther = 11;
    public const byte EvUserMoveDetail = 12;
    public const byte EvSentActionCardsplayed = 13;
    public const byte EvGameid = 14;
    public const byte EvGameStatus = 15;
    public const byte EvSentRentOnlyCardsData = 16;
    public const byte EvConfisCard = 17;
    public const byte EvSentLandCardsData = 18;
    public const byte EvForceDealCard = 19;
    public const byte EvPlayerForcefullyLeave = 20;
    public const byte EvPlayerLeaveByPressLeaveBtn = 101;
    public const byte EvPlayerForcefullyReconnect = 21;
    public const byte EvPassForAction = 22;

    public const byte EvPlayerLeave = 254;
    public int evCount = 0;
    private int id;
    public int countLeaveUser;
    public static DemoGame _instance;
    protected internal string[] playerProps = new string[] { "skill", "rank", "guild" };
    protected internal string[] roomProps = new string[] { "map", "skill", "mode" };

    private static string[] RoomPropsInLobby = new string[] { "t#" };

    public int turnNumber = 1;
    public List<List<int>> lastTilesClicked = new List<List<int>>();
    /// <summary>
    /// The order of this list sets the positions that GetPlayerIndex reports.
    /// </summary>
    private List<string> keylist = new List<string>();

    public Dictionary<string, int> SavedGames = new Dictionary<string, int>();

    public string ErrorMessageToShow { get; set; }

    public void Start()
    {
    }

    private void gameStartedFinally()
    {
    }

    public void SaveBoardAsProperty()
    {
    }

    /// <summary>
    /// Only the second '_'-separated part of the name is compared with keylist entries. Anything
    /// after a second '_' is ignored, so "p_a_b" is matched as "a".
    /// </summary>
    private int GetPlayerIndex(string name)
    {
        // A name with no '_' splits into one element, and nameParts[1] then throws.
        string[] nameParts = name.Split(new char[] { '_' });
        int index = -1;
        for (int i = 0; i < this.keylist.Count; i++)
        {
            if (nameParts[1] == this.keylist[i])
            {
                index = i;
                break;
            }
        }
        // Adding one turns the -1 not-found value into 0 and makes a match 1-based. For example,
        // with keylist ["x","y"] the name "p_y" matches at i=1 and returns 2.
        return index + 1;
    }

    public void SendSuffleCardsEvent()
    {
    }

    public void SendUpdateCardsEvent()
    {
    }

    public void sendUserTurnDetails()
    {
    }

    public void SendMoneyCardDetailsEvent()
    {
    }

    public void SendRentPropetyCardsUpdateEvent(string rentTacker, List<int> rentPropertyCardsList, string otherUserName)
    {
    }

    public void SendLandCardsUpdateEvent(string rentTacker, List<int> LandCardList)
    {
    }

    public void SendPropertyCardDetailsEvent()
    {
    }

    public void SendActionCardDetails(GameObject cardObj, string requiredAmount, string sender, List<string> receiver, string timeQuantity)
    {
    }

    public void leaveIntimationToOther()
    {
    }

    public void RematchAmongSameScorer(List<string> sameHighestScorer)
    {
    }

    public void HideBoard()
    {
    }

    public void CreateTurnbasedRoom(byte room_capacity, int coin_number)
    {
    }

    public void SendAllUserMoveDetail(string name, string type, string card)
    {
    }

    public void SendAllUserGameId()
    {
    }

    public void SendAllUserGameStatus(string plId)
    {
    }

    public void ConfiscationPropertyCardDetailsEvent(string playerId, List<int> cardId)
    {
    }

    public void ForceDealDetailsEvent(string playerId, int cardId)
    {
    }

    public void PassForActionTaken(string cardName, string rentTaker, string receiver)
    {
    }

    public void ForcefullyLeave(string user)
    {
    }

    public void ForcefullyRejoin(string user)
    {
    }

    public void playerForcefullyLeave(string player)
    {
        // Only the last character of the player string is kept. For example, "guest_3" becomes
        // "Player3", which is then compared with the panel GameObject names.
        string str = "Player" + player.Substring(player.Length - 1);
        for (int i = 0; i < GameManager._instance.playerArr.Count; i++)
        {
            // The loop never breaks, so every panel with a matching name has its disableObj
            // activated, not just the first one.
            if (str == GameManager._instance.playerArr[i].name)
            {
                GameManager._instance.playerArr[i].GetComponent<PlayerPanel>().disableObj.SetActive(true);
            }
        }
    }

    public void playerLeaveAndOtherPlayerPlay()
    {
    }
}
