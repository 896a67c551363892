// Replacement for the JsonFx reader (vendored by the game under Assets.Sources.DatabaseServer.JsonFx):
// JsonReader(text).Deserialize(Type) fills the public fields and properties of the type from the
// JSON object's members of the same name (missing ones are left alone), handing on to Newtonsoft.Json.
using System;
using System.IO;
using Newtonsoft.Json;

namespace Assets.Sources.DatabaseServer.JsonFx
{
    public class JsonReader
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None, // date text stays text for string members
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        private readonly string _input;

        public JsonReader(string input)
        {
            _input = input;
        }

        /// <summary>Reads the input as the given type; empty input gives null (the type's default).
        /// Malformed JSON throws.</summary>
        public object Deserialize(Type type)
        {
            if (string.IsNullOrWhiteSpace(_input))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            using (var reader = new JsonTextReader(new StringReader(_input)))
                return Serializer.Deserialize(reader, type);
        }
    }
}
