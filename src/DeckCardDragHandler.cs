/*
 * Lets a deck card be dragged with the pointer while GameManager.isCardDrag is set, and shows the
 * hand hit area during the drag. The dragged object is stored in the static itemBeingDragged. The
 * card goes back to where the drag began either when the drag ends or when the mouse is released
 * over the hit area.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DeckCardDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public static GameObject itemBeingDragged;
    Vector3 startPosition;

    /// <summary>
    /// Touching the object named HitArea while the left mouse button is up clears itemBeingDragged
    /// and puts the card back at its start position.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.name == "HitArea" && !Input.GetMouseButton(0))
        {
            DeckCardDragHandler.itemBeingDragged = null;
            this.transform.position = startPosition;
        }
    }

    #region IBeginDragHandler implementation
    public void OnBeginDrag(PointerEventData eventData)
    {
        if(GameManager._instance.isCardDrag)
        {
            DeckCardDragHandler.itemBeingDragged = this.gameObject;
            startPosition = transform.position;

            GameManager._instance.MyHandsHitArea.SetActive(true);
        }
    }
    #endregion

	#region IDragHandler implementation
    public void OnDrag(PointerEventData eventData)
    {
        if (GameManager._instance.isCardDrag)
        {
            transform.position = Input.mousePosition;
        }
    }

	#endregion




	#region IEndDragHandler implementation

    /// <summary>
    /// The hit area is hidden at the end of every drag, even when dragging is not allowed.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (GameManager._instance.isCardDrag)
        {
            DeckCardDragHandler.itemBeingDragged = null;
            transform.position = startPosition;
        }
        
        //Close HIT AREA
        GameManager._instance.MyHandsHitArea.SetActive(false);

    }
    #endregion
}
