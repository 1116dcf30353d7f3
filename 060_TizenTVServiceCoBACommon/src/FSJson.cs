/*
 * Wraps System.Text.Json for serialization that tolerates null input, and supplies four converters
 * that accept loosely typed JSON values. Serialize and Deserialize skip the serializer entirely
 * for null or blank input. They take options as object and use them only when they are a
 * JsonSerializerOptions. The converters take effect only once they are registered on serializer
 * options or on properties. Two of them read numbers or booleans into string properties, and two
 * read quoted strings into bool or int properties. Each one writes its property's own type back
 * out.
 */
using System;
using System.Buffers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class FSJson
    {
        ~FSJson()
        {

        }

        /// <summary>
        /// Returns null for a null instance rather than the text "null". Options that are not a
        /// JsonSerializerOptions, including null, fall back to the serializer defaults because the
        /// as cast yields null.
        /// </summary>
        public static string Serialize(object instance, object options = null)
        {
            return instance == null ? null : JsonSerializer.Serialize(instance, options as JsonSerializerOptions);
        }

        /// <summary>
        /// Null, empty or whitespace-only text yields default(T) without any parsing, which is null
        /// for reference types and 0 for int. Any other text is parsed, so malformed JSON makes the
        /// serializer throw.
        /// </summary>
        public static T Deserialize<T>(string json, object options = null)
        {
            return !string.IsNullOrWhiteSpace(json) ? JsonSerializer.Deserialize<T>(json, options as JsonSerializerOptions) : default;
        }


        // For parsing values that can be int or string.
        public class IntToStringConverter : JsonConverter<string>
        {
            /// <summary>
            /// A number token is returned as its raw UTF-8 text, so 12.50 stays "12.50" and 1e3
            /// stays "1e3" rather than being normalised. The ValueSequence branch covers a token
            /// split across buffer segments, where ValueSpan alone would be incomplete.
            /// </summary>
            public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                try
                {
                    return reader.TokenType switch
                    {
                        JsonTokenType.Number => global::System.Text.Encoding.UTF8.GetString(reader.HasValueSequence ? reader.ValueSequence.ToArray() : reader.ValueSpan),
                        _ => reader.GetString()
                    };
                }
                catch (Exception)
                {
                    FSLogger.ErrorC("Failed to Convert IntToString");
                    // Every read failure is logged and rethrown as a bare JsonException, so the
                    // original exception's message is not carried along. An example is GetString
                    // on a true, false or object token.
                    throw new JsonException();
                }
            }

            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(value);
            }
        }

        // For parsing boolean values that are actually strings.
        public class BoolToStringConverter : JsonConverter<string>
        {
            /// <summary>
            /// Maps true and false tokens to the lowercase strings "true" and "false". String
            /// tokens pass through unchanged, so "yes" stays "yes". A number or any other token
            /// makes GetString throw, which is logged and rethrown as a JsonException carrying the
            /// original message.
            /// </summary>
            public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                try
                {
                    if (reader.TokenType == JsonTokenType.True || reader.TokenType == JsonTokenType.False)
                    {
                        // The throwing arm cannot be reached, because the enclosing if admits only
                        // True and False tokens.
                        return reader.TokenType switch
                        {
                            JsonTokenType.True => "true",
                            JsonTokenType.False => "false",
                            _ => throw new ArgumentOutOfRangeException(),
                        };
                    }
                    else
                    {
                        return reader.GetString();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Failed to Convert BoolToString");
                    throw new JsonException(e.Message);
                }
            }

            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(value);
            }
        }

        // For parsing strings that are actually boolean (e.g. "true", "false")
        public class StringToBooleanConverter : JsonConverter<bool>
        {
            /// <summary>
            /// Accepts real booleans and only the exact lowercase strings "true" and "false".
            /// "True", "1" or a number token all throw JsonException, and unlike
            /// StringToIntConverter there is no fallback value.
            /// </summary>
            public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                switch (reader.TokenType)
                {
                    case (JsonTokenType.True):
                        {
                            return true;
                        }
                    case (JsonTokenType.False):
                        {
                            return false;
                        }
                    case (JsonTokenType.String):
                        {
                            return reader.GetString() switch
                            {
                                "true" => true,
                                "false" => false,
                                _ => throw new JsonException()
                            };
                        }
                    default:
                        {
                            throw new JsonException();
                        }
                }
            }

            public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options)
            {
                writer.WriteBooleanValue(value);
            }
        }

        // For parsing values that can be int or string.
        public class StringToIntConverter : JsonConverter<int>
        {
            public override bool CanConvert(Type typeToConvert) => typeToConvert == typeof(int);

            /// <summary>
            /// A number token goes through GetInt32, and a string token through invariant-culture
            /// int.Parse, which allows surrounding whitespace and a leading sign. So " -7 " gives
            /// -7, while "7.5" fails and becomes 0.
            /// </summary>
            public override int Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                try
                {
                    // Throws for non-numeric strings, nulls and out-of-range numbers, and all of
                    // those map to 0. Quoted numbers like "5" are parsed as numbers.
                    var v = reader.TokenType == JsonTokenType.String
                        ? int.Parse(reader.GetString(), global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture)
                        : reader.GetInt32();
                    return v;
                }
                catch
                {
                    // Because every failure returns 0, a stored 0 cannot be told apart from
                    // missing or malformed input.
                    return 0;
                }
            }

            /// <summary>
            /// Always writes a JSON number, so a value read from "5" is written back as 5.
            /// </summary>
            public override void Write(Utf8JsonWriter writer, int value, JsonSerializerOptions options)
            {
                writer.WriteNumberValue(value);
            }
        }

    }

}
