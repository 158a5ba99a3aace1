/*
 * Tracks how long the app stays in the background and shows a maximum-waiting-time warning once
 * the gap reaches Globals.tempWaitTimeForLeaveUser seconds. OnApplicationPause stores a
 * Unix-seconds stamp in Globals.mytimestamp and sets isPause. On resume, or on each tick of a
 * one-second repeating invoke, showMaximumWaitingTimeMsg checks the gap and then clears both
 * values, so each pause is judged once. gamePause shows a waiting popup and runs a coroutine that
 * nearly freezes game time for that many real seconds before calling InvokeMethod.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ActionCardsLogicLib : MonoBehaviour
{

    /// <summary>
    /// Reads only the last character of each id as a digit and returns "P" plus the lowest one, so
    /// ["P3","P1","P2"] gives "P1". An empty list gives an empty string, and a last character that
    /// is not a digit makes int.Parse throw.
    /// </summary>
    private string getSmallestPlayerId(List<string> strArr)
    {
        string rtStr = string.Empty;

        List<int> intarr = new List<int>();

        for (int i = 0; i < strArr.Count; i++)
        {
            intarr.Add(int.Parse((strArr[i]).Substring(strArr[i].Length - 1)));
        }

        if (intarr.Count > 0)
        {
            int smallest = intarr[0];
            int largest = intarr[0];
            for (int c = 0; c < intarr.Count; c++)
            {
                int Value = intarr[c];
                if (largest < Value)
                {
                    int dummy = largest;
                    largest = intarr[c];
                    intarr[c] = largest;
                }
                if (smallest > intarr[c])
                {
                    int dummy = smallest;
                    smallest = intarr[c];
                    intarr[c] = smallest;
                }
            }
            Debug.Log("Smallest is {0}" + smallest);
            Debug.Log("Largest is {0}" + largest);
            rtStr = "P" + smallest;
        }

        return rtStr;
    }

    //***********       OnApplociton    ***********// 
    public void InvokeFortempLeaveUser_Leave_popup()
    {
        cancelInvokeForDemogame();
        CancelInvoke("InvokeLeaveUserMethod");
        // Any running schedule is cancelled first so that repeated calls do not stack. The check
        // then runs after one second and every second after that.
        InvokeRepeating("InvokeLeaveUserMethod", 1f, 1f);
    }

    public void cancelInvokeFortempLeaveUser()
    {
        CancelInvoke("InvokeLeaveUserMethod");
    }


    public void InvokeLeaveUserMethod()
    {
        showMaximumWaitingTimeMsg();
    }


    private void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ   OnApplicationPause >>" + pauseStatus);
        if (pauseStatus)
        {
            // The pause stamp is taken only while the rejoin message is not showing.
            if (GameManager._instance.rejoinMsg.activeSelf == false)
            {
                isPause = true;

                Globals.mytimestamp = GetCurrentTimeInSecond();
                Debug.Log("JJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJJ>>Globals.mytimestamp >>" + Globals.mytimestamp);
            }
        }
        else
        {
            showMaximumWaitingTimeMsg();
        }
    }



    public void showMaximumWaitingTimeMsg()
    {
        if (Globals.mytimestamp > 0 && isPause)
        {
            long lastTimeStr = GetCurrentTimeInSecond();

            // Example: paused at stamp 1000 and resumed at 1045 with a wait of 30 gives a diff of
            // 45, which shows the warning. Resuming at 1020 gives 20, which shows nothing.
            int diff = (int)(lastTimeStr - Globals.mytimestamp);
            if (diff >= Globals.tempWaitTimeForLeaveUser)
            {
                Debug.Log("--- Globals.mytimestamp>>" + Globals.mytimestamp);
                Debug.Log("--- LastTimeStr>>" + lastTimeStr);
                Debug.Log("--- diff>>" + diff);

                diff = 0;
                Globals.mytimestamp = 0;

                GameManager._instance.maximumWaitingTimeMsg.SetActive(true);
                // The repeating leave check stops here, so its next tick cannot hide the warning.
                cancelInvokeFortempLeaveUser();
            }
            // This runs whether or not the warning was shown, so the stamp is used up and later
            // calls fall to the else branch.
            isPause = false;
            Globals.mytimestamp = 0;
        }
        else
        {
            HideMaximumWaitingTimePopup();
        }
    }


    /// <summary>
    /// The ad event handlers also call this. Because it clears the pause state, a pause that began
    /// before an ad is not timed.
    /// </summary>
    public void HideMaximumWaitingTimePopup()
    {
        isPause = false;
        Globals.mytimestamp = 0;

        if (GameManager._instance != null)
        {
            GameManager._instance.maximumWaitingTimeMsg.SetActive(false);
        }
    }


    private long GetCurrentTimeInSecond()
    {
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Whole seconds since the Unix epoch in UTC; the cast drops the fraction.
        long cur_time = (long)(System.DateTime.UtcNow - epochStart).TotalSeconds;

        return cur_time;
    }

    public void gamePause()
    {
        // The popup is built only when none is stored, so the coroutine starts once per popup.
        // Zero offsets put the popup's edges on its anchors.
        if (GameManager._instance.rejoinWaitingMsg == null)
        {
            GameObject rejoinWaitingMsg = Instantiate(Resources.Load("myprefab/popup/MsgBoxForWaitingMsg")) as GameObject;
            rejoinWaitingMsg.transform.SetParent(GameManager._instance.gameCanvas.transform);
            rejoinWaitingMsg.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            rejoinWaitingMsg.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            rejoinWaitingMsg.transform.localScale = new Vector3(1, 1, 1);
            GameManager._instance.rejoinWaitingMsg = rejoinWaitingMsg;

            StopCoroutine("ResumeAfterSeconds");
            StartCoroutine("ResumeAfterSeconds");
        }
    }


    public void restartGame()
    {
        Time.timeScale = 1f;
        Globals.mytimestamp = 0;
        StopCoroutine("ResumeAfterSeconds");
    }

    public IEnumerator ResumeAfterSeconds()
    {
        Debug.Log("ResumeAfterSeconds");
        // Time scale is set near zero rather than to zero. WaitForSecondsRealtime ignores time
        // scale, so the wait still lasts tempWaitTimeForLeaveUser real seconds.
        Time.timeScale = 0.0001f;

        yield return new WaitForSecondsRealtime(Globals.tempWaitTimeForLeaveUser);

        Time.timeScale = 1f;
        InvokeMethod();
        StopCoroutine("ResumeAfterSeconds");
    }

    public void returnSelectedUsersCard(string selectedUser)
    {
        selectedOpponent_TotalMoney = 0;
        selectedOpponent_PropCard.Clear();

        List<string> OpponentPropArr = new List<string>();
        int totalMoney = 0;

        // Accepts "PlayerN" or "PN" for N from 1 to 5; any other name gives no cards and a total
        // of 0. Each money card's id is the first split part of its string and is looked up in
        // CardsInfo for eachCardValue, so cards worth 1, 2 and 5 give 8.
        if (selectedUser == "Player1" || selectedUser == "P1")
        {
            OpponentPropArr = GameManager._instance.user1_propertyCards;
            // Cal Total Money
            foreach (string card in GameManager._instance.user1_moneyCards)
            {
                int tempid = int.Parse(GameManager._instance.convertSplitStrToStr(card, 0));
                totalMoney = totalMoney + Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[tempid])["eachCardValue"]);
            }
        }
        else if (selectedUser == "Player2" || selectedUser == "P2")
        {
            OpponentPropArr = GameManager._instance.user2_propertyCards;
            foreach (string card in GameManager._instance.user2_moneyCards)
            {
                int tempid = int.Parse(GameManager._instance.convertSplitStrToStr(card, 0));
                totalMoney = totalMoney + Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[tempid])["eachCardValue"]);
            }
        }
        else if (selectedUser == "Player3" || selectedUser == "P3")
        {
            OpponentPropArr = GameManager._instance.user3_propertyCards;
            foreach (string card in GameManager._instance.user3_moneyCards)
            {
                int tempid = int.Parse(GameManager._instance.convertSplitStrToStr(card, 0));
                totalMoney = totalMoney + Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[tempid])["eachCardValue"]);
            }
        }
        else if (selectedUser == "Player4" || selectedUser == "P4")
        {
            OpponentPropArr = GameManager._instance.user4_propertyCards;
            foreach (string card in GameManager._instance.user4_moneyCards)
            {
                int tempid = int.Parse(GameManager._instance.convertSplitStrToStr(card, 0));
                totalMoney = totalMoney + Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[tempid])["eachCardValue"]);
            }
        }
        else if (selectedUser == "Player5" || selectedUser == "P5")
        {
            OpponentPropArr = GameManager._instance.user5_propertyCards;
            foreach (string card in GameManager._instance.user5_moneyCards)
            {
                int tempid = int.Parse(GameManager._instance.convertSplitStrToStr(card, 0));
                totalMoney = totalMoney + Convert.ToInt32(((Hashtable)GameManager._instance.CardsInfo[tempid])["eachCardValue"]);
            }
        }


        // Copies the cards into selectedOpponent_PropCard, which was cleared above, so it is a
        // separate list from the user's.
        for (int i = 0; i < OpponentPropArr.Count; i++)
        {
            selectedOpponent_PropCard.Add(OpponentPropArr[i]);
        }

        selectedOpponent_TotalMoney = totalMoney;

    }



}
