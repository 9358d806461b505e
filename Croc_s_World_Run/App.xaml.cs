/*
 * Sets the UWP window content to a GamePage when the app launches and keeps a reference to it. It
 * also holds public flags and values for rating, ads, a text box and the score. On launch, a
 * GamePage already in the window is reused; otherwise a new one is built from the launch
 * arguments.
 */
using System;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Net.Http;
using Windows.Storage;
using Crocs_World_Run;
using System.Xml.Serialization;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;


namespace Croc_s_World_Run
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public sealed partial class App : Application
    {
        public GamePage gamePage;
        public bool gameRated = false;
        public bool adAvailable = false;
        public long adTimer = 0;
        public bool textboxClosed = false;
        public long score = 0;
        public String textboxText = "";

        public App()
        {
            this.InitializeComponent();
            this.Suspending += this.OnSuspending;
        }

        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            GamePage page = Window.Current.Content as GamePage;

            if (page == null)
            {
                page = new GamePage(args.Arguments);

                Window.Current.Content = page;
            }
            gamePage = page;
    
            Window.Current.Activate();

        }

        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // The deferral is completed right away, so nothing is saved while suspending and the
            // app can suspend at once.
            var deferral = e.SuspendingOperation.GetDeferral();
            deferral.Complete();
        }
    }
}
