/*
 * Converts JSON text into nested Hashtable, ArrayList, double, string, bool and null values, and
 * back again. Decoding is recursive descent over one index passed by reference. ParseValue looks
 * at the next non-space character and hands off to a parser that leaves the index just past what
 * it read. Every syntax error throws a FormatException made by Error, and jsonDecode catches it
 * and returns null. Encoding walks the value recursively into a single StringBuilder and picks the
 * JSON form from the value's runtime type.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Sony
{
    /// <summary>
    /// JSON to and from Hashtable (objects), ArrayList (arrays), double (numbers), string, bool and
    /// null. Invalid input decodes to null.
    /// </summary>
    public class MiniJSON
    {
        /// <summary>
        /// Null or empty text gives null without parsing. Only whitespace may follow the first
        /// value: for "1 2" the index stops at 2 of 3, so the result is null. The literal null also
        /// decodes to null, so that result alone does not tell it apart from invalid input.
        /// </summary>
        public static object jsonDecode(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                int index = 0;
                object value = ParseValue(json, ref index);
                SkipWhite(json, ref index);
                return index == json.Length ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// This method catches nothing, so any exception from a value's ToString reaches the
        /// caller.
        /// </summary>
        public static string jsonEncode(object json)
        {
            StringBuilder builder = new StringBuilder();
            Encode(json, builder);
            return builder.ToString();
        }

        static void SkipWhite(string json, ref int index)
        {
            while (index < json.Length && char.IsWhiteSpace(json[index]))
            {
                index++;
            }
        }

        static FormatException Error(int index)
        {
            return new FormatException("Invalid JSON at " + index);
        }

        static void Expect(string json, ref int index, string word)
        {
            // Compares at most word.Length characters from index. Text that ends early compares as
            // shorter and so differs, which means a cut-off "tru" throws instead of matching.
            if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0)
            {
                throw Error(index);
            }
            index += word.Length;
        }

        /// <summary>
        /// Only 't', 'f' and 'n' start literals, and Expect checks the whole word, so "True" and
        /// "nul" both fail. Numbers must begin with '-' or a digit, so "+1" and ".5" reach the last
        /// throw.
        /// </summary>
        static object ParseValue(string json, ref int index)
        {
            SkipWhite(json, ref index);
            if (index >= json.Length)
            {
                throw Error(index);
            }
            char c = json[index];
            switch (c)
            {
                case '{': return ParseObject(json, ref index);
                case '[': return ParseArray(json, ref index);
                case '"': return ParseString(json, ref index);
                case 't': Expect(json, ref index, "true"); return true;
                case 'f': Expect(json, ref index, "false"); return false;
                case 'n': Expect(json, ref index, "null"); return null;
            }
            if (c == '-' || char.IsDigit(c))
            {
                return ParseNumber(json, ref index);
            }
            throw Error(index);
        }

        static Hashtable ParseObject(string json, ref int index)
        {
            Hashtable table = new Hashtable();
            // Steps over the '{' that ParseValue saw. The empty object is handled apart because
            // the loop requires a quoted key first.
            index++;
            SkipWhite(json, ref index);
            if (index < json.Length && json[index] == '}')
            {
                index++;
                return table;
            }
            while (true)
            {
                SkipWhite(json, ref index);
                if (index >= json.Length || json[index] != '"')
                {
                    throw Error(index);
                }
                string key = ParseString(json, ref index);
                SkipWhite(json, ref index);
                Expect(json, ref index, ":");
                // A repeated key overwrites the earlier one, so {"a":1,"a":2} gives a = 2.
                table[key] = ParseValue(json, ref index);
                SkipWhite(json, ref index);
                if (index >= json.Length)
                {
                    throw Error(index);
                }
                // The post-increment consumes the separator: '}' ends the object, ',' loops to the
                // next key, and anything else throws at that character. A trailing comma, as in
                // {"a":1,}, fails on the next pass because '}' is not a quote.
                if (json[index++] == '}')
                {
                    return table;
                }
                if (json[index - 1] != ',')
                {
                    throw Error(index - 1);
                }
            }
        }

        /// <summary>
        /// Works like ParseObject but without keys. In [1,] the next ParseValue meets ']' and
        /// throws.
        /// </summary>
        static ArrayList ParseArray(string json, ref int index)
        {
            ArrayList list = new ArrayList();
            index++;
            SkipWhite(json, ref index);
            if (index < json.Length && json[index] == ']')
            {
                index++;
                return list;
            }
            while (true)
            {
                list.Add(ParseValue(json, ref index));
                SkipWhite(json, ref index);
                if (index >= json.Length)
                {
                    throw Error(index);
                }
                if (json[index++] == ']')
                {
                    return list;
                }
                if (json[index - 1] != ',')
                {
                    throw Error(index - 1);
                }
            }
        }

        /// <summary>
        /// Called on the opening quote, it returns just past the closing quote. Any character other
        /// than a backslash, raw control characters included, is copied unchanged. A missing
        /// closing quote, or a backslash as the last character, falls through to the throw after
        /// the loop.
        /// </summary>
        static string ParseString(string json, ref int index)
        {
            StringBuilder builder = new StringBuilder();
            index++;
            while (index < json.Length)
            {
                char c = json[index++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                if (index >= json.Length)
                {
                    break;
                }
                c = json[index++];
                switch (c)
                {
                    case '"': case '\\': case '/': builder.Append(c); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'u':
                        int code;
                        if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                        {
                            throw Error(index);
                        }
                        builder.Append((char)code);
                        index += 4;
                        break;
                    // Any other escaped letter throws at that letter's position.
                    default: throw Error(index - 1);
                }
            }
            throw Error(index);
        }

        /// <summary>
        /// Takes the longest run of signs, digits, dots and exponent letters and lets
        /// double.TryParse judge it. So "1-2" and "1.2.3" are read as one token and rejected, and a
        /// lone "-" fails. Invariant culture keeps '.' as the decimal point on every locale. Every
        /// number returns as a double, so 42 decodes to 42.0.
        /// </summary>
        static double ParseNumber(string json, ref int index)
        {
            int start = index;
            while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
            {
                index++;
            }
            double number;
            if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw Error(start);
            }
            return number;
        }

        /// <summary>
        /// Strings, bools, dictionaries and lists are tested before numbers. A char has a TypeCode
        /// below SByte, so 'x' is not treated as a number and is written as "x". An enum is
        /// excluded explicitly even though it reports its underlying type's code.
        /// </summary>
        static void Encode(object value, StringBuilder builder)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string)
            {
                EncodeString((string)value, builder);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                bool first = true;
                builder.Append('{');
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    // Keys go through ToString, so an integer key 1 is written as "1".
                    EncodeString(entry.Key.ToString(), builder);
                    builder.Append(':');
                    Encode(entry.Value, builder);
                    first = false;
                }
                builder.Append('}');
            }
            else if (value is IList)
            {
                bool first = true;
                builder.Append('[');
                foreach (object item in (IList)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    Encode(item, builder);
                    first = false;
                }
                builder.Append(']');
            }
            else if (Convert.GetTypeCode(value) >= TypeCode.SByte && Convert.GetTypeCode(value) <= TypeCode.Decimal && !(value is Enum))
            {
                // Numbers in invariant culture; a whole double prints without a fraction ("100").
                builder.Append(((IFormattable)value).ToString(value is double || value is float ? "R" : null, CultureInfo.InvariantCulture));
            }
            else
            {
                // Everything else, such as an enum, a char or a DateTime, is written as the quoted
                // text of its ToString.
                EncodeString(value.ToString(), builder);
            }
        }

        static void EncodeString(string text, StringBuilder builder)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
