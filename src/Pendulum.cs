/*
 * Pendulum panel: sets the percentage text and shows or hides the upto text, hides itself on
 * close, and loads the Store scene from its button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Pendulum : MonoBehaviour
{
    public RectTransform pendulum;
    public Text upto, percentage;
    /// <summary>
    /// Set in Awake to the most recent instance so that other code can reach the panel.
    /// </summary>
    public static Pendulum _instance;

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        
    }

    void LeftRotation()
    {
        
    }

    void RightRotation()
    {
        
    }

    public void setAttributes(bool show, string val)
    {
            upto.gameObject.SetActive(show);
            percentage.text = val;   
    }

    public void ClosePressed()
    {
        gameObject.SetActive(false);
    }

    public void ButtonPressed()
    {
        SceneManager.LoadScene("Store");
    }
}
