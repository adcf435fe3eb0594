namespace ByteSerializer
{
    /// <summary>
    /// Marks a block, command or record whose [IncludeInStream] fields make up its byte layout.
    /// </summary>
    public interface ByteSerializable
    {
    }
}
