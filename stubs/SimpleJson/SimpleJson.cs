// Stand-in for the SimpleJson library (JsonObject, JsonArray, SimpleJson.SerializeObject/DeserializeObject); parsing is handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
    /// <summary>A JSON object: string keys in insertion order. The indexer getter throws KeyNotFoundException on a missing key.</summary>
    public class JsonObject : IDictionary<string, object>
    {
        readonly Dictionary<string, object> members = new Dictionary<string, object>();

        public object this[string key]
        {
            get { return members[key]; }
            set { members[key] = value; }
        }

        public ICollection<string> Keys { get { return members.Keys; } }
        public ICollection<object> Values { get { return members.Values; } }
        public int Count { get { return members.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(string key, object value) { members.Add(key, value); }
        public void Add(KeyValuePair<string, object> item) { members.Add(item.Key, item.Value); }
        public bool ContainsKey(string key) { return members.ContainsKey(key); }
        public bool Remove(string key) { return members.Remove(key); }
        public bool TryGetValue(string key, out object value) { return members.TryGetValue(key, out value); }
        public void Clear() { members.Clear(); }
        public bool Contains(KeyValuePair<string, object> item) { return ((ICollection<KeyValuePair<string, object>>)members).Contains(item); }
        public void CopyTo(KeyValuePair<string, object>[] array, int index) { ((ICollection<KeyValuePair<string, object>>)members).CopyTo(array, index); }
        public bool Remove(KeyValuePair<string, object> item) { return ((ICollection<KeyValuePair<string, object>>)members).Remove(item); }
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return members.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return members.GetEnumerator(); }

        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    /// <summary>A JSON array.</summary>
    public class JsonArray : List<object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    public static class SimpleJson
    {
        static readonly JsonWriterOptions WriterOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>JSON text of null, bool, numbers (enums as their number), strings, IDictionary&lt;string,object&gt;, other IEnumerables as arrays, and the public fields and properties of other objects.</summary>
        public static string SerializeObject(object json)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, WriterOptions))
                {
                    Write(writer, json);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>Parses JSON: objects give JsonObject, arrays JsonArray, integral numbers long, other numbers double, then string, bool or null. Throws JsonException on bad text.</summary>
        public static object DeserializeObject(string json)
        {
            // Malformed text throws System.Text.Json's JsonException in this stub, unlike
            // SimpleJson, which throws SerializationException.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return FromElement(doc.RootElement);
            }
        }

        /// <summary>Parses JSON and fills the public fields and properties of a new T (missing keys keep their defaults; nested objects recurse).</summary>
        public static T DeserializeObject<T>(string json)
        {
            return (T)ConvertTo(DeserializeObject(json), typeof(T));
        }

        static object FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = FromElement(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JsonArray arr = new JsonArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(FromElement(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null)
            {
                w.WriteNullValue();
            }
            else if (value is string || value is char)
            {
                w.WriteStringValue(value.ToString());
            }
            else if (value is bool)
            {
                w.WriteBooleanValue((bool)value);
            }
            else if (value is Enum)
            {
                w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is float)
            {
                w.WriteNumberValue((float)value);
            }
            else if (value is double)
            {
                w.WriteNumberValue((double)value);
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
            {
                w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary<string, object>)
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in (IDictionary<string, object>)value)
                {
                    w.WritePropertyName(kv.Key);
                    Write(w, kv.Value);
                }
                w.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    Write(w, item);
                }
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(value));
                }
                foreach (PropertyInfo p in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (p.CanRead && p.GetIndexParameters().Length == 0)
                    {
                        w.WritePropertyName(p.Name);
                        Write(w, p.GetValue(value));
                    }
                }
                w.WriteEndObject();
            }
        }

        static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (value is IConvertible)
            {
                // Only IConvertible conversions run here, so a string into Guid or Uri, or a
                // number into a nullable type, throws InvalidCastException in this stub, while
                // SimpleJson's default strategy converts these.
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            JsonObject obj = value as JsonObject;
            if (obj != null)
            {
                object target = Activator.CreateInstance(type);
                foreach (KeyValuePair<string, object> kv in obj)
                {
                    FieldInfo f = type.GetField(kv.Key, BindingFlags.Public | BindingFlags.Instance);
                    PropertyInfo p = type.GetProperty(kv.Key, BindingFlags.Public | BindingFlags.Instance);
                    if (f != null)
                    {
                        f.SetValue(target, ConvertTo(kv.Value, f.FieldType));
                    }
                    else if (p != null && p.CanWrite)
                    {
                        p.SetValue(target, ConvertTo(kv.Value, p.PropertyType));
                    }
                }
                return target;
            }
            // A JsonArray meant for a typed array or List<T> reaches this throw in this stub,
            // while SimpleJson fills arrays and generic lists.
            throw new InvalidCastException("SimpleJson: cannot convert " + value.GetType().Name + " to " + type.Name);
        }
    }
}
