/*
 * Positions the rent and property containers held by GameManager. setPostion lines the rent
 * container up with the property container's x, and the move calls slide both containers to one of
 * two local x positions, -280 or 0. The special swap container, when assigned, is always moved to
 * the rent container's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class RentPanel : MonoBehaviour
{
    public GameObject moveLeftBtn;
    public GameObject moveRightBtn;

    public GameObject special_card_swap_container;

    void Awake()
    {
    }

    void Start()
    {
        Debug.Log("Rent Panel.......");
    }

    public void setPostion()
    {
        // World x is taken from the property container, while the rent container keeps its own y
        // and z.
        Vector3 temp = GameManager._instance.property_conatiner.transform.position;

        Vector3 pos = new Vector3(temp.x,
                                  GameManager._instance.rentPanel_conatiner.transform.position.y,
                                  GameManager._instance.rentPanel_conatiner.transform.position.z);

        GameManager._instance.rentPanel_conatiner.transform.position = pos;

        if (special_card_swap_container != null)
        {
            // The same world point the rent container was just moved to.
            special_card_swap_container.transform.position = pos;
        }
       
    }

    //  Moves both swapable panels to left.
    public void moveLeft()
    {
        // Only local x changes and y and z are kept, so the panels slide sideways.
        Vector3 pos = new Vector3(-280,
                                  GameManager._instance.rentPanel_conatiner.transform.localPosition.y,
                                  GameManager._instance.rentPanel_conatiner.transform.localPosition.z);

        GameManager._instance.rentPanel_conatiner.transform.localPosition = pos;


        Vector3 pos2 = new Vector3(-280,
                                  GameManager._instance.property_conatiner.transform.localPosition.y,
                                  GameManager._instance.property_conatiner.transform.localPosition.z);

        GameManager._instance.property_conatiner.transform.localPosition = pos2;

        if (special_card_swap_container != null)
        {
            // Reads the rent container's world position after its move, so this step must stay
            // after that one.
            special_card_swap_container.transform.position = GameManager._instance.rentPanel_conatiner.transform.position;
        }
    }

    //  Moves both panels to right.
    public void moveRight()
    {
        // Local x 0 is the other of the two slots, opposite moveLeft's -280.
        Vector3 pos = new Vector3(0,
                                  GameManager._instance.rentPanel_conatiner.transform.localPosition.y,
                                  GameManager._instance.rentPanel_conatiner.transform.localPosition.z);

        GameManager._instance.rentPanel_conatiner.transform.localPosition = pos;


        Vector3 pos2 = new Vector3(0,
                                  GameManager._instance.property_conatiner.transform.localPosition.y,
                                  GameManager._instance.property_conatiner.transform.localPosition.z);

        GameManager._instance.property_conatiner.transform.localPosition = pos2;

        if (special_card_swap_container != null)
        {
            special_card_swap_container.transform.position = GameManager._instance.rentPanel_conatiner.transform.position;
        }
    }


}
