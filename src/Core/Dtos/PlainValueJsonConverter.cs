using System.Text.Json;
using System.Text.Json.Serialization;

namespace NorriLix.Core.Dtos;

/// <summary>
/// 普通值JSON转换器
/// </summary>
/// <remarks>
/// Reads a JSON value as a plain CLR value: string, long or double, bool, null, or a List&lt;object&gt;
/// for an array, so that it can be bound as a SQL parameter.
/// </remarks>
internal sealed class PlainValueJsonConverter : JsonConverter<object?>
{
    public override bool HandleNull => true;

    public override object? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        switch (reader.TokenType)
        {
            case JsonTokenType.String:
                return reader.GetString();
            case JsonTokenType.Number:
                return reader.TryGetInt64(out var number) ? number : reader.GetDouble();
            case JsonTokenType.True:
            case JsonTokenType.False:
                return reader.GetBoolean();
            case JsonTokenType.StartArray:
                var items = new List<object>();
                while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
                {
                    items.Add(Read(ref reader, typeToConvert, options)!);
                }
                return items;
            case JsonTokenType.Null:
                return null;
            default:
                // Objects have no plain value; they stay as a JsonElement.
                return JsonElement.ParseValue(ref reader);
        }
    }

    public override void Write(Utf8JsonWriter writer, object? value, JsonSerializerOptions options)
    {
        JsonSerializer.Serialize(writer, value, value?.GetType() ?? typeof(object), options);
    }
}
