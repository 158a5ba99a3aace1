/*
 * Handles a free-gift popup. press_get sends an UPDATE_PICKUP_TIME message with the pickup coin
 * value over SocketManager. The popup is destroyed when the reply succeeds or when the player
 * presses no.
 */
using UnityEngine;

public class GiftPopup : MonoBehaviour {

	void Start () {
	
	}

    // Get free gift events
    public void press_get()
    {
        MiniJsonObject messageObj = new MiniJsonObject();
        messageObj.AddField("type", "UPDATE_PICKUP_TIME");
        messageObj.AddField("accessToken", Globals.accessToken);
        messageObj.AddField("userId", Globals.uid);
        messageObj.AddField("coin", Globals.totalPickupCoinVal.ToString());

        Debug.Log("UPDATE_PICKUP_TIME coin: " + Globals.totalPickupCoinVal);
        SocketManager.Send(messageObj, UpdatePickupTime);
    }

    // NO Button click events
    public void press_no()
    {
        Destroy(this.gameObject);
    }

    #region Check User Events
    private void UpdatePickupTime(MiniJsonObject msgObj, bool isError)
    {
        // On an error reply the popup stays open, so the player can press get again.
        if (isError)
        {
            Debug.Log("error: ");
            return;
        }

        Debug.Log("data guest recieved: " + msgObj.ToString());
        Destroy(this.gameObject);
    }
    #endregion

}
