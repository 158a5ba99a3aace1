// Stand-in for the Google Mobile Ads Unity SDK's BannerView (the game only declares a field of it).
namespace GoogleMobileAds.Api
{
	public class BannerView
	{
	}
}
