using System;

namespace GoogleMobileAds.Api
{
    // Args for the AdFailedToLoad event.
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Text that describes why the ad failed to load.
        /// </summary>
        public string Message
        {
            get;
            set;
        }
    }
}
