// A working replacement for the LitJson library, written for this project from how src/ uses it (own code, not LitJson's source).
using System;
using System.Text.Json;

namespace LitJson
{
    // Thrown when text handed to JsonMapper is not JSON.
    public class JsonException : Exception
    {
        public JsonException(string message) : base(message)
        {
        }

        public JsonException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public static class JsonMapper
    {
        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        // Parses JSON text into a JsonData tree (System.Text.Json does the parsing). The JSON literal null gives null.
        public static JsonData ToObject(string json)
        {
            if (json == null)
            {
                throw new JsonException("Cannot read JSON from a null string");
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json, Options))
                {
                    return JsonData.FromElement(document.RootElement);
                }
            }
            catch (System.Text.Json.JsonException e)
            {
                throw new JsonException("Invalid JSON text: " + e.Message, e);
            }
        }
    }
}
