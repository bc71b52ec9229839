// Stand-in for Unity's JsonUtility: public fields to and from JSON. FromJsonOverwrite creates the lists,
// ScriptableObjects and serializable objects it meets; a field of an asset type (Sprite, AudioClip ...)
// given in the JSON gets a blank placeholder of that name, a Texture2D one of {"width", "height"}.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Fill(objectToOverwrite, JsonDocument.Parse(json).RootElement);

        public static string ToJson(object obj) => Write(obj).ToJsonString();

        static void Fill(object obj, JsonElement e)
        {
            foreach (var f in Serialization.SerializedFields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(obj, Read(f.FieldType, v, f.GetValue(obj)));
        }

        static object Read(Type t, JsonElement e, object current)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                var items = e.EnumerateArray().ToList();
                var arr = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(Read(t.GetElementType(), items[i], null), i);
                return arr;
            }
            if (Serialization.IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in e.EnumerateArray()) list.Add(Read(t.GetGenericArguments()[0], item, null));
                return list;
            }
            if (t == typeof(Texture2D)) return new Texture2D(e.GetProperty("width").GetInt32(), e.GetProperty("height").GetInt32());
            if (typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t))
            {
                var asset = (Object)Activator.CreateInstance(t);
                asset.name = e.ValueKind == JsonValueKind.String ? e.GetString() : "";
                return asset;
            }
            // ScriptableObject fields reach this line and get a new instance filled from the JSON,
            // while Unity's JsonUtility treats them as references.
            object o = current ?? Activator.CreateInstance(t);
            if (!t.IsValueType) Serialization.FillDefaults(o);
            Fill(o, e);
            return o;
        }

        static JsonNode Write(object v)
        {
            switch (v)
            {
                case null: return null;
                // Asset references are written as null, whereas Unity writes them as an object
                // holding an instance id.
                case Object: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum en: return JsonValue.Create(Convert.ToInt32(en));
                case IEnumerable list:
                    var arr = new JsonArray();
                    foreach (var item in list) arr.Add(Write(item));
                    return arr;
            }
            if (v.GetType().IsPrimitive) return JsonValue.Create(Convert.ToDouble(v, CultureInfo.InvariantCulture));
            var o = new JsonObject();
            foreach (var f in Serialization.SerializedFields(v.GetType())) o[f.Name] = Write(f.GetValue(v));
            return o;
        }
    }
}
