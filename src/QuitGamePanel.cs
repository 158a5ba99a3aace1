/*
 * Confirm panel for leaving a match: yes records the leave, stops the music and goes to the Lost
 * scene, while no closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitGamePanel : MonoBehaviour
{
    void Start()
    {
        
    }

    #region BUTTON CLICKS

    public void press_yes()
    {
        // Only my own turn ends with me; another player's turn goes on.
        if (GameManager._instance.MyID == GameManager._instance.playerIdList[GameManager._instance.playerTurnCount - 1])
            GameManager._instance.userTurnChange(true);
        EvPlayerLeave_firebase._instance.changePlayerLeaveDataToFirebase(new List<string>() { GameManager._instance.MyID });

        Home._instance.HomeScene.SetActive(true);
        SceneManager.LoadScene("Lost");
        Sounds._instance.stopMusic();
    }

    public void press_no()
    {
        GameManager._instance.quitGamePanel.gameObject.SetActive(false);
        // The panel object is removed entirely rather than kept hidden.
        Destroy(this.gameObject);
        
    }

    #endregion 
  
} // CLASS END
