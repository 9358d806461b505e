// Stand-in for Windows.Data.Json: each JSON value hands on to System.Text.Json's nodes. An object or
// array taken out of another is the same node, so a change to it is a change to the whole.
using System;
using System.Text.Json;
using N = System.Text.Json.Nodes;

namespace Windows.Data.Json
{
    public enum JsonValueType { Null = 0, Boolean = 1, Number = 2, String = 3, Array = 4, Object = 5 }

    public interface IJsonValue
    {
        JsonValueType ValueType { get; }
        string Stringify();
    }

    public sealed class JsonValue : IJsonValue
    {
        internal readonly N.JsonNode Node;

        internal JsonValue(N.JsonNode node) { Node = node; }

        /// <summary>
        /// In Windows.Data.Json, a value added to two containers stays one shared object. Here the
        /// second container gets a copy, so a later change made through the value shows in the
        /// first container only.
        /// </summary>
        internal static N.JsonNode Unwrap(IJsonValue value)
        {
            N.JsonNode node = value is JsonObject ? ((JsonObject)value).Node : value is JsonArray ? ((JsonArray)value).Node : value == null ? null : ((JsonValue)value).Node;
            // A node belongs to one parent: one already placed elsewhere goes in as a copy.
            return node != null && node.Parent != null ? node.DeepClone() : node;
        }

        public static JsonValue Parse(string input)
        {
            return new JsonValue(N.JsonNode.Parse(input));
        }

        public static bool TryParse(string input, out JsonValue result)
        {
            try
            {
                result = Parse(input);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        public static JsonValue CreateStringValue(string input) { return new JsonValue(N.JsonValue.Create(input)); }
        public static JsonValue CreateNumberValue(double input) { return new JsonValue(N.JsonValue.Create(input)); }
        public static JsonValue CreateBooleanValue(bool input) { return new JsonValue(N.JsonValue.Create(input)); }

        public JsonValueType ValueType
        {
            get
            {
                if (Node == null)
                    return JsonValueType.Null;
                switch (Node.GetValueKind())
                {
                    case JsonValueKind.Object: return JsonValueType.Object;
                    case JsonValueKind.Array: return JsonValueType.Array;
                    case JsonValueKind.String: return JsonValueType.String;
                    case JsonValueKind.Number: return JsonValueType.Number;
                    case JsonValueKind.True:
                    case JsonValueKind.False: return JsonValueType.Boolean;
                    default: return JsonValueType.Null;
                }
            }
        }

        public string Stringify() { return Node == null ? "null" : Node.ToJsonString(); }
        public string GetString() { return Node.GetValue<string>(); }
        public double GetNumber() { return Node.GetValue<double>(); }
        public bool GetBoolean() { return Node.GetValue<bool>(); }
        public JsonArray GetArray() { return new JsonArray(Node.AsArray()); }
        public JsonObject GetObject() { return new JsonObject(Node.AsObject()); }
        public override string ToString() { return Stringify(); }
    }

    public sealed class JsonObject : IJsonValue
    {
        internal readonly N.JsonObject Node;

        public JsonObject() : this(new N.JsonObject()) { }

        internal JsonObject(N.JsonObject node) { Node = node; }

        public JsonValueType ValueType { get { return JsonValueType.Object; } }

        public void Add(string key, IJsonValue value) { Node.Add(key, JsonValue.Unwrap(value)); }
        /// <summary>The named value; throws when the object has no such name, as WinRT does.</summary>
        public JsonValue GetNamedValue(string name)
        {
            if (!Node.ContainsKey(name))
                throw new ArgumentException("No value named " + name);
            return new JsonValue(Node[name]);
        }

        public JsonObject GetNamedObject(string name, JsonObject defaultValue)
        {
            N.JsonObject o = Node.ContainsKey(name) ? Node[name] as N.JsonObject : null;
            return o == null ? defaultValue : new JsonObject(o);
        }

        public JsonArray GetNamedArray(string name, JsonArray defaultValue)
        {
            N.JsonArray a = Node.ContainsKey(name) ? Node[name] as N.JsonArray : null;
            return a == null ? defaultValue : new JsonArray(a);
        }

        public string Stringify() { return Node.ToJsonString(); }
        public override string ToString() { return Stringify(); }
    }

    public sealed class JsonArray : IJsonValue
    {
        internal readonly N.JsonArray Node;

        public JsonArray() : this(new N.JsonArray()) { }

        internal JsonArray(N.JsonArray node) { Node = node; }

        public JsonValueType ValueType { get { return JsonValueType.Array; } }
        public int Count { get { return Node.Count; } }

        public void Add(IJsonValue value) { Node.Add(JsonValue.Unwrap(value)); }
        public void RemoveAt(int index) { Node.RemoveAt(index); }
        public string GetStringAt(uint index) { return Node[(int)index].GetValue<string>(); }
        public JsonObject GetObjectAt(uint index) { return new JsonObject(Node[(int)index].AsObject()); }

        public string Stringify() { return Node.ToJsonString(); }
        public override string ToString() { return Stringify(); }
    }
}
