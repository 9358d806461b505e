/*
 * Three orientation choices for an ad: portrait, landscape or auto-rotate.
 */
namespace DraleRel
{
    internal enum AdOrientation
    {
        Portrait,
        Landscape,
        AutoRotate
    }
}
