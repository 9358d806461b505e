/*
 * Gender value, with Unknown as a third choice besides Female and Male.
 */
namespace DraleRel
{
    internal enum Gender
    {
        Female,
        Male,
        Unknown
    }
}
