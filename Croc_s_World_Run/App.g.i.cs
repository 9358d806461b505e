// The part of App that the XAML compiler generates from App.xaml under UWP (App.g.i.cs): the
// program's entry point and InitializeComponent. App.xaml holds no resources, so there is nothing
// to load.
namespace Croc_s_World_Run
{
    public sealed partial class App : global::Windows.UI.Xaml.Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;

            _contentLoaded = true;
        }
    }

    public static class Program
    {
        static void Main(string[] args)
        {
            global::Windows.UI.Xaml.Application.Start((p) => new App());
        }
    }
}
