// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): ads load at once and, when shown, open,
// reward (the video) and close straight away.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// This stub ignores the device id, while the real builder adds it to the request's
            /// test devices.
            /// </summary>
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; private set; }
        public double Amount { get; private set; }

        internal Reward(string type, double amount)
        {
            Type = type;
            Amount = amount;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; private set; }
    }

    /// <summary>What both ads of the stand-in share: a load that succeeds at once, and showing a loaded ad.</summary>
    public abstract class AdStandIn
    {
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// Loading succeeds at once and raises OnAdLoaded before LoadAd returns; the real SDK loads
        /// over the network and may fail.
        /// </summary>
        protected void Load()
        {
            loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            Opened();
            loaded = false;
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        /// <summary>Raises what the ad raises between opening and closing.</summary>
        protected abstract void Opened();
    }

    public class RewardBasedVideoAd : AdStandIn
    {
        private static RewardBasedVideoAd instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        protected override void Opened()
        {
            if (OnAdStarted != null)
            {
                OnAdStarted(this, EventArgs.Empty);
            }
            if (OnAdRewarded != null)
            {
                // The reward is fixed here; the real SDK passes the type and amount set for the ad
                // unit.
                OnAdRewarded(this, new Reward("reward", 1));
            }
        }
    }

    public class InterstitialAd : AdStandIn
    {
#pragma warning disable 0067 // the stand-in never fails to load
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore 0067
        public event EventHandler<EventArgs> OnAdOpening;
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            if (!destroyed)
            {
                Load();
            }
        }

        protected override void Opened()
        {
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
        }

        /// <summary>Releases the ad: it loads no more, and a new one must be made.</summary>
        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }
    }
}
