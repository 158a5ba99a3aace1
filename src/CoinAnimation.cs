/*
 * Moves coin images along named iTweenPath paths. It shares itself through the static
 * coinInstance, which Awake sets; Awake also hides the coin images until animateCoin shows them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAnimation : MonoBehaviour {

    public static CoinAnimation coinInstance;
    public GameObject[] coins;
    
	void Awake () {
        coinInstance = this;
        ImageProperty(false);
	}
	
    public void ImageProperty(bool state)
    {
        for(int i = 0 ; i < coins.Length; i ++)
        {
            // Images are found by their scene names Coin0, Coin1 and so on, one for each entry in
            // coins, so each of those names must exist in the scene.
            GameObject obj = GameObject.Find("Coin"+i);
            obj.GetComponent<Image> ().enabled = state;
        }
    }

    void ImageAlpha()
    {
        for(int i = 0 ; i < coins.Length; i ++)
        {
            GameObject obj = GameObject.Find("Coin"+i);
            obj.GetComponent<Image> ().CrossFadeAlpha (1,0.75f,true);
        }
    }

    public void animateCoin(string firstPath,string secondPath)
    {
        ImageProperty(true);
        iTween.MoveTo(coins[0],iTween.Hash("path", iTweenPath.GetPath(firstPath),"time",0.5f,"isLocal",true));
        iTween.MoveTo(coins[1],iTween.Hash("path", iTweenPath.GetPath(secondPath),"time",1f,"isLocal",true));
        iTween.MoveTo(coins[2],iTween.Hash("path", iTweenPath.GetPath(firstPath),"time",1.5f,"isLocal",true));
        iTween.MoveTo(coins[3],iTween.Hash("path", iTweenPath.GetPath(secondPath),"time",2f,"isLocal",true));
        
        // When firstPath is Path1 or secondPath is Path2, only four coins move and this object
        // goes to sibling index 4. Otherwise six coins move, so coins then needs six entries.
        // Coins alternate between the two paths, and each travels 0.5 seconds longer than the one
        // before.
        if(firstPath == "Path1" || secondPath == "Path2")
        {
            this.gameObject.transform.SetSiblingIndex(4);
        }
        else
        {

        iTween.MoveTo(coins[4],iTween.Hash("path", iTweenPath.GetPath(firstPath),"time",2.5f,"isLocal",true));
        iTween.MoveTo(coins[5],iTween.Hash("path", iTweenPath.GetPath(secondPath),"time",3f,"isLocal",true));
        }
        ImageAlpha();
    }
}
