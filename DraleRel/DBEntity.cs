/*
 * Contract for a stored record: it supplies its primary key and its values for a named index.
 */
namespace DraleRel
{
    internal interface DBEntity
    {
        object[] GetIndex(string name);

        object GetPrimaryKey();
    }
}
