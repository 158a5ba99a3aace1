using UnityEngine.UI;

/// <summary>
/// Screen after a won match: the Lost screen (cached totals at once, the server's two seconds
/// later, the same buttons) with the win XP and the reward.
/// </summary>
public class Win : Lost {

	public Text rewardText;

	protected override void Start () {
		base.Start ();
		xpText.text = Globals.currentGameWinXp;
		rewardText.text = Globals.currentGameReward.ToString();
	}
}
