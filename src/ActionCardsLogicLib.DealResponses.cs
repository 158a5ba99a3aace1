/*
 * Replays another player's action-card play on this client and records who owes the card's player.
 * Every handler except the first three first stores the card category in prevActionCardCat_normal.
 * When the sender is another client, the handler loads the card prefab by index and parents it to
 * GameManager's action-card area as a view-only copy. Most deal handlers then test whether the
 * local seat label, "Player" plus the last character of MyID, is in receiver. If it is, they show
 * a popup naming the sender and may start the rent timer, and they add receiver[0] to the shared
 * rentPayerList when this client is rentTaker or a target. responce_GiveMeTheChange opens the
 * payment panel with timed auto-deduction, and responce_CardThief schedules its steal steps with
 * Unity's delayed Invoke.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ActionCardsLogicLib : MonoBehaviour
{
    /// <summary>
    /// Places a view-only copy of an Action Card Returner played elsewhere in the action-card area.
    /// On the sender's own client the MyID comparison skips the whole body. It touches neither
    /// prevActionCardCat_normal nor rentPayerList.
    /// </summary>
    public void responce_ActionCardReturner(int actionCardId, string sender)
    {
        // Exact string match with MyID, so only clients other than the sender build the copy.
        if (sender != GameManager._instance.MyID)
        {
            // actionCardId must be a valid index into PrefabRef's totalPrefabCardArr. The entry
            // there is the prefab name loaded from myprefab/cards inside a Resources folder, so
            // index 7 loads "myprefab/cards/" followed by entry 7.
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            // The variable now holds the scene instance, and the loaded asset itself is left as it
            // was.
            rentCardPrefab = Instantiate(rentCardPrefab);
            // Positioning before parenting matters: SetParent keeps world position by default, so
            // the copy ends exactly on actionCardAreaDummy's world position.
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            // Parenting while keeping world position can change local scale to preserve world
            // scale, so it is reset to 1 afterwards to take the parent's scale.
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            // The prefab must carry DragHandlerForCard, BoxCollider2D and ActionCardZoom.
            // GetComponent returns null for a missing one, and the following enabled assignment
            // then throws NullReferenceException.
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            // Turning off dragging and the collider means the copy cannot be picked up or hit,
            // while the zoom script is switched on so it can still be inspected.
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
        }
    }

    /// <summary>
    /// Same view-only copy as responce_ActionCardReturner, here for a Green Light card played on
    /// another client. Nothing else is recorded.
    /// </summary>
    public void responce_GreenLight(int actionCardId, string sender)
    {
        // The sender's client skips the copy.
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
        }
    }
    /// <summary>
    /// Same view-only copy for a Play Again card from another client. No shared state is changed.
    /// </summary>
    public void responce_PlayAgain(int actionCardId, string sender)
    {
        // Skipped entirely on the sender's client.
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
        }
    }

    /// <summary>
    /// Shows another player's Confiscation Deal and alerts the local player if targeted. It then
    /// records the first target as a rent payer. receiver must hold at least one entry whenever
    /// this client is rentTaker or a target, because receiver[0] is read at the end.
    /// </summary>
    public void responce_ConfiscationDeal(int actionCardId, string sender, List<string> receiver)
    {
        // Set on every client, the sender's included, before any branch, so later logic sees this
        // as the latest normal action category.
        prevActionCardCat_normal = "ConfiscationDeal";
        // Builds the local seat label from the last character of MyID: an ID ending in "3" gives
        // "Player3". Only one character is taken, and an empty MyID makes Substring throw
        // ArgumentOutOfRangeException.
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
            // receiver holds seat labels in the "PlayerN" form, so membership is tested with the
            // built label rather than MyID.
            if (receiver.IndexOf(myImage_kagWali) > -1)
            {
                // Both PowerfulNo and JustSayNo card kinds are passed to GameManager with true
                // before the popup is built.
                GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
                GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
                // The popup comes from myprefab/popup/MsgBox. The as-cast yields null if the
                // loaded object is not a GameObject.
                GameObject msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
                msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);
                // Zero offsets put the popup's edges on its anchors, so with stretched anchors it
                // fills GameManager's msgBox container. Scale is reset after parenting for the
                // same reason as the card copy.
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                msgBoxPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                // The language test is an exact match: any value other than "Arabic" gets the
                // English text, and the Arabic text passes through MyArabicFixer.Fix before
                // display.
                if (Globals.languageChoosen == "Arabic")
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'تمت المصادرة' ضدك."));
                }
                else
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has used Confiscation Deal on you.");
                }
                // The rejector check is given a new one-element list holding MyID. The sibling
                // deal handlers pass receiver instead.
                bool isRejector_available = isFoundAnyRejectorCard(new List<string>() { GameManager._instance.MyID });
                if (isRejector_available)
                {
                    // Only a true result starts GameManager.userGameTimerForRent. Otherwise no
                    // timer is started here.
                    GameManager._instance.userGameTimerForRent();
                }
            }
            else
            {

            }
        }
        // Runs on every client. Only rentTaker's client and the targeted clients record a payer.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1)
        {
            // Only receiver[0] is recorded, and the IndexOf test keeps it unique. With
            // rentPayerList empty and receiver ["Player2"], the list becomes ["Player2"], and a
            // repeated call leaves it unchanged.
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }

    /// <summary>
    /// Same flow as responce_ConfiscationDeal for a Sly Deal, except that the rejector check is run
    /// on the receiver list.
    /// </summary>
    public void responce_SlyDeal(int actionCardId, string sender, List<string> receiver)
    {
        // Recorded before the sender test, so every client agrees on the latest category.
        prevActionCardCat_normal = "SlyDeal";
        // Same one-character seat label, e.g. "Player3" for an ID ending in "3".
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
            // The popup and the rejector check happen only on clients whose label appears anywhere
            // in receiver.
            if (receiver.IndexOf(myImage_kagWali) > -1)
            {
                GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
                GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
                GameObject msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
                msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                msgBoxPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                if (Globals.languageChoosen == "Arabic")
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'ازرررف' ضدك."));
                }
                else
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has used Sly Deal on you.");
                }
                // The whole receiver list is passed to the rejector check.
                bool isRejector_available = isFoundAnyRejectorCard(receiver);
                if (isRejector_available)
                {
                    // The rent timer starts only when a rejector card is reported.
                    GameManager._instance.userGameTimerForRent();
                }
            }
            else
            {

            }
        }
        // Adds receiver[0] once, for rentTaker's client or a target's client.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }
    /// <summary>
    /// Same flow as responce_SlyDeal for a Powerful Sly Deal. Only the category string and the
    /// popup text differ.
    /// </summary>
    public void responce_PowerfulSlyDeal(int actionCardId, string sender, List<string> receiver)
    {
        // Recorded on every client before branching.
        prevActionCardCat_normal = "PowerfulSlyDeal";
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
            // Targeted clients get the popup and the rejector check, and other onlookers only see
            // the card copy.
            if (receiver.IndexOf(myImage_kagWali) > -1)
            {
                GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
                GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
                GameObject msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
                msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                msgBoxPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                if (Globals.languageChoosen == "Arabic")
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'معليييش' ضدك."));
                }
                else
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has used Powerful Sly Deal on you.");
                }
                // The rejector check uses the full receiver list.
                bool isRejector_available = isFoundAnyRejectorCard(receiver);
                if (isRejector_available)
                {
                    GameManager._instance.userGameTimerForRent();
                }
            }
            else
            {

            }
        }
        // Duplicate-free append of receiver[0], as in the other deal handlers.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }

    /// <summary>
    /// Same flow as responce_SlyDeal for a Joker Deal. The category and the message text are the
    /// only differences.
    /// </summary>
    public void responce_JokerDeal(int actionCardId, string sender, List<string> receiver)
    {
        // Set before the sender test so the sender's client records it too.
        prevActionCardCat_normal = "JokerDeal";
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);

        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
            // Membership test by seat label. A client not in receiver shows only the card.
            if (receiver.IndexOf(myImage_kagWali) > -1)
            {
                GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
                GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
                GameObject msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
                msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                msgBoxPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                if (Globals.languageChoosen == "Arabic")
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'هات الجوكر' ضدك."));
                }
                else
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has used Joker Deal on you.");
                }
                // The rent timer starts only if a rejector card is reported for the receivers.
                bool isRejector_available = isFoundAnyRejectorCard(receiver);
                if (isRejector_available)
                {
                    GameManager._instance.userGameTimerForRent();
                }
            }
            else
            {

            }
        }
        // receiver[0] is added only if not already present.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }
    /// <summary>
    /// Same flow as responce_SlyDeal for a Deal Breaker, with its own category and popup text.
    /// </summary>
    public void responce_DealBreaker(int actionCardId, string sender, List<string> receiver)
    {
        // Recorded on all clients, the sender's included.
        prevActionCardCat_normal = "DealBreaker";
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
            // Only targeted clients see the popup.
            if (receiver.IndexOf(myImage_kagWali) > -1)
            {
                GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
                GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
                GameObject msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
                msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                msgBoxPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                if (Globals.languageChoosen == "Arabic")
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'رحت فيها' ضدك."));
                }
                else
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has used Deal Breaker on you.");
                }
                // The rejector check is run on all receivers, not just the local one.
                bool isRejector_available = isFoundAnyRejectorCard(receiver);
                if (isRejector_available)
                {
                    GameManager._instance.userGameTimerForRent();
                }
            }
            else
            {

            }
        }
        // Same unique append of the first receiver.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }
    /// <summary>
    /// Same flow as responce_SlyDeal for a Merchant Deal. In addition, a targeted client remembers
    /// the sender in userName_sender_merchant.
    /// </summary>
    public void responce_MerchantDeal(int actionCardId, string sender, List<string> receiver)
    {
        // Set before any branch on every client.
        prevActionCardCat_normal = "MerchantDeal";
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
            if (receiver.IndexOf(myImage_kagWali) > -1)
            {
                // Stored only on a targeted client, before the popup. Other clients keep whatever
                // value the field already had.
                userName_sender_merchant = sender;
                GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
                GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
                GameObject msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
                msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                msgBoxPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                if (Globals.languageChoosen == "Arabic")
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'سوق الهوامير' ضدك."));
                }
                else
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has used Merchant Deal on you.");
                }
                // The rejector check receives the whole receiver list.
                bool isRejector_available = isFoundAnyRejectorCard(receiver);
                if (isRejector_available)
                {
                    GameManager._instance.userGameTimerForRent();
                }
            }
            else
            {

            }
        }
        // Payer bookkeeping matches the other deal handlers: receiver[0] is added once.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }
    /// <summary>
    /// Same flow as responce_SlyDeal for a Forced Deal, with its own category and popup text.
    /// </summary>
    public void responce_ForcedDeal(int actionCardId, string sender, List<string> receiver)
    {
        // Recorded on every client.
        prevActionCardCat_normal = "ForcedDeal";
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
            // Popup and rejector check only for clients named in receiver.
            if (receiver.IndexOf(myImage_kagWali) > -1)
            {
                GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
                GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
                GameObject msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
                msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                msgBoxPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                if (Globals.languageChoosen == "Arabic")
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'اعطيني أعطيك' ضدك."));
                }
                else
                {
                    msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has used Forced Deal on you.");
                }
                // A true result starts the rent timer. False leaves timers alone.
                bool isRejector_available = isFoundAnyRejectorCard(receiver);
                if (isRejector_available)
                {
                    GameManager._instance.userGameTimerForRent();
                }
            }
            else
            {

            }
        }
        // Unique append of receiver[0] for rentTaker or a target.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }
    /// <summary>
    /// Handles a Give Me The Change play. It resets rentPayerList and shows the card copy on
    /// non-sender clients. On a targeted client it opens the payment panel and starts automatic
    /// deduction and timers. Targets are matched in either the "PlayerN" or the "PN" label form,
    /// independent of who sent the card.
    /// </summary>
    public void responce_GiveMeTheChange(int actionCardId, string sender, List<string> receiver)
    {
        // Cleared first on every client, so payers from an earlier action do not carry over, even
        // on clients that are neither taker nor target.
        rentPayerList.Clear();
        // Set after the clear and before the sender test, for every client.
        prevActionCardCat_normal = "GiveMeTheChange";
        if (sender != GameManager._instance.MyID)
        {
            GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
            rentCardPrefab = Instantiate(rentCardPrefab);
            rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
            rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
            rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
            dragScript.enabled = false;
            BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
            boxColliderScript.enabled = false;
            ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
            zoomScript.enabled = true;
        }

        // Long label: an ID ending in "3" gives "Player3".
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        // Short label: the same ID gives "P3". A receiver entry in either form counts as the local
        // player.
        string MyIDNewStr = "P" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        if (receiver.IndexOf(myImage_kagWali) > -1 || receiver.IndexOf(MyIDNewStr) > -1)
        {
            // Destroy takes effect at the end of the frame, so childCount stays constant during
            // this loop, and indexing by i reaches every child of container.
            for (int i = 0; i < container.transform.childCount; i++)
            {
                Destroy(container.transform.GetChild(i).gameObject);
            }
            // The payment panel is shown and isRentFlag is raised before the message and timers
            // are set up.
            GameManager._instance.payRentMoneyPanel.SetActive(true);
            GameManager._instance.isRentFlag = true;
            if (Globals.languageChoosen != "Arabic")
            {
                // rentAmountWillPay is read as it stands, and nothing in this handler computes it,
                // so it must already hold the amount when this runs.
                showRentMsg.text = "Please give the change: " + rentAmountWillPay + " M";
            }
            else
            {
                showRentMsg.text = MyArabicFixer.Fix("يرجى إعطاء الإيجار " + rentAmountWillPay + " مليون");
            }
            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
            // The first invokeMyAutoDeductMoneyCard call comes after Globals.TotalAdditionalTime
            // seconds, then one every 1.5 s until cancelled. With a value of 10, calls fire at 10,
            // 11.5, 13 and so on.
            InvokeRepeating("invokeMyAutoDeductMoneyCard", Globals.TotalAdditionalTime, 1.5f);
            // The game timer is paused, and any pending restartTimer on GameManager is cancelled
            // before a new one is queued. A repeated call therefore still leaves a single restart,
            // due after TotalAdditionalTime.
            GameManager._instance.pauseTimer();
            GameManager._instance.CancelInvoke("restartTimer");
            GameManager._instance.Invoke("restartTimer", Globals.TotalAdditionalTime);
            GameManager._instance.userGameTimerForRent();
        }
        else
        {

        }
        // Same taker-or-target test, accepting both label forms.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1 || receiver.IndexOf(MyIDNewStr) > -1)
        {
            // rentPayerList becomes the receiver list object itself, not a copy, and holds every
            // receiver. With ["Player2","Player4"] both are payers, unlike the other handlers that
            // add only receiver[0].
            rentPayerList = receiver;
        }
    }
    /// <summary>
    /// Handles a Card Thief play. Unlike the other handlers it shows the card copy on every client,
    /// the sender's included. It schedules cardStollenSender on the sender's client and
    /// cardStollenReceiver on the first receiver's client. receiver must not be empty, because
    /// receiver[0] is read on every client.
    /// </summary>
    public void responce_CardThief(int actionCardId, string sender, List<string> receiver, int cardId)
    {
        // Recorded on every client before any other step.
        prevActionCardCat_normal = "CardThief";
        GameObject rentCardPrefab = Resources.Load<GameObject>(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[actionCardId]));
        rentCardPrefab = Instantiate(rentCardPrefab);
        rentCardPrefab.transform.position = new Vector3(GameManager._instance.actionCardAreaDummy.transform.position.x, GameManager._instance.actionCardAreaDummy.transform.position.y, GameManager._instance.actionCardAreaDummy.transform.position.z);
        rentCardPrefab.transform.SetParent(GameManager._instance.actionCardAreaDummy.transform);
        rentCardPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
        DragHandlerForCard dragScript = rentCardPrefab.GetComponent<DragHandlerForCard>();
        dragScript.enabled = false;
        BoxCollider2D boxColliderScript = rentCardPrefab.GetComponent<BoxCollider2D>();
        boxColliderScript.enabled = false;
        ActionCardZoom zoomScript = rentCardPrefab.GetComponent<ActionCardZoom>();
        zoomScript.enabled = true;
        string myImage_kagWali = "Player" + GameManager._instance.MyID.Substring(GameManager._instance.MyID.Length - 1);
        // Same popup and rejector check as the deal handlers, for any client whose label is in
        // receiver.
        if (receiver.IndexOf(myImage_kagWali) > -1)
        {
            GameManager._instance.CheckForNoTypeCards("PowerfulNo", true);
            GameManager._instance.CheckForNoTypeCards("JustSayNo", true);
            GameObject msgBoxPrefab = Instantiate(Resources.Load("myprefab/popup/MsgBox")) as GameObject;
            msgBoxPrefab.transform.SetParent(GameManager._instance.msgBox.transform);
            msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            msgBoxPrefab.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            msgBoxPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            if (Globals.languageChoosen == "Arabic")
            {
                msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(MyArabicFixer.Fix(getPlayerName(sender) + "' استخدم 'عيني عينك' ضدك."));
            }
            else
            {
                msgBoxPrefab.GetComponent<Msgbox>().setDescriptionTxt(getPlayerName(sender) + " has placed Card thief card.");
            }
            bool isRejectorFound = isFoundAnyRejectorCard(receiver);
            if (isRejectorFound)
            {
                GameManager._instance.userGameTimerForRent();
            }
        }
        else
        {

        }
        // Stored on every client before branching, so the delayed steal steps can find the first
        // target.
        userName_receiver_cardThief = receiver[0];
        // At most one branch runs per client: the sender's client, or the client whose label
        // equals receiver[0]. Other targets and onlookers schedule nothing.
        if (sender == GameManager._instance.MyID)
        {
            userName_sender_cardThief = sender;
            // The sender's client runs the rejector check itself to choose its delay.
            bool isRejector_available = isFoundAnyRejectorCard(receiver);
            if(isRejector_available)
            {
                // With a rejector available, the steal waits the longer
                // Globals.TotalAdditionalTime and the game timer is left running.
                Invoke("cardStollenSender", Globals.TotalAdditionalTime);
            }
            else
            {
                // Without a rejector, the steal runs after generalWaitingTimeForAction. The game
                // timer is paused, restartTimer is queued for the same moment, and the waiting
                // overlay is shown.
                Invoke("cardStollenSender", Globals.generalWaitingTimeForAction);
                GameManager._instance.pauseTimer();
                GameManager._instance.Invoke("restartTimer", Globals.generalWaitingTimeForAction);
                GameManager._instance.waitForOpponent.SetActive(true);
            }
            
        }
        else if (myImage_kagWali == receiver[0])
        {
            // Receiver delays are the sender's plus 2 s with a rejector or plus 3 s without. With
            // generalWaitingTimeForAction at 5, the sender's step fires 5 s and the receiver's 8 s
            // after each handles this message.
            bool isRejector_available = isFoundAnyRejectorCard(receiver);
            if (isRejector_available)
            {
                Invoke("cardStollenReceiver", (Globals.TotalAdditionalTime+2f));
            }
            else
            {
                Invoke("cardStollenReceiver", (Globals.generalWaitingTimeForAction + 3f));
            }
        }
        // Same payer bookkeeping as the deal handlers: receiver[0] is added once for rentTaker's
        // or a target's client.
        if (rentTaker == GameManager._instance.MyID || receiver.IndexOf(myImage_kagWali) > -1)
        {
            if (rentPayerList.IndexOf(receiver[0]) == -1)
            {
                rentPayerList.Add(receiver[0]);
            }
        }
    }
}
