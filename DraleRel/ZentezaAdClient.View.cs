namespace DraleRel
{
    using System.Threading.Tasks;
    using DraleRel.adplay;
    using DraleRel.utils;
    using Windows.UI.Xaml;

    internal sealed partial class ZentezaAdClient
    {
        /// <summary>
        /// Puts the player's view in the place of the content it plays over (the container's, or the
        /// window's) and keeps that content to restore at the end.
        /// </summary>
        private Task<bool> LoadViewAsync(IAdViewPlay player)
        {
            var config = player.AdContext.AdConfig;
            lock (previousContents)
                previousContents[config.Placement] = player.AdContext.Content;
            if (config.AdContainer != null)
                config.AdContainer.Content = player as UIElement;
            else
                MiscUtils.CurrentContent = player as UIElement;
            return Task.FromResult(true);
        }
    }
}
