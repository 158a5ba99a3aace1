/*
 * Runs a registration screen. It checks the name, e-mail, password and confirmation fields. When
 * they pass, it sends a REGISTRATION_WITH_EP request through SocketManager, and ParseSocketData
 * handles the reply. Messages go to msgTxt in English, or, when languageChoosen is "Arabic", in
 * Arabic passed through MyArabicFixer.Fix. On a successful reply the stored login keys are removed
 * and msgBox is shown; its button returns to the Login scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
public class Signup : MonoBehaviour
{
    public InputField userName;
    /// <summary>
    /// The name is checked and sent from this Text, not from userName; OnValueChanged copies
    /// userName into it on each edit.
    /// </summary>
    public Text username_actuall_text;
    public InputField userEmailId;
    public InputField password;
    public GameObject msgBox;
    JsonData jsonData;
    public InputField confPassword;
    public Text msgTxt;
    public GameObject loadingAnimation;

    // Use this for initialization
    void Start()
    {
        msgTxt.text = string.Empty;
    }
    public void press_register()
    {
        
        // The result is worked out once, because both the combined success condition and the
        // e-mail format branch use it.
        bool isEmailValid = Globals.EmailIsValid(userEmailId.text);
        msgTxt.text = string.Empty;
        // Fields are checked in order name, e-mail, e-mail format, password, confirm, password
        // length, match; only the first failure is shown.
        if (username_actuall_text.text != string.Empty && userEmailId.text != string.Empty && password.text != string.Empty && confPassword.text != string.Empty && password.text.Length < 13 && password.text.Length > 5 && password.text == confPassword.text && isEmailValid)
        {
            msgTxt.text = string.Empty;
            // The loader is shown after the request is handed off; ParseSocketData hides it again
            // on both error and reply.
            RegisterTroughEmailIdPassword();
            loadingAnimation.SetActive(true);
        }
        else if (username_actuall_text.text == string.Empty)
        {
            // The same pattern repeats in every branch: Arabic text is run through
            // MyArabicFixer.Fix before display, and English text is used as is.
            if (Globals.languageChoosen == "Arabic")
            {
                msgTxt.text = MyArabicFixer.Fix("اسم المستخدم");
            }
            else
            {
                msgTxt.text = "Enter user name";
            }
        }
        else if (userEmailId.text == string.Empty)
        {
            if (Globals.languageChoosen == "Arabic")
            {
                msgTxt.text = MyArabicFixer.Fix("البريد الإلكتروني");
            }
            else
            {
                msgTxt.text = "Enter email id";
            }
        }
        else if (isEmailValid == false)
        {
            if (Globals.languageChoosen == "Arabic")
            {
                msgTxt.text = MyArabicFixer.Fix("الرجاء إدخال بريد إلكتروني صالح");
            }
            else
            {
                msgTxt.text = "Enter valid email id";
            }
        }
        else if (password.text == string.Empty)
        {
            if (Globals.languageChoosen == "Arabic")
            {
                msgTxt.text = MyArabicFixer.Fix("كلمة المرور");
            }
            else
            {
                msgTxt.text = "Enter password";
            }
        }
        else if (confPassword.text == string.Empty)
        {
            if (Globals.languageChoosen == "Arabic")
            {
                msgTxt.text = MyArabicFixer.Fix("تأكيد كلمة المرور");
            }
            else
            {
                msgTxt.text = "Confirm your password";
            }
        }
        else if (password.text.Length > 12 || password.text.Length < 6)
        {
            // Both passwords are non-empty here; lengths 6 through 12 pass, so for example 5 or 13
            // characters land in this branch.
            if (Globals.languageChoosen == "Arabic")
            {
                msgTxt.text = MyArabicFixer.Fix("طول كلمة المرور يجب أن يتراوح ما بين 6 وحتى 12 خانة");
            }
            else
            {
                msgTxt.text = "Password length should be within 6 to 12";
            }
        }
        else
        {
            // Every other check has passed by this point, so the only remaining failure is a
            // password and confirmation that differ.
            if (Globals.languageChoosen == "Arabic")
            {
                msgTxt.text = MyArabicFixer.Fix("تأكيد كلمة المرور لا يتوافق مع كلمة المرور");
            }
            else
            {
                msgTxt.text = "Confirm password does not match";
            }
        }
    }

    public void OnValueChanged()
    {
        username_actuall_text.text = userName.text;
    }

    public void press_back()
    {
        SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// The placeholder's parent is taken as the input field, and its child named "Text" holds the
    /// typed text; if that is blank after trimming, the placeholder is shown again. Then, by the
    /// parent's name, a "password" field rechecks the length and a "Confirm password" field
    /// rechecks the match. Either check clears msgTxt on success, replacing any earlier message.
    /// </summary>
    public void InputFieldFocusOut(Text placeHolder)
    {
        if (placeHolder.transform.parent.FindChild("Text").GetComponent<Text>().text.Trim() == string.Empty)
        {
            placeHolder.enabled = true;
        }
        if(placeHolder.transform.parent.name=="password")
        {
            if (password.text.Length < 13 && password.text.Length > 5)
            {
                msgTxt.text = string.Empty;
            }
            else
            {
                if (Globals.languageChoosen == "Arabic")
                {
                    msgTxt.text = MyArabicFixer.Fix("طول كلمة المرور يجب أن يتراوح ما بين 6 وحتى 12 خانة");
                }
                else
                {
                    msgTxt.text = "Password length should be within 6 to 12";
                }
            }
        }
        if (placeHolder.transform.parent.name == "Confirm password")
        {
            // The comparison is exact, so an empty confirmation against an empty password counts
            // as a match and clears the message.
            if(password.text == confPassword.text)
            {
                msgTxt.text = string.Empty;
            }
            else
            {
                if (Globals.languageChoosen == "Arabic")
                {
                    msgTxt.text = MyArabicFixer.Fix("تأكيد كلمة المرور لا يتوافق مع كلمة المرور");
                }
                else
                {
                    msgTxt.text = "Confirm password does not match";
                }
            }
        }


    }
    void RegisterTroughEmailIdPassword()
    {
        // A stored guest id is sent as guestId; with none stored, 0 is sent instead.
        Globals.uidGuest = PlayerPrefs.GetString("uidGuest", string.Empty);
        MiniJsonObject dataToSend = new MiniJsonObject();
        dataToSend.AddField("type", "REGISTRATION_WITH_EP");
        dataToSend.AddField("name", username_actuall_text.text);
        dataToSend.AddField("email", userEmailId.text);
        dataToSend.AddField("password", password.text);
        if (Globals.uidGuest == string.Empty)
        {
            dataToSend.AddField("guestId", 0);
        }
        else
        {
            dataToSend.AddField("guestId", Globals.uidGuest);
        }
        Debug.Log("Sending REGISTRATION_WITH_EP request");
        // ParseSocketData is passed as the callback that receives the server reply or the error
        // flag.
        SocketManager.Send(dataToSend, ParseSocketData);
    }
    void ParseSocketData(MiniJsonObject msgObj, bool isError)
    {

        Debug.Log("++++++++>>" + msgObj.GetField("errorcode", string.Empty));
        // A transport error hides the loader and shows a generic message without reading the
        // reply.
        if (isError)
        {
            Debug.Log("error: ");
            ShowHideLoader(false);
            if (Globals.languageChoosen == "Arabic")
            {
                msgTxt.text = MyArabicFixer.Fix("حصلت مشكلة بالسيرفر للأسف");
            }
            else
            {
                msgTxt.text = "Some error occurred.";
            }
        }
        else
        {
            Debug.Log("data recieved: " + msgObj.ToString());
            // errorcode is compared as the string "0"; a missing field reads as empty and counts
            // as a failure.
            if (msgObj.GetField("errorcode", string.Empty) == "0")
            {

                // Removing these keys drops any stored login and guest session, so a later
                // registration from this device sends guestId 0.
                PlayerPrefs.DeleteKey("uid");
                PlayerPrefs.DeleteKey("uidGuest");
                PlayerPrefs.DeleteKey("accessToken");
                PlayerPrefs.DeleteKey("logInFrom");
                msgBox.SetActive(true);
            }
            else
            {

                // Any non-zero errorcode shows the server's msg field, or an empty message if the
                // field is absent.
                msgTxt.text = msgObj.GetField("msg", string.Empty);
            }
            ShowHideLoader(false);
        }


    }
    public void showOffMsgBox()
    {
        // SceneManager.LoadScene finishes loading on a later frame, so msgBox is still hidden
        // before the scene is replaced.
        SceneManager.LoadScene("Login");
        msgBox.SetActive(false);
    }
    void ShowHideLoader(bool show)
    {
        loadingAnimation.SetActive(show);
    }

}
