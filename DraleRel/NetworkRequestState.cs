/*
 * Request progress through NEW, SENT and DONE, serialized as the strings "1" to "3".
 */
namespace DraleRel
{
    [System.Runtime.Serialization.DataContract]
    internal enum NetworkRequestState
    {
        [System.Runtime.Serialization.EnumMember(Value = "1")] NEW = 1,
        [System.Runtime.Serialization.EnumMember(Value = "2")] SENT = 2,
        [System.Runtime.Serialization.EnumMember(Value = "3")] DONE = 3
    }
}
