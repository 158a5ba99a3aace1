/*
 * Profile screen. On start it asks the server for per-mode game analytics over the socket and
 * fills four win/played rows when the reply arrives. It shows coins, XP, level and name from
 * Globals, and shows the picture from the cached texture or downloads it. It also moves the XP bar
 * to the current percent and can raise the level locally at 100. Logout and the static ClearLogin
 * remove the saved login keys; the current texture goes to the upload panel, which can send a new
 * one back through AssignProfImage.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using LitJson;

public class Profile : MonoBehaviour 
{
	JsonData jsonData;

	public Text winInNumber1, winInNumber2, winInNumber3, winInNumber4;
	public Text winInPercentage1, winInPercentage2, winInPercentage3, winInPercentage4;

	public Text coinTxt, xpTxt, levelTxt, userName;

	public Image profImage;
	public GameObject uploadImagePanel, chngPswrdButton;

	public static Profile _instance;

	Texture2D texture;

	/// <summary>
	/// Filled in order C1 to C4 by the analytics reply; SetData reads indexes 0 to 3 of both lists
	/// and parses them back to integers.
	/// </summary>
	List<string> totalPlayed = new List<string>();
	List<string> winMatch = new List<string>();
	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		MiniJsonObject obj = new MiniJsonObject();
		obj.AddField("type", "USER_GAME_ANALYTICS");
		obj.AddField("accessToken", Globals.accessToken);
		obj.AddField("userId", Globals.uid);
		Debug.Log(obj.ToString()); 

		// The reply arrives later through UserWinPlayData, and the win rows stay unset until then.
		SocketManager.Send(obj, UserWinPlayData);

		coinTxt.text = Globals.myCoins.ToString(); 
		xpTxt.text = Globals.myCurrentXp; 
		levelTxt.text = Globals.myLevel;

		userName.text = Globals.userName;

        Debug.Log(">>>>> "+Globals.logInFrom);
		// Only email logins get the change password button.
		if(Globals.logInFrom == "email")
		{
			chngPswrdButton.SetActive(true);
		}
		else
		{
			chngPswrdButton.SetActive(false);
		}

		Debug.Log("Start ===== >>Globals.userProfPic ====>>" + Globals.userProfPic);

		// With a picture URL, the cached texture is used, else the picture is downloaded.
		if(Globals.userProfImgUrl != string.Empty)
		{
			Debug.Log("Baaaaaaaalll"+ Globals.userProfPic);
			if(Globals.userProfPic != null)
			{
				Debug.Log("Start ===== >>if ====>>" + Globals.userProfPic);
				texture = Globals.userProfPic;
				profImage.sprite =  Sprite.Create(Globals.userProfPic, new Rect(0, 0, Globals.userProfPic.width, Globals.userProfPic.height), Vector2.zero);
			}
			else
			{
				Debug.Log("Start ===== >>else ====>>" + Globals.userProfPic);
				StartCoroutine(LoadProfImage());
			}	
		} 

		CalculateXpBarValue();
    }

    void UserWinPlayData(MiniJsonObject msgObj, bool isError)
    {
         if (isError)
         {
             Debug.Log("error: ");
         }
         else
         {
             Debug.Log("data guest recieved: " + msgObj.ToString());
             // Errorcode 0 is success; 2 sets Globals.errorCode and sends the player to Login; any
             // other code leaves the screen as it is.
             if (msgObj.GetField("errorcode", string.Empty) == "0")
             {
                 MiniJsonObject data = msgObj.GetJsonObject("data", true);
                 for (int i = 1; i < 5; i++)
                 {
                     string key = string.Format("C{0}", i);

                     MiniJsonObject temp = data.GetJsonObject(key, true);
                     // Absent fields default to 0, so each row still gets a count.
                     totalPlayed.Add(temp.GetField("totalPlayed", 0).ToString());
                     winMatch.Add(temp.GetField("totalWin", 0).ToString());
                 }

                SetData();
             }
             else if (msgObj.GetField("errorcode", string.Empty) == "2")
             {
                 Globals.errorCode = 2;
                 SceneManager.LoadScene("Login");
             }
         }
    }

	public void press_back()
	{
		SceneManager.LoadScene("Home");
	}

	public void press_ChangePassword()
	{
		SceneManager.LoadScene("ChangePassword");
	}

	public IEnumerator LoadProfImage()
	{
		Debug.Log("--- profile pic upload");
		WWW imgLoader = new WWW(Globals.userProfImgUrl);
		yield return imgLoader;
		// A failed download leaves the picture as it is.
		if (!string.IsNullOrEmpty(imgLoader.error)) { imgLoader.Dispose(); yield break; }

		Texture2D profImg = imgLoader.texture;
		imgLoader.Dispose();
		texture = profImg;

		// Cached in Globals so that the next Start shows it without downloading.
		Globals.userProfPic = profImg;

		profImage.sprite = Sprite.Create(profImg, new Rect(0, 0, profImg.width, profImg.height), Vector2.zero);
	}

	public void DownloadProfileImage()
	{
		Debug.Log("--- DownloadProfileImage");

		// Started by name, so this runs the parameterless LoadProfImage above.
		StartCoroutine("LoadProfImage");
	}

	public void press_Logout()
	{
        ClearLogin();
        SceneManager.LoadScene("Login");
	}

	/// <summary>
	/// Forgets the saved login, so that Login does not find it; Settings logs out through it too.
	/// </summary>
	public static void ClearLogin()
	{
       // Acts only when all three keys exist; otherwise nothing, including the cached picture, is
       // cleared.
       if (PlayerPrefs.HasKey("accessToken") && PlayerPrefs.HasKey("uid") && PlayerPrefs.HasKey("logInFrom"))
       {
            
                PlayerPrefs.DeleteKey("uid");
                PlayerPrefs.DeleteKey("accessToken");
                PlayerPrefs.DeleteKey("logInFrom");
            Globals.userProfImgUrl = string.Empty;
            Globals.userProfPic = null;
            // Globals.logInFrom itself is not reset here, so it still names the login source at
            // this point.
            if(Globals.logInFrom == "fb")
            {
                FBscripts._instance.FBlogout();
            } 
        }
	}

	void SetData()
	{
		string first = "0", second = "0", third = "0", fourth = "0";
		// Percent is wins over played times 100, rounded up: 2 of 3 gives 66.67, shown as 67%;
		// zero played gives 0% and avoids dividing by zero.
		if (int.Parse(totalPlayed[0]) != 0)
		{
            Debug.Log(">>>>0001111>>>>> "+Mathf.Ceil(((float)int.Parse(winMatch[0]) / int.Parse(totalPlayed[0])) * 100));
			first = Mathf.Ceil(((float)int.Parse(winMatch[0]) / int.Parse(totalPlayed[0])) * 100).ToString();
		}
		else
		{
			first = "0";
		}

		if (int.Parse(totalPlayed[1]) != 0)
		{
			second = Mathf.Ceil(((float)int.Parse(winMatch[1]) / int.Parse(totalPlayed[1])) * 100).ToString();
		}
		else
		{
			second = "0";
        }

        if (int.Parse(totalPlayed[2]) != 0)
        {
            third = Mathf.Ceil(((float)int.Parse(winMatch[2]) / int.Parse(totalPlayed[2])) * 100).ToString();
        }
        else
        {
            third = "0";
		}

        if (int.Parse(totalPlayed[3]) != 0)
        {
            fourth = Mathf.Ceil(((float)int.Parse(winMatch[3]) / int.Parse(totalPlayed[3])) * 100).ToString();
        }
        else
        {
            fourth = "0";
        }

		// Shown as wins over played, such as 2/3.
		winInNumber1.text = winMatch[0] + "/" + totalPlayed[0];
		winInNumber2.text = winMatch[1] + "/" + totalPlayed[1];
		winInNumber3.text = winMatch[2] + "/" + totalPlayed[2];
		winInNumber4.text = winMatch[3] + "/" + totalPlayed[3];

		winInPercentage1.text = first + "%";
		winInPercentage2.text = second + "%";
		winInPercentage3.text = third + "%";
		winInPercentage4.text = fourth + "%";
	}

	public void clickToOpenImageUploadPanel()
	{
		uploadImagePanel.SetActive(true);
		// texture is null when no picture has been loaded or assigned yet.
		ImageUpload._instance.AssignProfImage(texture);
	}


	/// <summary>
	/// Replaces the shown picture and the texture handed to the upload panel next time;
	/// Globals.userProfPic is left unchanged.
	/// </summary>
	public void AssignProfImage(Texture2D profImg)
	{
		Debug.Log("--- assigning profile imafge");
		texture = profImg;
		profImage.sprite = Sprite.Create(profImg, new Rect(0, 0, profImg.width, profImg.height), Vector2.zero);
	}

	void CalculateXpBarValue()
	{
        // Globals.myCurrentXp must be an integer string, or int.Parse throws.
        int currXp = int.Parse(Globals.myCurrentXp);

        // Finds the first threshold at or above the current XP: with thresholds 0, 100, 250 and XP
        // 120, it stops at 250; if no threshold is reached, the bar is left unchanged.
        for (int i = 0; i < Globals.RequiredXpForLevelChange.Length; i++)
        {
            if (currXp <= Globals.RequiredXpForLevelChange[i])
            {
                print("the number next to the:- xpval: " + currXp + " next num:  " + Globals.RequiredXpForLevelChange[i]);
                // A matching threshold of 0 sets the bar to 0 without reading the percent.
                if (Globals.RequiredXpForLevelChange[i] == 0)
                {
                    XpBarFillScript.xpBarInstance.CallXpBar(0);
                }
                else
                {
                    var myCurrentXpPercentVal = float.Parse(Globals.myCurrentXpPercent, System.Globalization.CultureInfo.InvariantCulture);

                    print("Percentage value =  " + myCurrentXpPercentVal);

                    print("dounble newVal: " + myCurrentXpPercentVal);

                    // Math.Round rounds halves to even: 99.5 and 100.4 both give 100, while 98.5
                    // gives 98.
                    int fitablevalue = System.Convert.ToInt32(System.Math.Round(myCurrentXpPercentVal));
                    print("New value " + fitablevalue);


                    // At 100 the level is raised locally and the bar is reset to empty three
                    // seconds later; the percent is spent, so that the next visit does not raise
                    // it again (Home and Lost spend it too when they raise the level).
                    if(fitablevalue == 100)
					{
						int level = int.Parse(Globals.myLevel);
						level += 1;
						Globals.myLevel = level.ToString();
						Globals.myCurrentXpPercent = "0";
						levelTxt.text = Globals.myLevel;
						StartCoroutine(ResetProgressBar());
					}

                    if(fitablevalue <= 0)
                    {
                        XpBarFillScript.xpBarInstance.CallXpBar(0);
                    }
                    else
                    {
                    	Debug.Log("=========Win------>>");
                    }
                    // Called for every percent after the branches above, so at 100 the bar shows
                    // full until ResetProgressBar empties it.
                    XpBarFillScript.xpBarInstance.CallXpBar(fitablevalue);
                    break;
                }
            }
        }
    }

    IEnumerator ResetProgressBar()
    {
    	// Uses scaled time, so a time scale of zero holds the reset back.
    	yield return new WaitForSeconds(3); 
    	XpBarFillScript.xpBarInstance.CallXpBar(0);
    }
}
