/*
 * Walks a byte array forward, where Peek returns the current byte and Read returns it and
 * advances.
 */
namespace CommonDeviceInterface.LogEvent;

public class Tokenizer
{
    private readonly byte[] data;
    private int pos;

    public Tokenizer(byte[] data)
    {
        this.data = data;
    }


    public byte Peek()
    {
        return data[pos];
    }

    /// <summary>
    /// Reading past the end throws IndexOutOfRangeException from the array access.
    /// </summary>
    public byte Read()
    {
        return data[pos++];
    }
}
