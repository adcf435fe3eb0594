/*
 * Decodes the byte expressions that TextGenerator writes and turns them into display text or
 * integers. ParseStringExp and ParseIntExp peek at the type byte to choose a parser. That parser
 * consumes the byte again through CheckType, then reads its operands from the shared Tokenizer,
 * recursing for nested expressions, so each call leaves the tokenizer just past what it read.
 * Format parameter lists and lookup tables end at a 0 byte. Context supplies the extended id and
 * global parameter values while parsing. Type bytes that a dispatcher does not accept throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;

namespace CommonDeviceInterface.LogEvent;

/// <summary>
/// Reads back the bytes written by TextGenerator and turns them into display text.
/// </summary>
public class TextParser
{
    /// <summary>
    /// Used only by ParseStringToInt to log text that cannot be parsed.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Peek leaves the type byte in place for the chosen parser's CheckType; only ToInt, StaticInt
    /// and ExtendedId are accepted, so a string-typed expression throws here.
    /// </summary>
    public static int ParseIntExp(Tokenizer token, Context ctx)
    {
        ExpType type = (ExpType)token.Peek();
        switch (type)
        {
            case ExpType.ToInt:
                return ParseToIntExp(token, ctx);
            case ExpType.StaticInt:
                return ParseStaticIntExp(token);
            case ExpType.ExtendedId:
                return ParseExtendedId(token, ctx);
            default:
                throw new Exception("Unkown expression type");

        }
    }

    /// <summary>
    /// The byte is consumed before the comparison, even when it does not match and the method
    /// throws.
    /// </summary>
    public static void CheckType(Tokenizer token, ExpType type)
    {
        if (token.Read() != (byte)type)
            throw new Exception("Wrong type");
    }


    /// <summary>
    /// Int-typed expressions such as StaticInt throw here unless they are wrapped in a ToString
    /// expression.
    /// </summary>
    public static string ParseStringExp(Tokenizer token, Context ctx)
    {
        ExpType type = (ExpType)token.Peek();
        switch (type)
        {
            case ExpType.StaticString:
                return ParseStaticStringExp(token);
            case ExpType.FormatString:
                return ParseFormatStringExp(token, ctx);
            case ExpType.ToString:
                return ParseToStringExp(token, ctx);
            case ExpType.Lookup:
                return ParseLookupExp(token, ctx);
            case ExpType.GlobalParam:
                return ParseGlobalParamExp(token, ctx);
            default:
                throw new Exception("Unkown expression type");
        }
    }

    public static string ParseCString(Tokenizer token)
    {

        // Text longer than 999 bytes plus terminator overflows this buffer.
        byte[] buffer = new byte[1000];
        int i = 0;
        byte current;
        // The do-while stores the 0 terminator before the loop ends, so the loop stops one byte
        // past the text.
        do
        {
            current = token.Read();
            buffer[i++] = current;
        } while (current != 0);

        // Trimming drops the terminator and unused buffer bytes.
        return Encoding.UTF8.GetString(buffer).TrimEnd('\0');
    }

    public static int ParseInt(Tokenizer token)
    {
        // The four bytes are read in stream order, so on a little-endian machine 01 00 00 00 gives
        // 1.
        byte[] bytes = new byte[] { token.Read(), token.Read(), token.Read(), token.Read() };
        return BitConverter.ToInt32(bytes, 0);
    }

    public static string ParseStaticStringExp(Tokenizer token)
    {
        CheckType(token, ExpType.StaticString);
        return ParseCString(token);
    }

    public static int ParseStaticIntExp(Tokenizer token)
    {
        CheckType(token, ExpType.StaticInt);
        return ParseInt(token);
    }

    public static int ParseExtendedId(Tokenizer token, Context ctx)
    {
        CheckType(token, ExpType.ExtendedId);
        return ctx.GetExtendedID();
    }

    public static string ParseFormatStringExp(Tokenizer token, Context ctx)
    {
        CheckType(token, ExpType.FormatString);
        string format = ParseCString(token);

        // Placeholders {0}, {1} and so on are replaced in order; a value containing a later
        // placeholder is itself replaced on later passes.
        var paramList = ParseStringParamList(token, ctx).Select((value, index) =>
        {
            return new { index, value };
        });

        // With format "{0} of {1}" and parameters "3" and "5", the result is "3 of 5".
        foreach (var item in paramList)
        {
            format = format.Replace($"{{{item.index}}}", item.value);
        }
        return format;
    }

    public static string ParseToStringExp(Tokenizer token, Context ctx)
    {
        CheckType(token, ExpType.ToString);
        // Peek picks the dispatcher without consuming; an int result becomes decimal text, so
        // StaticInt 42 gives "42".
        switch ((ExpType)token.Peek())
        {
            case ExpType.StaticString:
            case ExpType.FormatString:
            case ExpType.ToString:
            case ExpType.Lookup:
            case ExpType.GlobalParam:
                return ParseStringExp(token, ctx);

            case ExpType.StaticInt:
            case ExpType.ToInt:
            case ExpType.ExtendedId:
                return ParseIntExp(token, ctx).ToString();
            default:
                throw new Exception("Unkown expression type");
        }
    }

    public static string ParseLookupExp(Tokenizer token, Context ctx)
    {
        CheckType(token, ExpType.Lookup);
        // The input is read before the table, matching the order in which Lookup writes them.
        int input = ParseIntExp(token, ctx);
        var lookupTable = ParseLookupTable(token, ctx);
        // With entries 1→"On" and 2→"Off" and input 3, no key matches, so "Off" is returned.
        if (lookupTable.TryGetValue(input, out string value))
            return value;
        // An unmatched input falls back to the last entry parsed, or to an empty string when the
        // table is empty.
        return lookupTable.Any() ? lookupTable.Last().Value : "";
    }

    public static Dictionary<int, string> ParseLookupTable(Tokenizer token, Context ctx)
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        // Entries are read until a 0 type byte; a repeated key keeps its last value.
        for (var type = token.Peek(); type != 0; type = token.Peek())
        {
            // The value expression precedes its 4-byte key in the stream.
            string value = ParseStringExp(token, ctx);
            int key = ParseInt(token);
            result[key] = value;
        }
        // Consumes the 0 byte that ends the list.
        token.Read();
        return result;
    }

    public static string ParseGlobalParamExp(Tokenizer token, Context ctx)
    {
        CheckType(token, ExpType.GlobalParam);
        // The id is one raw byte following the type byte, not a nested expression.
        byte gpId = token.Read();
        return ctx.GetGlobalParam(gpId);
    }

    public static int ParseToIntExp(Tokenizer token, Context ctx)
    {
        CheckType(token, ExpType.ToInt);
        // StaticInt is accepted here, as in ParseToStringExp.
        switch ((ExpType)token.Peek())
        {
            case ExpType.StaticString:
            case ExpType.FormatString:
            case ExpType.ToString:
            case ExpType.Lookup:
            case ExpType.GlobalParam:
                // String results go through ParseStringToInt, so "0x1F" gives 31 and "abc" gives 0
                // with an error logged.
                return ParseStringToInt(ParseStringExp(token, ctx));

            case ExpType.StaticInt:
            case ExpType.ToInt:
            case ExpType.ExtendedId:
                return ParseIntExp(token, ctx);

            default:
                throw new Exception("Unkown Expression type");
        }

    }

    /// <summary>
    /// Accepts "0x" hexadecimal or decimal text; text that fails to parse is logged and gives 0.
    /// </summary>
    private static int ParseStringToInt(string input)
    {
        if (input.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                // Base 16 accepts the 0x prefix and wraps large values, so "0xFFFFFFFF" gives -1.
                return Convert.ToInt32(input, 16);
            }
            catch (Exception)
            {
                Log.ErrorFormat("Error while parsing the 0x text '{0}' to int", input);
                return 0;
            }
        }

        // A failed TryParse leaves result at 0, so this path also returns 0 after logging.
        if (!Int32.TryParse(input, out int result))
        {
            Log.ErrorFormat("Error while parsing the text '{0}' to int", input);
        }
        return result;

    }

    public static List<string> ParseStringParamList(Tokenizer token, Context ctx)
    {
        List<string> result = new List<string>();
        // Each parameter is parsed as a string expression, so an int-typed parameter throws unless
        // it is wrapped in ToString.
        for (var type = token.Peek(); type != 0; type = token.Peek())
        {
            result.Add(ParseStringExp(token, ctx));
        }
        // Consumes the 0 byte that ends the list, so the caller continues with the next
        // expression.
        token.Read();
        return result;
    }
}
