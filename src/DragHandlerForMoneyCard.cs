/*
 * Drags a money card with the pointer and returns it to where it began unless it is released over
 * the bank area ("M"). The trigger only clears isMouseDown, which stops OnEndDrag from snapping
 * the card back. No placement call is made here.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class DragHandlerForMoneyCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Every instance of this class shares this reference.
    /// </summary>
    public static GameObject itemBeingDragged;
    Vector3 startPosition;
    GameObject me;
    bool isMouseDown = false;
    string cardType = string.Empty;
    void Start()
    {
        me = this.gameObject;
        cardType = this.GetComponent<Cards>().cardType;
    }

    void OnTriggerStay2D(Collider2D col)
    {
        
        if (col.name == "M" && !Input.GetMouseButton(0))
        {
            Debug.Log("col.name" + col.name + "Input.GetMouseButton(0)>>" + Input.GetMouseButton(0) + " cardType>>" + cardType);

            isMouseDown = false;
        }
    }



    public void OnBeginDrag(PointerEventData eventData)
    {
        if (GameManager._instance.isPlay)
        {
            isMouseDown = true;
            itemBeingDragged = gameObject;
            startPosition = transform.position;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {

        if (GameManager._instance.isPlay)
        {
            transform.position = Input.mousePosition;
        }
    }

    /// <summary>
    /// Only a card whose isMouseDown is still set is moved back to startPosition.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (isMouseDown)
        {
            isMouseDown = false;
            itemBeingDragged = null;
            transform.position = startPosition;
        }


    }


}
