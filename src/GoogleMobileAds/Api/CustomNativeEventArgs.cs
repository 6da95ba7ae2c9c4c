using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Args for CustomNativeEvent events.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// The custom native template ad that raised the event.
        /// </summary>
        public CustomNativeTemplateAd nativeAd
        {
            get;
            set;
        }
    }
}
