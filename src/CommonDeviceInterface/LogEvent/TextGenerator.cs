/*
 * Builds a prefix-encoded byte stream describing a text expression: each node starts with one
 * ExpType byte followed by its operands, so nodes nest by plain concatenation. Strings are UTF-8
 * with a zero terminator, and integers are BitConverter's four bytes. Variable-length lists, such
 * as format parameters and lookup entries, end with an extra zero byte. Results are lazy LINQ
 * sequences, so nothing is encoded until they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommonDeviceInterface.LogEvent;

public static class TextGenerator
{
    private static IEnumerable<byte> ExpressionType(ExpType input)
    {
        yield return ((byte)input);
    }

    private static IEnumerable<byte> Int(int input)
    {
        // BitConverter follows host byte order; on a little-endian machine 1 becomes 01 00 00 00.
        return BitConverter.GetBytes(input);
    }

    private static IEnumerable<byte> CString(string input)
    {
        foreach (var b in Encoding.UTF8.GetBytes(input))
            yield return b;
        yield return 0;
    }

    public static IEnumerable<byte> StaticString(this string input)
    {
        return ExpressionType(ExpType.StaticString).Concat(CString(input));
    }

    public static IEnumerable<byte> StaticInt(int input)
    {
        return ExpressionType(ExpType.StaticInt).Concat(Int(input));
    }

    public static IEnumerable<byte> FormatString(this string format, params IEnumerable<byte>[] parameters)
    {
        // The layout is the type byte, the format text and its terminator, each parameter
        // expression in order, and then a zero that closes the list.
        return ExpressionType(ExpType.FormatString).Concat(CString(format)).Concat(parameters.SelectMany(x => x)).Append((byte)0);
    }

    public static IEnumerable<byte> ToString(IEnumerable<byte> exp)
    {
        return ExpressionType(ExpType.ToString).Concat(exp);
    }

    public static IEnumerable<byte> ToInt(this IEnumerable<byte> exp)
    {
        return ExpressionType(ExpType.ToInt).Concat(exp);
    }

    public static IEnumerable<byte> Lookup(this IEnumerable<byte> intExp, Dictionary<int, IEnumerable<byte>> lookup)
    {
        // Each entry writes its value expression first and then its 4-byte key, in dictionary
        // enumeration order; a final zero ends the entries.
        return ExpressionType(ExpType.Lookup).Concat(intExp).Concat(lookup.SelectMany(x => x.Value.Concat(Int(x.Key)))).Append((byte)0);
    }

    public static IEnumerable<byte> GlobalParam(byte gpId)
    {
        return ExpressionType(ExpType.GlobalParam).Append(gpId);
    }

    public static IEnumerable<byte> ExtendedId()
    {
        return ExpressionType(ExpType.ExtendedId);
    }
}
