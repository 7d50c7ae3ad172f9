/*
 * Event data for an ad that failed to load, holding the failure text as Message.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs()
        {
        }

        public string Message
        {
            get;
            set;
        }
    }
}
