// Stand-in for the XAML types DraleRel names besides those in Xaml.cs (Frame, Panel, WebView,
// VisualTreeHelper, StatusBar, the UI dispatcher). Nothing is laid out or drawn. There is no UI
// thread either: the dispatcher runs the work on the calling thread, so waiting on it cannot deadlock.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Normal = 0 }

    public delegate void DispatchedHandler();

    public sealed class CoreDispatcher
    {
        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            return AsyncInfo.Run(() => agileCallback());
        }
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public sealed class TransitionCollection : List<object> { }
}

namespace Windows.UI.Xaml.Media
{
    public static class VisualTreeHelper
    {
        /// <summary>No visual tree is built here, so no element has a parent.</summary>
        public static DependencyObject GetParent(DependencyObject reference) { return null; }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public sealed class NavigationEventArgs : EventArgs { }
}

namespace Windows.UI.ViewManagement
{
    /// <summary>The phone's status bar: a desktop has none, so showing it does nothing.</summary>
    public sealed class StatusBar
    {
        public static StatusBar GetForCurrentView() { return new StatusBar(); }

        public IAsyncAction ShowAsync() { return AsyncInfo.Run(() => { }); }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Frame : UserControl
    {
        public TransitionCollection ContentTransitions { get; set; }
    }

    public class Panel : UIElement
    {
        public IList<UIElement> Children { get; } = new List<UIElement>();
    }

    /// <summary>
    /// A web view without a browser engine: a page loads at once (LoadCompleted is raised at
    /// navigation, and to a handler added after it), and the one script asked of it,
    /// navigator.userAgent, is answered with this machine's user agent.
    /// </summary>
    public sealed class WebView : UIElement
    {
        EventHandler<NavigationEventArgs> loadCompleted;
        NavigationEventArgs loaded;

        public event EventHandler<NavigationEventArgs> LoadCompleted
        {
            add
            {
                loadCompleted += value;
                if (loaded != null)
                    value(this, loaded);
            }
            remove { loadCompleted -= value; }
        }

        public void NavigateToString(string text)
        {
            loaded = new NavigationEventArgs();
            if (loadCompleted != null)
                loadCompleted(this, loaded);
        }

        public IAsyncOperation<string> InvokeScriptAsync(string scriptName, IEnumerable<string> arguments)
        {
            return AsyncInfo.Run(() =>
            {
                if (scriptName != "eval" || string.Join("", arguments).Trim().TrimEnd(';') != "navigator.userAgent")
                    throw new NotSupportedException("This web view runs no scripts");
                return "Mozilla/5.0 (" + RuntimeInformation.OSDescription + "; " + RuntimeInformation.OSArchitecture + ")";
            });
        }
    }
}
