/*
 * Player slot on the board. It shows the name and blinks the glow image on a timer until a
 * countdown runs out. It also polls every second for the player's profile image link, then
 * downloads the image and uses it as the glow image's sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPanel : MonoBehaviour
{
	public Image highLightObj;
    public Text TotalPropertyTxt;
    public Text TotalMoneyTxt;
    public Text playerName;
    public List<GameObject> ledLightList;
    public string playerId = string.Empty;
    public Image glowImg;
	public GameObject disableObj;
	private float counter;
	private bool isOn;

	void Start()
    {
    

    }

    public void SetText(string name)
    {
        playerName.text = name;
    }

	public void startUserHighLight()
	{
		counter = 0;
		// The first blink comes after 2 seconds, then one each second; with TotalTimeLeft 3, calls
		// run for counter 0 to 3, and the fourth call stops the timer.
		InvokeRepeating("highLightUser",2.0f,1f);
	}

	public void highLightUser()
	{
		if(isOn)
		{
			isOn = false;
			glowImg.gameObject.SetActive(false);
		}
		else
		{
			isOn = true;
			glowImg.gameObject.SetActive(true);
		}
			if(counter == Globals.TotalTimeLeft)
			{
				isOn = false;
				glowImg.gameObject.SetActive(true);
				// CancelInvoke with no name stops every invoke on this component and leaves the
				// glow shown.
				CancelInvoke();
			}
			else
			{
			
			}

		counter++;
	}

	public void cancelHighLightUser()
	{
		isOn = false;
		glowImg.gameObject.SetActive(true);
		CancelInvoke();
	}

	public void startLoadImage()
	{
		StartCoroutine("GetProfileLink");
	}

	IEnumerator GetProfileLink()
	{
		while(this.gameObject.activeSelf)
		{
			string link = ImageDataSendToFirebase._instance.GetImageLink(playerId);

			if(link.Trim().Length > 0)
			{
				Debug.Log("--- got profile image for " + playerId);
				StartCoroutine("LoadProfImage",link);
				StopCoroutine("GetProfileLink");
				break;
			}
			// Real time is used, so the one-second polling keeps its pace whatever the time scale
			// is.
			yield return new WaitForSecondsRealtime(1f);
		}
	}

	IEnumerator LoadProfImage(string URL)
	{
		WWW imgLoader = new WWW(URL);
		yield return imgLoader;

		Texture2D profImg = imgLoader.texture;

		glowImg.sprite = Sprite.Create(profImg, new Rect(0, 0, profImg.width, profImg.height), Vector2.zero);
	}
}
