using UnityEngine;

// Referenced only as a field type (CardShow.tm, DemoGame.tm); it has no members.
public class TurnManager : MonoBehaviour {
}
