/*
 * Result of a comparison; the values 1, 2 and 4 each use a separate bit.
 */
namespace DraleRel
{
    internal enum CompareResult
    {
        Greater = 1,
        Less = 2,
        Equal = 4
    }
}
