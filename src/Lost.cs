/*
 * Shows the lost-game screen. Start plays a short star animation, shows an interstitial ad and
 * fills the labels from Globals. Two seconds later it sends USER_DETAILS, and GetAllUserDetails
 * writes the reply into Globals and the labels. CalculateXpBarValue then moves the XP bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class Lost : MonoBehaviour {

	JsonData jsonDataU;
	public Text xpText;
	public Text userName;
	public Image profImage;
	public Text TotalXpCountTxt;
	public Text TotalXpLevelTxt;
	public Text TotalCoinsTxt;

    /// <summary>
    /// starAnim lives on canvasLost for 2.5 seconds before startWinStarAnim destroys it.
    /// </summary>
    GameObject starAnim, coinAnim;
    public GameObject starAnimPrefab, coinAnimPrefab, canvasLost;

    // Use this for initialization
    protected virtual void Start () {
        LoadStarAnimation();
        StartCoroutine(startWinStarAnim());

		Admanager._instance.ShowInterstitial ();

		xpText.text = Globals.currentGameLooseXp;
		userName.text = Globals.userName;

		if (Globals.userProfImgUrl != string.Empty) {
			StartCoroutine (LoadProfImage ());
		}
		Sounds._instance.gameSoundNotPlay ();
		TotalXpCountTxt.text=Globals.myCurrentXp;
		TotalCoinsTxt.text = Globals.myCoins.ToString();
		TotalXpLevelTxt.text=Globals.myLevel;

		// Invoke finds callAllData by its name string, so renaming the method means changing this
		// string too.
		Invoke ("callAllData", 2);

	}

    void LoadStarAnimation()
    {
        starAnim = Instantiate<GameObject>(starAnimPrefab);


        // false keeps the prefab's local layout, and making it the last sibling draws it above the
        // rest of the canvas.
        starAnim.transform.SetParent(canvasLost.transform, false);
        starAnim.transform.SetAsLastSibling();
        starAnim.name = "StarsAnimationObj";
    }

    IEnumerator startWinStarAnim()
    {
        yield return new WaitForSeconds(1);
        CoinAnimation.coinInstance.animateCoin("StarPath1", "StarPath2");
        yield return new WaitForSeconds(1.5f);
        Destroy(starAnim);
    }

    IEnumerator LoadProfImage()
	{
		WWW imgLoader = new WWW (Globals.userProfImgUrl);
		yield return imgLoader;
		// A failed download leaves the picture as it is.
		if (!string.IsNullOrEmpty (imgLoader.error)) { imgLoader.Dispose (); yield break; }
		Texture2D profImg = imgLoader.texture;
		imgLoader.Dispose ();
		// Vector2.zero puts the sprite's pivot at its bottom-left corner.
		profImage.sprite = Sprite.Create (profImg, new Rect (0, 0, profImg.width, profImg.height), Vector2.zero);
	}

	public void press_home()
	{
		
			SceneManager.LoadScene ("Home");
	}

	public void press_playAgain()
	{
	 
		SceneManager.LoadScene ("Home");
	}
	void callAllData()
	{
		
		MiniJsonObject jsonObj = new MiniJsonObject ();
		jsonObj.AddField ("type", "USER_DETAILS");
		jsonObj.AddField ("accessToken", Globals.accessToken);
		jsonObj.AddField ("userId", Globals.uid);
		SocketManager.Send (jsonObj, GetAllUserDetails);


	}

	void GetAllUserDetails (MiniJsonObject msgObj, bool isError)
	{
		if (isError) {
			Debug.Log ("error from win: ");
		} else {
			Debug.Log ("data guest recieved  from win: " + msgObj.ToString ());

			// coin is read as a number; level and XP come from data.xpStat as strings.
			Globals.myCoins = msgObj.GetJsonObject ("data").GetField ("coin", 0);

			Globals.myLevel = msgObj.GetJsonObject ("data").GetJsonObject("xpStat").GetField ("lvl", string.Empty);
			Globals.myCurrentXp = msgObj.GetJsonObject ("data").GetJsonObject("xpStat").GetField ("lvlXp", string.Empty);
			Globals.myCurrentXpPercent = msgObj.GetJsonObject ("data").GetJsonObject("xpStat").GetField("percentCompleted", string.Empty);
			TotalXpCountTxt.text=Globals.myCurrentXp;
			TotalCoinsTxt.text = Globals.myCoins.ToString();
			TotalXpLevelTxt.text=Globals.myLevel;
			CalculateXpBarValue();

		}


	}
	/// <summary>
	/// Finds the first entry of RequiredXpForLevelChange that is not below the current XP. A 0
	/// entry empties the bar; otherwise the server's percent is rounded and drawn. If no entry is
	/// that high, the bar is left as it is.
	/// </summary>
	void CalculateXpBarValue()
	{
		int currXp=int.Parse(Globals.myCurrentXp);
		for (int i = 0; i < Globals.RequiredXpForLevelChange.Length; i++)
		{
			if (currXp <= Globals.RequiredXpForLevelChange[i])
			{

				print("the number next to the:- xpval: " + currXp +" next num:  " + Globals.RequiredXpForLevelChange[i]);
				if (Globals.RequiredXpForLevelChange[i] == 0)
				{
					XpBarFillScript.xpBarInstance.CallXpBar(0);
				}
				else
				{
					float percentage = float.Parse(Globals.myCurrentXpPercent, System.Globalization.CultureInfo.InvariantCulture);
					print("Percentage value =  " + percentage);

                    print("dounble newVal: " + percentage);

					// Math.Round rounds halves to even: "99.5" gives 100 and "98.5" gives 98.
					int newValue = Convert.ToInt32(Math.Round(percentage));
                    print("New value " + newValue);
					// At 100 the level shown goes up by one and the bar drops to 0 after three
					// seconds; the percent is spent, so that no screen raises it again.
					if (newValue == 100)
					{
						// Example: level "4" with percent "99.6" rounds to 100, so level 5 is
						// shown and the bar resets later.
						int tempLev = int.Parse(Globals.myLevel);
						tempLev = tempLev + 1;
						Globals.myLevel = tempLev.ToString();
						Globals.myCurrentXpPercent = "0";
						TotalXpLevelTxt.text=Globals.myLevel;
						StartCoroutine(ResetProgressBar());
					}
					if (newValue <= 0)
					{
						XpBarFillScript.xpBarInstance.CallXpBar(0);
					}
					else
					{

						Debug.Log("=========Win------>>");
					}
					XpBarFillScript.xpBarInstance.CallXpBar(newValue);

					break;
				}



			}
		}

	}

	/// <summary>
	/// Waits three seconds so the full bar is seen before it drops to 0.
	/// </summary>
	IEnumerator ResetProgressBar()
	{
		yield return new WaitForSeconds(3f);
		XpBarFillScript.xpBarInstance.CallXpBar(0);
	}
}
