// Stand-in for MonoGame's UWP-only XAML entry (MonoGame.Framework.XamlGame<T>): creates the game for
// a page and hands its loop to the window, which runs it once the application is launched.
using Microsoft.Xna.Framework;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace MonoGame.Framework
{
    public static class XamlGame<T> where T : Game, new()
    {
        public static T Create(string launchParameters, CoreWindow window, SwapChainPanel swapChainPanel)
        {
            T game = new T();
            // The page fills the window, which the user may resize.
            game.Window.AllowUserResizing = true;
            Window.Current.MainLoop = game.Run;
            Window.Current.GetBounds = () => new Windows.Foundation.Rect(game.Window.ClientBounds.X, game.Window.ClientBounds.Y, game.Window.ClientBounds.Width, game.Window.ClientBounds.Height);
            return game;
        }
    }
}
