// A working replacement for the LitJson library, written for this project from how src/ uses it (own code, not LitJson's source).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }

    // One JSON value: an object (keys kept in insertion order), an array, a string, a number or a bool.
    // A fresh `new JsonData()` is None; setting a key makes it an object, Add(...) makes it an array.
    // A JSON null is held as a C# null (an object entry or array element that is null).
    public class JsonData : IDictionary, IList, IEquatable<JsonData>
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        private JsonType type;
        private OrderedDictionary<string, JsonData> obj;
        private List<JsonData> arr;
        private string str;
        private long num;
        private double dbl;
        private bool flag;

        public bool IsArray => type == JsonType.Array;
        public bool IsObject => type == JsonType.Object;
        public bool IsString => type == JsonType.String;
        public bool IsInt => type == JsonType.Int;
        public bool IsLong => type == JsonType.Long;
        public bool IsDouble => type == JsonType.Double;
        public bool IsBoolean => type == JsonType.Boolean;

        public JsonType GetJsonType() => type;

        // Turns the node into an empty/default value of the given type (nothing happens if it already is that type).
        public void SetJsonType(JsonType newType)
        {
            if (newType == type)
            {
                return;
            }
            type = newType;
            obj = newType == JsonType.Object ? new OrderedDictionary<string, JsonData>() : null;
            arr = newType == JsonType.Array ? new List<JsonData>() : null;
            str = newType == JsonType.String ? "" : null;
            num = 0;
            dbl = 0;
            flag = false;
        }

        public int Count => type == JsonType.None ? 0 : type == JsonType.Object ? obj.Count : AsArray().Count;

        public ICollection<string> Keys => type == JsonType.None ? System.Array.Empty<string>() : AsObject().Keys;

        // A missing key throws KeyNotFoundException, as LitJson does. Setting a key on a None node makes it an object.
        public JsonData this[string key]
        {
            get
            {
                JsonData value;
                if (type == JsonType.None || !AsObject().TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException("The key '" + key + "' is not in the JsonData");
                }
                return value;
            }
            set
            {
                EnsureObject()[key] = value;
            }
        }

        // On an array: the element. On an object: the value at that position (keys are kept in order).
        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object)
                {
                    return obj.GetAt(index).Value;
                }
                return AsArray()[index];
            }
            set
            {
                if (type == JsonType.Object)
                {
                    obj.SetAt(index, value);
                    return;
                }
                AsArray()[index] = value;
            }
        }

        public bool ContainsKey(string key) => type != JsonType.None && AsObject().ContainsKey(key);

        // Appends to the array (a None node becomes an array); a value that is not a JsonData is wrapped in one.
        public int Add(object value)
        {
            List<JsonData> list = EnsureArray();
            list.Add(Wrap(value));
            return list.Count - 1;
        }

        public void Clear()
        {
            if (type == JsonType.Object)
            {
                obj.Clear();
            }
            else if (type != JsonType.None)
            {
                AsArray().Clear();
            }
        }

        // Compact JSON text; non-ASCII characters are written as they are.
        public string ToJson()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer, this);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        // A scalar gives its value as text: strings bare, numbers in invariant culture (doubles in shortest
        // round-trip form), bools "True"/"False". Objects and arrays give "JsonData object"/"JsonData array"
        // as LitJson does: src/ never takes ToString() of an object or array to save or re-parse it (it uses
        // ToJson() for that), so the LitJson text is kept. A None node gives "".
        public override string ToString()
        {
            return type switch
            {
                JsonType.String => str,
                JsonType.Int or JsonType.Long => num.ToString(Inv),
                JsonType.Double => dbl.ToString("R", Inv),
                JsonType.Boolean => flag ? "True" : "False",
                JsonType.Object => "JsonData object",
                JsonType.Array => "JsonData array",
                _ => ""
            };
        }

        // Scalars compare by value (Int and Long numerically); objects and arrays compare by reference.
        public bool Equals(JsonData other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (IsInteger(this) && IsInteger(other))
            {
                return num == other.num;
            }
            if (type != other.type || type == JsonType.Object || type == JsonType.Array)
            {
                return false;
            }
            return type == JsonType.Double ? dbl.Equals(other.dbl) : string.Equals(ToString(), other.ToString(), StringComparison.Ordinal);
        }

        public override bool Equals(object other) => Equals(other as JsonData);

        public override int GetHashCode()
        {
            if (type == JsonType.Object || type == JsonType.Array)
            {
                return RuntimeHelpers.GetHashCode(this);
            }
            return type == JsonType.Double ? dbl.GetHashCode() : (ToString() ?? "").GetHashCode();
        }

        public static implicit operator JsonData(bool value) => new JsonData { type = JsonType.Boolean, flag = value };
        public static implicit operator JsonData(int value) => new JsonData { type = JsonType.Int, num = value };
        public static implicit operator JsonData(long value) => new JsonData { type = JsonType.Long, num = value };
        public static implicit operator JsonData(double value) => new JsonData { type = JsonType.Double, dbl = value };
        public static implicit operator JsonData(string value) => value == null ? null : new JsonData { type = JsonType.String, str = value };

        // src stores float fields (e.g. a scale of 0.7f): keep the float's shortest text, so it is written as 0.7.
        public static implicit operator JsonData(float value) => double.Parse(value.ToString("R", Inv), Inv);

        // Explicit casts convert between the number kinds and parse numbers the server sent as strings.
        public static explicit operator string(JsonData data)
        {
            if (data != null && (data.type == JsonType.Object || data.type == JsonType.Array || data.type == JsonType.None))
            {
                throw BadCast(data, "string");
            }
            return data == null ? null : data.ToString();
        }

        public static explicit operator int(JsonData data) => checked((int)(long)data);

        public static explicit operator long(JsonData data)
        {
            long value;
            if (Scalar(data, "long") == JsonType.Int || data.type == JsonType.Long)
            {
                return data.num;
            }
            if (data.type == JsonType.String && long.TryParse(data.str, NumberStyles.Integer, Inv, out value))
            {
                return value;
            }
            return checked((long)(double)data);
        }

        public static explicit operator double(JsonData data)
        {
            return Scalar(data, "double") switch
            {
                JsonType.Int or JsonType.Long => data.num,
                JsonType.Double => data.dbl,
                JsonType.String => double.Parse(data.str, NumberStyles.Float, Inv),
                _ => throw BadCast(data, "double")
            };
        }

        public static explicit operator bool(JsonData data)
        {
            return Scalar(data, "bool") switch
            {
                JsonType.Boolean => data.flag,
                JsonType.Int or JsonType.Long => data.num != 0,
                JsonType.String => bool.Parse(data.str),
                _ => throw BadCast(data, "bool")
            };
        }

        private static JsonType Scalar(JsonData data, string target)
        {
            if (data == null)
            {
                throw new InvalidCastException("A null JsonData cannot be cast to " + target);
            }
            return data.type;
        }

        private static InvalidCastException BadCast(JsonData data, string target) => new InvalidCastException("A JsonData holding " + data.type + " cannot be cast to " + target);

        private static bool IsInteger(JsonData data) => data.type == JsonType.Int || data.type == JsonType.Long;

        // Builds the tree from a parsed System.Text.Json element. An integer that fits an int is Int, a bigger
        // one Long; a number with a fraction or exponent (or beyond long) is Double.
        internal static JsonData FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData o = new JsonData();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        o.EnsureObject()[property.Name] = FromElement(property.Value);
                    }
                    return o;
                case JsonValueKind.Array:
                    JsonData a = new JsonData();
                    a.SetJsonType(JsonType.Array);
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        a.arr.Add(FromElement(item));
                    }
                    return a;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (element.GetRawText().IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out l))
                    {
                        return l >= int.MinValue && l <= int.MaxValue ? (JsonData)(int)l : l;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        // A null or None node is written as null; a NaN/infinite double (not valid JSON) as its text in a string.
        private static void Write(Utf8JsonWriter writer, JsonData data)
        {
            switch (data == null ? JsonType.None : data.type)
            {
                case JsonType.Object:
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, JsonData> pair in data.obj)
                    {
                        writer.WritePropertyName(pair.Key);
                        Write(writer, pair.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case JsonType.Array:
                    writer.WriteStartArray();
                    foreach (JsonData item in data.arr)
                    {
                        Write(writer, item);
                    }
                    writer.WriteEndArray();
                    break;
                case JsonType.String:
                    writer.WriteStringValue(data.str);
                    break;
                case JsonType.Int:
                case JsonType.Long:
                    writer.WriteNumberValue(data.num);
                    break;
                case JsonType.Double:
                    if (double.IsFinite(data.dbl))
                    {
                        writer.WriteNumberValue(data.dbl);
                    }
                    else
                    {
                        writer.WriteStringValue(data.dbl.ToString("R", Inv));
                    }
                    break;
                case JsonType.Boolean:
                    writer.WriteBooleanValue(data.flag);
                    break;
                default:
                    writer.WriteNullValue();
                    break;
            }
        }

        private static JsonData Wrap(object value)
        {
            return value switch
            {
                null => null,
                JsonData j => j,
                string s => s,
                int i => i,
                long l => l,
                double d => d,
                float f => f,
                bool b => b,
                _ => throw new ArgumentException("A " + value.GetType().Name + " cannot be held in a JsonData")
            };
        }

        private OrderedDictionary<string, JsonData> AsObject()
        {
            if (type != JsonType.Object)
            {
                throw new InvalidOperationException("The JsonData holds " + type + ", not an object");
            }
            return obj;
        }

        private List<JsonData> AsArray()
        {
            if (type != JsonType.Array)
            {
                throw new InvalidOperationException("The JsonData holds " + type + ", not an array");
            }
            return arr;
        }

        private OrderedDictionary<string, JsonData> EnsureObject()
        {
            if (type == JsonType.None)
            {
                SetJsonType(JsonType.Object);
            }
            return AsObject();
        }

        private List<JsonData> EnsureArray()
        {
            if (type == JsonType.None)
            {
                SetJsonType(JsonType.Array);
            }
            return AsArray();
        }

        // The non-generic collection views. Enumerating gives the elements of an array and the
        // DictionaryEntry (key, value) pairs of an object; a None node is empty.
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (type == JsonType.Object)
            {
                return ((IDictionary)this).GetEnumerator();
            }
            return type == JsonType.None ? System.Array.Empty<JsonData>().GetEnumerator() : AsArray().GetEnumerator();
        }

        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        bool IDictionary.IsFixedSize => false;
        bool IDictionary.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        bool IList.IsReadOnly => false;
        ICollection IDictionary.Keys => new List<string>(Keys);
        ICollection IDictionary.Values => type == JsonType.None ? new List<JsonData>() : new List<JsonData>(AsObject().Values);

        void ICollection.CopyTo(System.Array array, int index)
        {
            foreach (object item in (IEnumerable)this)
            {
                array.SetValue(item, index++);
            }
        }

        // The IDictionary indexer keeps the IDictionary contract: a missing key reads as null.
        object IDictionary.this[object key]
        {
            get
            {
                JsonData value = null;
                if (type != JsonType.None)
                {
                    AsObject().TryGetValue((string)key, out value);
                }
                return value;
            }
            set
            {
                EnsureObject()[(string)key] = Wrap(value);
            }
        }

        void IDictionary.Add(object key, object value) => EnsureObject().Add((string)key, Wrap(value));

        bool IDictionary.Contains(object key) => key is string s && ContainsKey(s);

        void IDictionary.Remove(object key)
        {
            if (type != JsonType.None)
            {
                AsObject().Remove((string)key);
            }
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            if (type == JsonType.None)
            {
                return new Hashtable().GetEnumerator();
            }
            return ((IDictionary)AsObject()).GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = Wrap(value); }
        }

        bool IList.Contains(object value) => type != JsonType.None && AsArray().Contains(Wrap(value));

        int IList.IndexOf(object value) => type == JsonType.None ? -1 : AsArray().IndexOf(Wrap(value));

        void IList.Insert(int index, object value) => EnsureArray().Insert(index, Wrap(value));

        void IList.Remove(object value)
        {
            if (type != JsonType.None)
            {
                AsArray().Remove(Wrap(value));
            }
        }

        void IList.RemoveAt(int index)
        {
            if (type == JsonType.Object)
            {
                obj.RemoveAt(index);
                return;
            }
            AsArray().RemoveAt(index);
        }
    }
}
