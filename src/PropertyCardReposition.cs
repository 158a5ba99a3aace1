/*
 * Rebuilds the local player's laid-down property cards. It picks that player's card list from
 * GameManager by ID, empties every card holder, then instantiates one prefab per card string in
 * the holder the string names, scaled down with dragging off and tapping on. GameManager's card
 * object list is rebuilt in the same order and the card list is handed to the sub-set panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropertyCardReposition : MonoBehaviour
{
    public static PropertyCardReposition _instance = null;

    void Start()
    {
        // Set in Start, so the instance can be reached only after this object has started.
        _instance = this;
    }

    #region FUNCTIONS

    public void PropertyCardShifting()
    {
        List<string> playerSetPropertyCard = new List<string>();

        // An ID other than P1 to P5 leaves the list empty: the holders are still cleared and the
        // panel gets no cards.
        if (GameManager._instance.MyID == "P1") 
        {
            playerSetPropertyCard = GameManager._instance.user1_propertyCards;
        }
        else if (GameManager._instance.MyID == "P2")
        {
            playerSetPropertyCard = GameManager._instance.user2_propertyCards;
        }
        else if (GameManager._instance.MyID == "P3")
        {
            playerSetPropertyCard = GameManager._instance.user3_propertyCards;
        }
        else if (GameManager._instance.MyID == "P4")
        {
            playerSetPropertyCard = GameManager._instance.user4_propertyCards;
        }
        else if (GameManager._instance.MyID == "P5")
        {
            playerSetPropertyCard = GameManager._instance.user5_propertyCards;
        }
       
        GameObject[] propertyCardHorderObj = GameManager._instance.myPropertyCardHolder;
        float finalCardScale = 0.75f;

        Debug.Log("{}{}{}{}{}PropertyCardReposition called");

        for (int x = 0; x < propertyCardHorderObj.Length; x++)
        {
            Transform transform = propertyCardHorderObj[x].transform;

            foreach (Transform child in transform)
            {
                // Destroy takes effect at the end of the frame, so the old children still exist
                // during the rest of this call.
                Destroy(child.gameObject);
            }
        }

        {
            string cardColorForm = string.Empty;
            string cardType = string.Empty;
            int type_ = 0;
            int CardIndexTyp = 0;
            int tmpIndex = 0;
            int cardIndex = 0;
            GameObject inst = null;
            GameManager._instance.myPropertyCardObjList.Clear();


            // Each card is an underscore-separated string: field 0 indexes PrefabRef's prefab
            // names, field 2 is the colour id and field 4 the holder index; for 3_x_A_y_2, prefab
            // 3 goes into holder 2 with colour id A.
            foreach (var card in playerSetPropertyCard)
            {
                
                type_ = int.Parse(convertSplitStrToStr(card, 0));
                cardType = convertSplitStrToStr(card, 2);

                // cardIndex counts in step with the loop, so these read the same string as card.
                CardIndexTyp = int.Parse(convertSplitStrToStr(playerSetPropertyCard[cardIndex], 0));
                tmpIndex = int.Parse(convertSplitStrToStr(playerSetPropertyCard[cardIndex], 1));

                inst = Resources.Load(string.Format("myprefab/cards/{0}", PrefabRef._instance.totalPrefabCardArr[CardIndexTyp])) as GameObject;
                inst = Instantiate(inst);
                GameManager._instance.myPropertyCardObjList.Add(inst);

                cardColorForm = cardType;
                int posiIndex = int.Parse(convertSplitStrToStr(card, 4));
                inst.GetComponent<Cards>().colorId = cardColorForm;
                inst.GetComponent<Cards>().indexId = CardIndexTyp;
                inst.transform.position = new Vector3(propertyCardHorderObj[posiIndex].transform.position.x, propertyCardHorderObj[posiIndex].transform.position.y, propertyCardHorderObj[posiIndex].transform.position.z);
                // SetParent keeps the world position just copied, so the card sits on its holder.
                inst.transform.SetParent(propertyCardHorderObj[posiIndex].transform);
                inst.transform.localScale = new Vector3(finalCardScale, finalCardScale, finalCardScale);

                // Drag handlers are turned off where present so that placed cards cannot be
                // dragged; every prefab needs CardPropertyTap, or enabling it below throws.
                if (inst.GetComponent<DragHandlerForCard>() != null)
                {
                    DragHandlerForCard DragHandlerForCard_ = inst.GetComponent<DragHandlerForCard>();
                    DragHandlerForCard_.enabled = false;
                }

                if (inst.GetComponent<DragHandlerForMoneyCard>() != null)
                {

                    DragHandlerForMoneyCard DragHandlerForMoneyCard_ = inst.GetComponent<DragHandlerForMoneyCard>();
                    DragHandlerForMoneyCard_.enabled = false;
                }


                CardPropertyTap sc = inst.GetComponent<CardPropertyTap>();
                sc.enabled = true;

                cardIndex++;
            }

            GameManager._instance.setParamsForsubSetCards(playerSetPropertyCard, GameManager._instance.subSetCardsPanel[0]);
        }

        
    }

    /// <summary>
    /// Returns one underscore-separated field; a string with fewer fields than index plus one
    /// throws IndexOutOfRangeException.
    /// </summary>
    public string convertSplitStrToStr(string Str, int index)
    {
        string[] splitStr = Str.Split('_');
        return splitStr[index];
    }

    #endregion 

}
