/*
 * States of an ad bundle, numbered 1 to 5; data contract serialization writes each one as its
 * number in string form, "1" to "5".
 */
namespace DraleRel
{
    [System.Runtime.Serialization.DataContract]
    internal enum AdBundleState
    {
        [System.Runtime.Serialization.EnumMember(Value = "1")] NEW = 1,
        [System.Runtime.Serialization.EnumMember(Value = "2")] LOAD = 2,
        [System.Runtime.Serialization.EnumMember(Value = "3")] READY = 3,
        [System.Runtime.Serialization.EnumMember(Value = "4")] SEEN = 4,
        [System.Runtime.Serialization.EnumMember(Value = "5")] BAD = 5
    }
}
