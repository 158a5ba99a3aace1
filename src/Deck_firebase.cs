/*
 * Keeps the room's draw deck in the deck node as a json object whose deck array lists card ids,
 * optionally with names. changeDeckToFirebase stores a mode in deckParamLimit and runs a
 * transaction that rebuilds the array from GameManager's deckCards and deckCards_name, rewrites it
 * with ids only, or leaves it as stored. addCardToDeckToFirebase appends a single id through its
 * own transaction and sets cardId again on every run. Both handlers read GameManager state and
 * these fields when Firebase runs them, not when the call is made.
 */
using System;
using System.Collections;
using Firebase.Database;
using UnityEngine;


public class Deck_firebase : MonoBehaviour
{
    public static Deck_firebase _instance;
    /// <summary>
    /// -1 rebuilds the deck with names, above 0 rewrites ids only, and 0 writes the stored deck back unchanged.
    /// </summary>
    int deckParamLimit = -1;
    /// <summary>
    /// The id the next add transaction appends; the add handler's lambda restores it on every run.
    /// </summary>
    int cardId = 0;
    private void Awake()
    {
        _instance = this;
    }

    #region MODIFY_DECK_CARDS

    public void changeDeckToFirebase(int value)
    {
        deckParamLimit = value;
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).
            Child(Globals.myRoomId).Child("deck");

        // The handler reads deckParamLimit at run time, so overlapping calls with different modes
        // all use the last value set.
        reference.RunTransaction(changeDeckTransaction)
            .ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    Debug.Log(task.Exception.ToString());
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("change Deck Transaction complete.");
                }

            });
    }

    /// <summary>
    /// An empty node gets the local deck as -1 or a positive value asks, and with 0 an empty object.
    /// </summary>
    TransactionResult changeDeckTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;
        // Starts as an empty object, so 0 or any value below -1 writes {} on an empty node, while
        // a stored deck is written back unchanged.
        MiniJsonObject jsonData = new MiniJsonObject();
        if (data != null)
        {

            jsonData = new MiniJsonObject(MiniJSON.jsonDecode(data) as Hashtable);

            if (deckParamLimit == -1)
            {
                jsonData = UpdateDeckCards(jsonData);
            }
            else if (deckParamLimit > 0)
            {

                jsonData = RemoveCardsFromCurrentDeckCards(jsonData);
            }

        }
        else if (deckParamLimit == -1)
        {
            // Passing null makes UpdateDeckCards create the parent object itself.
            jsonData = UpdateDeckCards(null);
        }
        else if (deckParamLimit > 0)
        {
            jsonData = RemoveCardsFromCurrentDeckCards(jsonData);
        }

        mutableData.Value = jsonData.ToString();

        return TransactionResult.Success(mutableData);
    }

    #region UpdateDeckCards
    // Rebuild the deck json from the local deck cards
    MiniJsonObject UpdateDeckCards(MiniJsonObject parent)
    {
        Debug.Log("!!!!!!!!! UpdateCurrentDeckCards==========>>");
        if (parent == null)
        {
            parent = new MiniJsonObject();
        }

        MiniJsonArray deck = new MiniJsonArray();
        // deckCards_name must be at least as long as deckCards, since both are read at index i;
        // each entry holds the card id and its name as value.
        for (int i = 0; i < GameManager._instance.deckCards.Count; i++)
        {
            MiniJsonObject deckCard = new MiniJsonObject();
            deckCard.AddField("id", GameManager._instance.deckCards[i]);
            deckCard.AddField("value", GameManager._instance.deckCards_name[i]);
            deck.Add(deckCard);
        }
        parent.AddField("deck", deck);

        return parent;
    }


    private MiniJsonObject RemoveCardsFromCurrentDeckCards(MiniJsonObject parentData)
    {
        Debug.Log("===============RemoveCardsFromCurrentDeckCards========================");

        // Nothing is removed selectively: the stored array is emptied and refilled from the local
        // deck without names, so deckCards [12, 7] gives [{"id":12},{"id":7}].
        MiniJsonArray miniJsonArray = parentData.GetJsonArray("deck", true);
        miniJsonArray.GetArrayList().Clear();

        for (int i = 0; i < GameManager._instance.deckCards.Count; i++)
        {
            MiniJsonObject deckCard = new MiniJsonObject();
            deckCard.AddField("id", GameManager._instance.deckCards[i]);
            miniJsonArray.Add(deckCard);
        }
        parentData.AddField("deck", miniJsonArray);

        Debug.Log("parentData ====>" + parentData.ToString());
        return parentData;
    }
    #endregion


    public void addCardToDeckToFirebase(int value)
    {

        cardId = value;
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.GetReference(UIHandlerFirebase.DATABASE_NAME).
            Child(Globals.myRoomId).Child("deck");

        // A rerun after a conflict starts again from the current server deck and appends the same
        // id to it, so each committed call adds one entry.
        reference.RunTransaction(mutableData =>
            {
                cardId = value;
                return addCardToDeckTransaction(mutableData);
            })
            .ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    Debug.Log(task.Exception.ToString());
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("change Deck Transaction complete.");
                }

            });
    }

    /// <summary>
    /// An empty node gets a new deck holding only this card.
    /// </summary>
    TransactionResult addCardToDeckTransaction(MutableData mutableData)
    {
        string data = mutableData.Value as string;
        MiniJsonObject jsonData = null;
        if (data != null)
        {

            jsonData = new MiniJsonObject(MiniJSON.jsonDecode(data) as Hashtable);
        }
        jsonData = addCardsToDeckCards(jsonData);

        mutableData.Value = jsonData.ToString();

        return TransactionResult.Success(mutableData);
    }


    MiniJsonObject addCardsToDeckCards(MiniJsonObject parent)
    {
        Debug.Log("!!!!!!!!! addCurrentDeckCards==========>>");
        if (parent == null)
        {
            parent = new MiniJsonObject();
        }



        // No duplicate check is made, and entries carry no value field: [{"id":3}] plus 3 gives
        // [{"id":3},{"id":3}].
        MiniJsonArray deck = parent.GetJsonArray("deck", true);
        MiniJsonObject deckCard = new MiniJsonObject();
        deckCard.AddField("id", cardId);
        deck.Add(deckCard);
        parent.AddField("deck", deck);



        return parent;
    }

    #endregion
}
