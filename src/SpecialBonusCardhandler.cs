using UnityEngine;

// On Bonus card prefabs: when the card joins a property set, the large face button is hidden and
// the small badge shown (ActionCardsLogicLib, GameManager).
public class SpecialBonusCardhandler : MonoBehaviour {

	public GameObject LargeBtn;
	public GameObject small;
}
