/*
 * Chooses custom, full-screen or no presentation.
 */
namespace DraleRel
{
    internal enum PresentationMode
    {
        Custom,
        FullScreen,
        None
    }
}
