// Stand-in for Unity's JsonUtility (not Unity's code), on System.Text.Json: public and [SerializeField]
// fields only, exact names, nested [Serializable] classes/structs, arrays and List<T>; no top-level array,
// unknown keys ignored, absent keys keep their defaults; null strings/arrays/objects are written as ""/[]/{...}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // This stub rejects only primitives, strings, arrays and lists at this point. Unity's
            // FromJson also refuses types derived from UnityEngine.Object, such as MonoBehaviour
            // or ScriptableObject, which need FromJsonOverwrite instead. Here such a type would go
            // on to Activator.CreateInstance.
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || IsList(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                object target = Activator.CreateInstance(type, true);
                ReadObject(doc.RootElement, target, 0);
                return target;
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Push(t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Supported(f.FieldType))
                        yield return f;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool Supported(Type t)
        {
            if (t.IsArray || IsList(t))
            {
                Type e = ElementType(t);
                return !(e.IsArray || IsList(e)) && Supported(e);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || IsComposite(t);
        }

        static bool IsComposite(Type t) =>
            !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && (t.IsDefined(typeof(SerializableAttribute)) || (t.IsValueType && t.Namespace == "UnityEngine"));

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(type))
            {
                if (depth >= MaxDepth && IsComposite(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type == typeof(float)) WriteNumber(w, ((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(double)) WriteNumber(w, ((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(char)) w.WriteNumberValue((char)value);
            else if (type.IsEnum) w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            else if (type == typeof(ulong)) w.WriteNumberValue((ulong)value);
            else if (type.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            else if (type.IsArray || IsList(type))
            {
                w.WriteStartArray();
                if (value != null)
                    foreach (object item in (IEnumerable)value) WriteValue(w, item, ElementType(type), depth + 1);
                w.WriteEndArray();
            }
            else WriteObject(w, value ?? Activator.CreateInstance(type, true), type, depth + 1);
        }

        static void WriteNumber(Utf8JsonWriter w, string text)
        {
            if (text.Contains("E")) text = double.Parse(text, CultureInfo.InvariantCulture).ToString("0.#################", CultureInfo.InvariantCulture);
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && !double.IsNaN(d) && !double.IsInfinity(d)) w.WriteRawValue(text);
            else w.WriteNumberValue(0);
        }

        static void ReadObject(JsonElement json, object target, int depth)
        {
            Dictionary<string, FieldInfo> fields = Fields(target.GetType()).GroupBy(f => f.Name).ToDictionary(g => g.Key, g => g.Last());
            foreach (JsonProperty p in json.EnumerateObject())
                if (fields.TryGetValue(p.Name, out FieldInfo f) && TryRead(p.Value, f.FieldType, depth, out object value))
                    f.SetValue(target, value);
        }

        static bool TryRead(JsonElement json, Type type, int depth, out object value)
        {
            value = null;
            switch (json.ValueKind)
            {
                case JsonValueKind.Null:
                    return !type.IsValueType;
                case JsonValueKind.String when type == typeof(string):
                    value = json.GetString();
                    return true;
                case JsonValueKind.String when type.IsEnum:
                    if (!Enum.TryParse(type, json.GetString(), true, out value)) return false;
                    return true;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (type != typeof(bool)) return false;
                    value = json.GetBoolean();
                    return true;
                case JsonValueKind.Number when type.IsEnum:
                    value = Enum.ToObject(type, json.TryGetInt64(out long e) ? e : (long)json.GetDouble());
                    return true;
                case JsonValueKind.Number when type.IsPrimitive && type != typeof(bool):
                    if (type == typeof(float)) value = (float)json.GetDouble();
                    else if (type == typeof(double)) value = json.GetDouble();
                    else if (type == typeof(ulong)) value = json.TryGetUInt64(out ulong u) ? u : (ulong)json.GetDouble();
                    else value = Convert.ChangeType(json.TryGetInt64(out long l) ? l : (long)json.GetDouble(), type, CultureInfo.InvariantCulture);
                    return true;
                case JsonValueKind.Array when type.IsArray || IsList(type):
                    Type elementType = ElementType(type);
                    var items = new List<object>();
                    foreach (JsonElement item in json.EnumerateArray())
                        items.Add(TryRead(item, elementType, depth + 1, out object v) ? v : elementType.IsValueType ? Activator.CreateInstance(elementType) : null);
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(elementType, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        value = array;
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (object item in items) list.Add(item);
                        value = list;
                    }
                    return true;
                case JsonValueKind.Object when IsComposite(type) && depth < MaxDepth:
                    value = Activator.CreateInstance(type, true);
                    ReadObject(json, value, depth + 1);
                    return true;
                default:
                    return false;
            }
        }
    }
}
