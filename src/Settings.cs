/*
 * Drives a settings screen. It shows the global sound and music flags on two toggle images and
 * flips those flags from buttons. It switches the UI language and saves it in PlayerPrefs. It also
 * opens and closes an instruction panel and fills it with a language-specific prefab. The prefab
 * created on open is kept in myInstruction until the close button destroys it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public Image soundImg;
    public Image musicImg;
    /// <summary>
    /// For both sprite arrays, index 0 is shown when the flag is true and index 1 when it is false,
    /// so each array needs at least two sprites.
    /// </summary>
    public Sprite[] soundImgArr;
    public Sprite[] musicImgArr;
    public Dropdown languageDropDown;

    public GameObject instructionPanel;

    public GameObject instructionContent_English;
    public GameObject instructionContent_Arabic;
    /// <summary>
    /// Holds only the most recent instance created by press_Instruction; press_InstructionClose
    /// destroys whatever it refers to.
    /// </summary>
    private GameObject myInstruction;
    public GameObject tutorial;
    public GameObject posHolderForTutorial;
    public GameObject posHolderForinstruction;

    private void Start()
    {
        // Start brings both images in line with the current global flags before any button is
        // pressed.
        if (Globals.isSound == true)
            soundImg.sprite = soundImgArr[0];
        else
            soundImg.sprite = soundImgArr[1];
        if (Globals.isMusic == true)
            musicImg.sprite = musicImgArr[0];
        else
            musicImg.sprite = musicImgArr[1];
    }
    public void press_back()
    {
        SceneManager.LoadScene(Globals.prev_page);

    }
    public void press_Logout()
    {
        Profile.ClearLogin();
        SceneManager.LoadScene("Login");
    }
    public void press_Instruction()
    {
        instructionPanel.SetActive(true);
        // Any language value other than "Arabic" gets the English scroll prefab.
        if (Globals.languageChoosen == "Arabic")
        {
            myInstruction = Instantiate(Resources.Load("myprefab/instruction/actuall_scroll_arabic")) as GameObject;
        }
        else {
            myInstruction = Instantiate(Resources.Load("myprefab/instruction/actuall_scroll")) as GameObject;
        }

        // The prefab is parented under the holder and then reset to local origin and unit scale,
        // so it sits exactly on the holder whatever its own saved transform is.
        myInstruction.transform.SetParent(posHolderForinstruction.transform);
        myInstruction.transform.localPosition = new Vector3(0, 0, 0);
        myInstruction.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    public void press_Tutorial()
    {
        tutorial.gameObject.SetActive(true);
    }
    public void press_InstructionClose()
    {
        instructionPanel.SetActive(false);
        // The instance is destroyed first, which releases its reference and lets
        // UnloadUnusedAssets free the prefab loaded through Resources.
        Destroy(myInstruction);
        Resources.UnloadUnusedAssets();
    }

    public void press_sound()
    {
        if (Globals.isSound == true)
        {
            Globals.isSound = false;
            soundImg.sprite = soundImgArr[1];
        }
        else
        {
            Globals.isSound = true;
            soundImg.sprite = soundImgArr[0];
        }
    }
    public void press_music()
    {
        if (Globals.isMusic == true)
        {
            Globals.isMusic = false;
            // Unlike press_sound, the music toggle also calls the Sounds singleton, so
            // Sounds._instance must exist when this button is used.
            Sounds._instance.stopMusic();
            musicImg.sprite = musicImgArr[1];
        }
        else
        {
            Globals.isMusic = true;
            Sounds._instance.gameSoundNotPlay();
            musicImg.sprite = musicImgArr[0];
        }
    }

    public void LanguageDropDownChange()
    {

        // Dropdown option 0 maps to English, and every other index maps to Arabic.
        if (languageDropDown.value == 0)
            Globals.languageChoosen = "English";
        else
            Globals.languageChoosen = "Arabic";

        // The choice is stored under "SystemLanguage" and saved at once. Translater is then
        // reinitialised so it picks up the new Globals.languageChoosen.
        PlayerPrefs.SetString("SystemLanguage", Globals.languageChoosen);
        PlayerPrefs.Save();
        Translater._instance.initTranslater();

        Debug.Log("----------------Settings:" + PlayerPrefs.GetString("SystemLanguage"));
    }
}
