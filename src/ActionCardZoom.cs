using UnityEngine;

// On every card prefab that can be shown in the action area; the game only enables it
// (GetComponent<ActionCardZoom>().enabled = true) when the card is played there.
public class ActionCardZoom : MonoBehaviour {
}
