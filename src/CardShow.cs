/*
 * Awake caches the CardProperty on this object and the GameManager component on the scene object
 * named GameManager.
 */
using UnityEngine;

public class CardShow : MonoBehaviour
{
    public TurnManager tm;
    public CardProperty cp;
    public GameManager gm;

    public void Awake()
    {
        cp = GetComponent<CardProperty>();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void OnMouseDown()
    {

    }

}
