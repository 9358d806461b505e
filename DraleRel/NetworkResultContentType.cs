/*
 * Content type of a reply, ANY or JSON, serialized as the strings "1" and "2".
 */
namespace DraleRel
{
    [System.Runtime.Serialization.DataContract]
    internal enum NetworkResultContentType
    {
        [System.Runtime.Serialization.EnumMember(Value = "1")] ANY = 1,
        [System.Runtime.Serialization.EnumMember(Value = "2")] JSON = 2
    }
}
