// Stand-in for the Microsoft Advertising SDK for XNA on the phone (the ad service). There is no ad network here:
// every ad request, the first one after CreateAd and each Refresh, ends in ErrorOccurred on the next update.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Advertising
{
    public class AdErrorEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Advertising.Mobile.Xna
{
    using Microsoft.Advertising;

    public class AdGameComponent : GameComponent
    {
        private List<DrawableAd> m_Ads = new List<DrawableAd>();

        private AdGameComponent(Game game)
            : base(game)
        {
        }

        public static AdGameComponent Current { get; private set; }

        public static void Initialize(Game game, string applicationId)
        {
            Current = new AdGameComponent(game);
        }

        /// <summary>
        /// The arguments are ignored and nothing is drawn, whereas the SDK shows the ad inside
        /// area.
        /// </summary>
        public DrawableAd CreateAd(string adUnitId, Rectangle area, bool rotationEnabled)
        {
            DrawableAd ad = new DrawableAd();
            m_Ads.Add(ad);
            return ad;
        }

        public override void Update(GameTime gameTime)
        {
            foreach (DrawableAd ad in m_Ads)
            {
                ad.AnswerRequest();
            }
            base.Update(gameTime);
        }
    }

    public class DrawableAd
    {
        private bool m_bRequestPending = true;

        public bool Visible { get; set; } = true;

        public event EventHandler<AdErrorEventArgs> ErrorOccurred;

        public event EventHandler AdRefreshed;

        public void Refresh()
        {
            m_bRequestPending = true;
        }

        internal void AnswerRequest()
        {
            if (m_bRequestPending)
            {
                m_bRequestPending = false;
                ErrorOccurred?.Invoke(this, new AdErrorEventArgs());
            }
        }
    }
}
