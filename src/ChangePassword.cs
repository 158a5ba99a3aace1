/*
 * Lets the logged-in user set a new password. Start shows Globals.userName, and InputFieldFocusOut
 * checks each field as it loses focus. press_Update checks both fields again before it sends a
 * CHANGE_PASSWORD request through SocketManager. UpdatePassword is the callback for that request
 * and writes the outcome into commentTxt, the same text the field checks use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class ChangePassword : MonoBehaviour {

	public InputField password,confPassword;
	public Text uName,commentTxt;
	LitJson.JsonData jsonData;

	void Start () {

		uName.text= Globals.userName;
	}
	
	
	void Update () {
		
	}
	public void press_back()
	{	
		SceneManager.LoadScene("Profile");
	}

	public void InputFieldFocusOut(Text placeHolder)
	{
		// The placeholder's parent is the input field, and its Text child holds the typed text. A
		// blank or whitespace-only value shows the placeholder again, and the parent's name then
		// decides which rule is checked.
		if(placeHolder.transform.parent.FindChild ("Text").GetComponent<Text>().text.Trim()==string.Empty)
		{
		    placeHolder.enabled=true;
		}
		if(placeHolder.transform.parent.name=="password")
        {
			// Accepts 6 to 12 characters: 5 fails, 6 and 12 pass, and 13 fails.
			if(password.text.Length <13 && password.text.Length >5)
			{
				commentTxt.text=string.Empty;
			}
			else
			{
                commentTxt.text="Password length should be within 6 to 12";
				commentTxt.color=Color.red;
			}
		}
		if(placeHolder.transform.parent.name=="Confirm password")
		{
			if(password.text==confPassword.text)
			{
                commentTxt.text=string.Empty;
			}
			else 
			{
                commentTxt.text="Confirm password does not match";
				commentTxt.color=Color.red;
			}
		}
	}
	public void press_Update()
	{
		Debug.Log("press_Update");
		// Cleared first, so the length and match rules are checked again here before the send.
		commentTxt.text=string.Empty;

		// Uses the same rules as on focus out, checked in order so that only the first failing one
		// is reported: empty password, empty confirmation, length, then mismatch.
		if(password.text!=string.Empty && confPassword.text!=string.Empty && password.text.Length <13 && password.text.Length >5 && password.text==confPassword.text)
		{
            MiniJsonObject jsonObject = new MiniJsonObject();
            jsonObject.AddField("type", "CHANGE_PASSWORD");
            jsonObject.AddField("newPassword", password.text);
            jsonObject.AddField("accessToken", Globals.accessToken);
            jsonObject.AddField("userId", Globals.uid);

            Debug.Log("CHANGE_PASSWORD request");
            SocketManager.Send(jsonObject, UpdatePassword); //register callback
		}
		else if(password.text==string.Empty)
		{
			commentTxt.text="Enter password";
			commentTxt.color=Color.red;
		}
		else if(confPassword.text==string.Empty)
		{
			commentTxt.text="Confirm your password";
			commentTxt.color=Color.red;
		}
		else if(password.text.Length >12 || password.text.Length <6)
		{
			commentTxt.text="Password length should be within 6 to 12";
			commentTxt.color=Color.red;
		}
		else
		{
			commentTxt.text="Confirm password does not match";
			commentTxt.color=Color.red;
		}
	}
	void UpdatePassword(MiniJsonObject msgObj, bool isError) //update callback
    {
        Debug.Log("UpdatePassword");
        if (isError) //check if there was an error
        {
            //error handling
            Debug.Log("error:");
            commentTxt.text = "Network problem. Try later";
        }
        else
        { //no error so read the data recieved
            Debug.Log("data recieved: "+msgObj.ToString()); //print
            // The change counts as successful only when the reply's errorcode field is the string
            // 0; any other value shows the general error message.
            if (msgObj.GetField("errorcode", string.Empty) == "0")
            {
                commentTxt.text="Password changed successfully..";
                commentTxt.color=Color.green;
            }
            else
            {//show server error if any
                commentTxt.text="Some error occured. Try later.";
                commentTxt.color=Color.red;
            }
        }
    }
}
