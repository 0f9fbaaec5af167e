// Stand-in for JsonFx 1.x (JsonFx.Json): JsonReader.Deserialize<T> and JsonWriter.Serialize,
// handed on to Newtonsoft.Json. Like JsonFx 1.x, public fields are (de)serialized; enums are
// written by name and read by name or number.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings); }
    }

    public class JsonWriter
    {
        public static string Serialize(object data) { return JsonConvert.SerializeObject(data, JsonFxSettings.Settings); }
    }

    static class JsonFxSettings
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            Converters = { new StringEnumConverter() },
        };

        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
            }
        }
    }
}
