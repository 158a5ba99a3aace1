/*
 * Drags a card inside the property panel so it can be released on the property area (HitAreaP),
 * where GameManager.sendPropertyCardDetails decides whether it is placed. A refused card returns
 * to startPosition, and OnEndDrag also snaps it back if no trigger cleared isMouseDown. Only the
 * property area is shown during the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class DragHandlerWithinPropertyPanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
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

        // Acts once the mouse button is up while the card overlaps HitAreaP, and only for cards
        // with a non-empty type.
        if ( col.name == "HitAreaP" && !Input.GetMouseButton(0) && cardType.Length > 0)
        {
            Debug.Log("000000000000000000 > Card type:"+cardType);
            isMouseDown = false;
            bool isPlaced = GameManager._instance.sendPropertyCardDetails(me, cardType);
            Debug.Log("isPlaced >>" + isPlaced);
            if (!isPlaced)
            {
                transform.position = startPosition;
            }
            GameManager._instance.propertyHitArea.SetActive(false);
        }
        
    }



    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("-------------->--------->OnBeginDrag");
        if (GameManager._instance.isPlay)
        {
            isMouseDown = true;
            itemBeingDragged = gameObject;
            startPosition = transform.position;
            // Only the property drop area is shown, not the action area.
            GameManager._instance.propertyHitArea.SetActive(true);
            
        }
    }

    public void OnDrag(PointerEventData eventData)
    {

        if (GameManager._instance.isPlay)
        {
            transform.position = Input.mousePosition;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isMouseDown)
        {
            isMouseDown = false;
            itemBeingDragged = null;
            transform.position = startPosition;
        }

        // The property area is hidden at the end of every drag, whether the card was placed or
        // not.
        GameManager._instance.propertyHitArea.SetActive(false);
    }


}
