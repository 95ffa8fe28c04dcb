// Stand-in for the outside library libmpv (libmpv.Json): JSON reading handed on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;

namespace libmpv.Json
{
    public static class JsonParser
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Error = (sender, args) => args.ErrorContext.Handled = args.CurrentObject != null,
        };

        /// <summary>Reads a JSON text; numbers sent as strings (and strings sent as numbers) still load.</summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);
    }

    /// <summary>Default value of a settings property, as text.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class JsonDefaultValueAttribute : Attribute
    {
        public JsonDefaultValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
