/*
 * Supplies a list of index names as strings.
 */
using System.Collections.Generic;

namespace DraleRel
{
    internal interface TypeMap
    {
        List<string> Indexes { get; }
    }
}
