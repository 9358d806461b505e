/*
 * Outcome of a request, DONE or ERROR, serialized as the strings "1" and "2".
 */
namespace DraleRel
{
    [System.Runtime.Serialization.DataContract]
    internal enum NetworkResultStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = "1")] DONE = 1,
        [System.Runtime.Serialization.EnumMember(Value = "2")] ERROR = 2
    }
}
