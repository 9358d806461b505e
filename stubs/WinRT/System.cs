// Stand-in for Windows.System.Launcher: the address goes to the desktop's opener (xdg-open).
using System;
using System.Diagnostics;
using Windows.Foundation;

namespace Windows.System
{
    public static class Launcher
    {
        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri)
        {
            return AsyncInfo.Run(() =>
            {
                try
                {
                    // Gives true once xdg-open starts, whatever it then does.
                    using (Process opener = Process.Start(new ProcessStartInfo("xdg-open", uri.AbsoluteUri) { UseShellExecute = false }))
                        return opener != null;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }
    }
}
