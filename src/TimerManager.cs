using UnityEngine;

// Referenced only as a field type (DemoGame.timer_manager); it has no members.
public class TimerManager : MonoBehaviour {
}
