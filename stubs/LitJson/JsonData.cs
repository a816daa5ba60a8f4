// Stand-in for LitJson's JsonData: a JSON value (object, array, string, number, boolean) that the game reads and builds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace LitJson
{
    public class JsonData : IDictionary, IList
    {
        private JsonType type;
        private object scalar;                          // string, int, long, double or bool
        private List<JsonData> array;
        private Dictionary<string, JsonData> obj;
        private List<string> keys;                      // object keys in insertion order

        public JsonData()
        {
        }

        public JsonData(string value)
        {
            type = JsonType.String;
            scalar = value;
        }

        /// <summary>
        /// These value constructors are internal here, so code outside the assembly can build only
        /// string values or empty ones; LitJson's matching constructors are public.
        /// </summary>
        internal JsonData(int value)
        {
            type = JsonType.Int;
            scalar = value;
        }

        internal JsonData(long value)
        {
            type = JsonType.Long;
            scalar = value;
        }

        internal JsonData(double value)
        {
            type = JsonType.Double;
            scalar = value;
        }

        internal JsonData(bool value)
        {
            type = JsonType.Boolean;
            scalar = value;
        }

        /// <summary>
        /// This is the only implicit conversion in this stub, while LitJson also converts bool,
        /// double, int and long to JsonData implicitly.
        /// </summary>
        public static implicit operator JsonData(string value)
        {
            return new JsonData(value);
        }

        public JsonType GetJsonType()
        {
            return type;
        }

        /// <summary>
        /// This stub only sets Object or Array on an uninitialized instance, throws if the instance
        /// already holds a different kind, and ignores scalar types; LitJson's public SetJsonType
        /// switches any instance to any type and starts it with a fresh empty collection or default
        /// value.
        /// </summary>
        internal void SetJsonType(JsonType t)
        {
            if (t == JsonType.Object)
                EnsureDictionary();
            else if (t == JsonType.Array)
                EnsureList();
        }

        public int Count
        {
            get { return EnsureCollection().Count; }
        }

        public JsonData this[string key]
        {
            get
            {
                EnsureDictionary();
                return obj[key];                        // KeyNotFoundException when missing, as LitJson
            }
            set
            {
                EnsureDictionary();
                if (!obj.ContainsKey(key))
                    keys.Add(key);
                obj[key] = value;
            }
        }

        public JsonData this[int index]
        {
            get
            {
                EnsureCollection();
                if (type == JsonType.Array)
                    return array[index];
                return obj[keys[index]];
            }
            set
            {
                EnsureCollection();
                if (type == JsonType.Array)
                    array[index] = value;
                else
                    obj[keys[index]] = value;
            }
        }

        public int Add(object value)
        {
            EnsureList().Add(ToJsonData(value));
            return array.Count - 1;
        }

        public void Clear()
        {
            if (type == JsonType.Object)
            {
                obj.Clear();
                keys.Clear();
            }
            else if (type == JsonType.Array)
            {
                array.Clear();
            }
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Array: return "JsonData array";
                case JsonType.Object: return "JsonData object";
                case JsonType.String: return (string)scalar;
                case JsonType.Int:
                case JsonType.Long:
                case JsonType.Double:
                case JsonType.Boolean:
                    return scalar.ToString();           // bool gives "True"/"False", as LitJson
            }
            return "Uninitialized JsonData";
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, this);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, JsonData d)
        {
            if (d == null)
            {
                sb.Append("null");
                return;
            }
            switch (d.type)
            {
                case JsonType.Object:
                    sb.Append('{');
                    for (int i = 0; i < d.keys.Count; i++)
                    {
                        if (i > 0)
                            sb.Append(',');
                        WriteString(sb, d.keys[i]);
                        sb.Append(':');
                        Write(sb, d.obj[d.keys[i]]);
                    }
                    sb.Append('}');
                    break;
                case JsonType.Array:
                    sb.Append('[');
                    for (int i = 0; i < d.array.Count; i++)
                    {
                        if (i > 0)
                            sb.Append(',');
                        Write(sb, d.array[i]);
                    }
                    sb.Append(']');
                    break;
                case JsonType.String:
                    WriteString(sb, (string)d.scalar);
                    break;
                case JsonType.Int:
                case JsonType.Long:
                    sb.Append(Convert.ToString(d.scalar, CultureInfo.InvariantCulture));
                    break;
                case JsonType.Double:
                    // as LitJson: a double keeps a '.' so that it reads back as a double
                    string s = ((double)d.scalar).ToString("R", CultureInfo.InvariantCulture);
                    sb.Append(s);
                    if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0)
                        sb.Append(".0");
                    break;
                case JsonType.Boolean:
                    sb.Append((bool)d.scalar ? "true" : "false");
                    break;
                default:
                    sb.Append("null");                  // uninitialized
                    break;
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20)
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        private static JsonData ToJsonData(object value)
        {
            if (value == null)
                return null;
            if (value is JsonData jd)
                return jd;
            if (value is string s)
                return new JsonData(s);
            if (value is int i)
                return new JsonData(i);
            if (value is long l)
                return new JsonData(l);
            if (value is double d)
                return new JsonData(d);
            if (value is bool b)
                return new JsonData(b);
            throw new ArgumentException("Unable to wrap the given object with JsonData");
        }

        private ICollection EnsureCollection()
        {
            if (type == JsonType.Array)
                return array;
            if (type == JsonType.Object)
                return obj;
            throw new InvalidOperationException("The JsonData instance has to be initialized first");
        }

        private Dictionary<string, JsonData> EnsureDictionary()
        {
            if (type == JsonType.Object)
                return obj;
            if (type != JsonType.None)
                throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            type = JsonType.Object;
            obj = new Dictionary<string, JsonData>();
            keys = new List<string>();
            return obj;
        }

        private List<JsonData> EnsureList()
        {
            if (type == JsonType.Array)
                return array;
            if (type != JsonType.None)
                throw new InvalidOperationException("Instance of JsonData is not a list");
            type = JsonType.Array;
            array = new List<JsonData>();
            return array;
        }

        // IDictionary: the game casts JsonData to it for Contains, Count, [key] (null when missing), Keys and Add

        bool IDictionary.Contains(object key)
        {
            return EnsureDictionary().ContainsKey((string)key);
        }

        object IDictionary.this[object key]
        {
            get
            {
                EnsureDictionary().TryGetValue((string)key, out JsonData v);
                return v;
            }
            set { this[(string)key] = ToJsonData(value); }
        }

        ICollection IDictionary.Keys
        {
            get
            {
                EnsureDictionary();
                return new List<string>(keys);
            }
        }

        ICollection IDictionary.Values
        {
            get
            {
                EnsureDictionary();
                List<JsonData> values = new List<JsonData>();
                foreach (string k in keys)
                    values.Add(obj[k]);
                return values;
            }
        }

        void IDictionary.Add(object key, object value)
        {
            string k = (string)key;
            EnsureDictionary().Add(k, ToJsonData(value));
            keys.Add(k);
        }

        void IDictionary.Remove(object key)
        {
            string k = (string)key;
            if (EnsureDictionary().Remove(k))
                keys.Remove(k);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            EnsureDictionary();
            List<DictionaryEntry> entries = new List<DictionaryEntry>();
            foreach (string k in keys)
                entries.Add(new DictionaryEntry(k, obj[k]));
            return new EntryEnumerator(entries);
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return false; }
        }

        // IList

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = ToJsonData(value); }
        }

        bool IList.Contains(object value)
        {
            // Matching here is by reference because this stub does not override Equals, so an
            // equal but separate JsonData is never found; LitJson's JsonData implements IEquatable
            // with value comparison. The same holds for IndexOf and Remove below.
            return EnsureList().Contains(ToJsonData(value));
        }

        int IList.IndexOf(object value)
        {
            return EnsureList().IndexOf(ToJsonData(value));
        }

        void IList.Insert(int index, object value)
        {
            EnsureList().Insert(index, ToJsonData(value));
        }

        void IList.Remove(object value)
        {
            EnsureList().Remove(ToJsonData(value));
        }

        void IList.RemoveAt(int index)
        {
            EnsureList().RemoveAt(index);
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        // ICollection / IEnumerable: an array yields its elements, an object KeyValuePair<string, JsonData> in key order

        void ICollection.CopyTo(Array target, int index)
        {
            foreach (object item in this)
                target.SetValue(item, index++);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            EnsureCollection();
            if (type == JsonType.Array)
                return array.GetEnumerator();
            List<KeyValuePair<string, JsonData>> pairs = new List<KeyValuePair<string, JsonData>>();
            foreach (string k in keys)
                pairs.Add(new KeyValuePair<string, JsonData>(k, obj[k]));
            return pairs.GetEnumerator();
        }

        private class EntryEnumerator : IDictionaryEnumerator
        {
            private readonly IEnumerator<DictionaryEntry> e;

            public EntryEnumerator(List<DictionaryEntry> entries)
            {
                e = entries.GetEnumerator();
            }

            public DictionaryEntry Entry
            {
                get { return e.Current; }
            }

            public object Key
            {
                get { return e.Current.Key; }
            }

            public object Value
            {
                get { return e.Current.Value; }
            }

            public object Current
            {
                get { return e.Current; }
            }

            public bool MoveNext()
            {
                return e.MoveNext();
            }

            public void Reset()
            {
                e.Reset();
            }
        }
    }
}
