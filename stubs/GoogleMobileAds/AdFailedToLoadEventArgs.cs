// Stand-in for the Google Mobile Ads Unity SDK's AdFailedToLoadEventArgs (the reason a load failed).
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}
}
