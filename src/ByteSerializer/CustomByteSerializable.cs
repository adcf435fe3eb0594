namespace ByteSerializer
{
    /// <summary>
    /// A type that writes and reads its own bytes instead of its [IncludeInStream] fields. The
    /// attribute of the field that holds it is handed in; it is null for the outermost object.
    /// </summary>
    public interface CustomByteSerializable
    {
        int GetByteLength(IncludeInStreamAttribute info);

        byte[] Serialize(IncludeInStreamAttribute info);

        void Deserialize(byte[] input, IncludeInStreamAttribute info);
    }
}
