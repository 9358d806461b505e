// Stand-in for the few XAML types the program names (Windows.UI.Xaml, .Controls, Windows.UI.Core).
// XAML does not run here: nothing is laid out or drawn. Application.Start plays the part of the
// UWP host: it makes the program's folder the current folder, creates the application, launches
// it and runs the window's content until it ends.
using System;
using System.IO;
using System.Linq;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public sealed class ApplicationInitializationCallbackParams { }

    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);

    public class Application
    {
        public static Application Current { get; private set; }

        public event SuspendingEventHandler Suspending;
        public event EventHandler<object> Resuming;

        public Application()
        {
            Current = this;
        }

        public static void Start(ApplicationInitializationCallback callback)
        {
            callback(new ApplicationInitializationCallbackParams());
            Directory.SetCurrentDirectory(Package.Current.InstalledLocation.Path);
            Current.OnLaunched(new LaunchActivatedEventArgs(string.Join(" ", Environment.GetCommandLineArgs().Skip(1))));
            Window.Current.Run();
            Current.Suspend();
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        /// <summary>Raises Suspending, as the host does when the program goes to the background or ends.</summary>
        public void Suspend()
        {
            if (Suspending != null)
                Suspending(this, new SuspendingEventArgs());
        }

        /// <summary>Raises Resuming, as the host does when the program comes back.</summary>
        public void Resume()
        {
            if (Resuming != null)
                Resuming(this, null);
        }
    }

    public enum Visibility { Visible = 0, Collapsed = 1 }

    public class DependencyObject { }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public sealed class Window
    {
        static Window current;

        public static Window Current
        {
            get { return current ?? (current = new Window()); }
        }

        public UIElement Content { get; set; }
        public CoreWindow CoreWindow { get; } = new CoreWindow();

        /// <summary>The window's size, as the content reports it (set by the content, e.g. a game); empty without one.</summary>
        public Rect Bounds { get { return GetBounds != null ? GetBounds() : new Rect(); } }
        internal Func<Rect> GetBounds;
        public bool Visible { get; private set; }

        /// <summary>The loop that runs the window's content (set by the content, e.g. a game).</summary>
        internal Action MainLoop;

        public void Activate()
        {
            Visible = true;
        }

        internal void Run()
        {
            if (MainLoop != null)
                MainLoop();
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class UserControl : UIElement
    {
        public UIElement Content { get; set; }
    }

    public class Page : UserControl { }

    public class SwapChainPanel : UIElement { }
}

namespace Windows.UI.Core
{
    public sealed class CoreWindow
    {
        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();
    }
}
