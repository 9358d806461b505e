/*
 * Request method; POSTJSON is a separate kind of POST. Data contract serialization writes the
 * members as the strings "1" to "3".
 */
namespace DraleRel
{
    [System.Runtime.Serialization.DataContract]
    internal enum NetworkRequestMethod
    {
        [System.Runtime.Serialization.EnumMember(Value = "1")] GET = 1,
        [System.Runtime.Serialization.EnumMember(Value = "2")] POST = 2,
        [System.Runtime.Serialization.EnumMember(Value = "3")] POSTJSON = 3
    }
}
