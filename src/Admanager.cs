using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.UI;
 
public class Admanager : MonoBehaviour 
{

	public Text txt;
	public string android_interstitial_id;
	public string ios_interstitial_id;
	public string android_banner_id;

	BannerView bannerView;
	InterstitialAd interstitial;

	static bool _showingAds = false;

	public static bool IsShowingAd
	{
		get
		{
			return _showingAds;
		}
	}
	
 

	public static Admanager _instance;
	void Awake(){
		DontDestroyOnLoad(transform.gameObject);
		if (_instance == null) _instance = this;
	}

	void Start () {
		RequestInterstitial ();
		
		DontDestroyOnLoad (transform.gameObject);

		if (_instance == this) 
		{
			_instance = this;			
		} 
		else
		{
			DestroyObject (gameObject);
		}
	}

	void BufferAds()
	{
		RequestInterstitial();
	}

	void onAdStartedEvent()
	{

	}

	void onAdEndedEvent()
	{
	}

	void onAdViewedEvent(double watched, double length){

	}

	void onCachedAdAvailableEvent(){

	}

	public void ShowGoogleAds()
	{
		ShowInterstitial ();
	}
	
	public void ShowBannerAd(){
	}
	
	public void HideBannerAd(){
	}
	
	private void RequestInterstitial() 
	{
		string adUnitId = android_interstitial_id;
		#if UNITY_ANDROID
			adUnitId = android_interstitial_id;
		#elif UNITY_IOS
		adUnitId = ios_interstitial_id;
		#endif
		
		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adUnitId);
		
		interstitial.OnAdLoaded += HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.OnAdOpening += HandleInterstitialOpened;
		interstitial.OnAdClosed += HandleInterstitialClosed;
		interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
		// Create an empty ad request.
		// Load the interstitial with the request.
		interstitial.LoadAd(createAdRequest());
	}
	
	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder()
			.Build();
	}
	
	public void ShowInterstitial() 
	{		
		if (interstitial.IsLoaded()) 
		{
			_showingAds = true;
			interstitial.Show ();
			BufferAds();
		}
	}
	public void HandleAdLoaded(object sender, EventArgs args)
	{
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
	}
	
	void HandleAdClosing(object sender, EventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
	}

	public  void HandleInterstitialLoaded (object sender, EventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
	}
	
	public  void HandleInterstitialFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
		_showingAds = false;
	}
	
	public  void HandleInterstitialOpened (object sender, EventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
	}
	
	public  void HandleInterstitialClosed (object sender, EventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
		_showingAds = false;
		// The closed ad is released; ShowInterstitial buffers the next one.
		((InterstitialAd)sender).Destroy();
	}
	
	public  void HandleInterstitialLeftApplication (object sender, EventArgs args)
	{
		if(ActionCardsLogicLib._instance!=null)
		{
			ActionCardsLogicLib._instance.HideMaximumWaitingTimePopup();
		}
		_showingAds = false;
	}
}
