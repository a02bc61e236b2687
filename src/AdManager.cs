/*
 * Shows a banner ad across the top 480x80 pixels of the screen, and draws a bundled fallback
 * texture when ads are switched off or the last ad request failed. Initialize registers the shared
 * AdGameComponent with the game and creates the banner. base.Initialize then triggers LoadContent,
 * which loads the fallback and disables the component, so it starts hidden. Callers switch it with
 * Enable and Disable. Update refreshes the banner on a timer and turns taps on the fallback into a
 * marketplace call, while the ad's two events set or clear the failure flag that Update and Draw
 * read.
 */
using System;
using System.Globalization;
using System.Threading;

using Microsoft.Advertising;
using Microsoft.Advertising.Mobile.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using XnaUtilities;

namespace Tetris
{
    internal class AdManager : DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        private static readonly string ApplicationId = "YOUR_APPLICATION_ID";
        private static readonly string AdUnitId = "YOUR_AD_UNIT_ID";
        private DrawableAd bannerAd;

        Texture2D DemonJumpAd;

        /// <summary>
        /// True while the live banner should show; Initialize sets it, but LoadContent's call to
        /// Disable clears it again right after.
        /// </summary>
        bool m_bIsEnabled;
        /// <summary>
        /// Set by ErrorOccurred and cleared by AdRefreshed; while true, Draw shows the fallback and
        /// Update retries every 15 seconds instead of every 30.
        /// </summary>
        bool bRequestFailed;
        /// <summary>
        /// Seconds since the last Refresh; it only advances while the component is enabled, so a
        /// disabled period pauses the count instead of resetting it.
        /// </summary>
        float AdRequestTimer;

        public AdManager(Game game) : base(game)
        {
            // Only the UI culture is tested, but both the formatting culture and the UI culture of
            // the thread are forced to en-US when the UI culture is not de-DE, en-GB or en-US.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;
            CultureInfo englishCulture = new CultureInfo("en-US");
            if ((currentCulture.Name != "de-DE") && (currentCulture.Name != "en-GB") && (currentCulture.Name != "en-US"))
            {
                Thread.CurrentThread.CurrentCulture = englishCulture;
                Thread.CurrentThread.CurrentUICulture = englishCulture;
            }
        }

        public override void Initialize()
        {
            // Initialize the AdGameComponent.
            AdGameComponent.Initialize(this.Game, ApplicationId);

            // Add it to the list of components in order for its Update
            // and Draw methods to be called.
            this.Game.Components.Add(AdGameComponent.Current);

            // CreateAd must run before base.Initialize, because base.Initialize calls LoadContent,
            // whose Disable dereferences bannerAd.
            CreateAd();

            AdRequestTimer = 0;

            bRequestFailed = false;

            m_bIsEnabled = true;

            base.Initialize();
        }

        private void CreateAd()
        {
            // Ad size
            int width = 480;
            // This 480x80 rectangle at the origin is the same area Update tests for taps on the
            // fallback.
            int height = 80;

            // ad location
            int leftCoordinate = 0;
            int topCoordinate = 0;

            // Create a new DrawableAd 
            bannerAd = AdGameComponent.Current.CreateAd(AdUnitId, new Rectangle(leftCoordinate, topCoordinate, width, height), false);
            // These handlers flip bRequestFailed after each request, which switches Update's retry
            // interval and Draw's fallback.
            bannerAd.ErrorOccurred += new EventHandler<AdErrorEventArgs>(bannerAd_ErrorOccurred);
            bannerAd.AdRefreshed += new EventHandler(bannerAd_AdRefreshed);
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {

            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(this.Game.GraphicsDevice);

            DemonJumpAd = Game.Content.Load<Texture2D>("DemonJumpAd");

            // Leaves the component disabled after startup, so the fallback shows until a caller
            // invokes Enable.
            Disable();

            base.LoadContent();
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Taps are only handled while the fallback is on screen, which is the same condition
            // Draw uses to draw it.
            if ((m_bIsEnabled == false) || bRequestFailed == true)
            {
                Vector2 touchLocation = Vector2.Zero;
                TouchCollection touches = TouchPanel.GetState();
                // Keeps the position of the last released touch in the collection; with no
                // release, the position stays at zero.
                foreach (TouchLocation tl in touches)
                {
                    if (tl.State == TouchLocationState.Released)
                    {
                        touchLocation = tl.Position;
                    }
                }

                Rectangle touchRectangle = new Rectangle((int)touchLocation.X, (int)touchLocation.Y, 1, 1);
                // Tests a 1x1 rectangle against the banner area. A release at (200, 50) hits and
                // one at (200, 120) misses. A release at exactly (0,0) is ignored, because zero
                // also means no release.
                if (touchRectangle.Intersects(new Rectangle(0, 0, 480, 80)) && touchLocation != Vector2.Zero)
                {
                    // Show the app in the Marketplace
                    XUMarketplaceTools.ShowApp("YOUR_MARKETPLACE_APP_ID");
                }
            }

            if (m_bIsEnabled == true)
            {
                AdRequestTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (bRequestFailed == true)
                {
                    // After a failure the retry comes sooner than the normal 30-second rotation;
                    // each Refresh resets the timer to zero, so any overshoot past the threshold
                    // is dropped.
                    if (AdRequestTimer > 15.0f)
                    {
                        bannerAd.Refresh();
                        AdRequestTimer = 0;
                    }
                }
                else
                {
                    if (AdRequestTimer > 30.0f)
                    {
                        bannerAd.Refresh();
                        AdRequestTimer = 0;
                    }
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Failure is checked before the disabled state, but both branches draw the same
            // fallback at the origin.
            if (bRequestFailed == true)
            {
                spriteBatch.Begin();

                spriteBatch.Draw(DemonJumpAd, Vector2.Zero, Color.White);

                spriteBatch.End();
            }
            else if (m_bIsEnabled == false)
            {
                spriteBatch.Begin();

                spriteBatch.Draw(DemonJumpAd, Vector2.Zero, Color.White);

                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        public void Enable()
        {
            // Enable only makes the banner visible; it does not request a new ad, so the next
            // Refresh still waits for the timer.
            if (bannerAd.Visible == false)
            {
                bannerAd.Visible = true;
            }
            m_bIsEnabled = true;
        }

        public void Disable()
        {
            // Hides the banner, and through m_bIsEnabled stops the refresh timer and switches
            // Update and Draw to the fallback.
            bannerAd.Visible = false;
            m_bIsEnabled = false;
        }

        public bool IsEnabled()
        {
            return m_bIsEnabled;
        }

        private void bannerAd_AdRefreshed(object sender, EventArgs e)
        {
            bRequestFailed = false;
        }

        private void bannerAd_ErrorOccurred(object sender, AdErrorEventArgs e)
        {
            bRequestFailed = true;
        }
    }
}
