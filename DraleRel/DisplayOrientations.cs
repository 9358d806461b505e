/*
 * Public orientation choice with the same three members as AdOrientation.
 */
namespace DraleRel
{
    public enum DisplayOrientations
    {
        Portrait,
        Landscape,
        AutoRotate
    }
}
