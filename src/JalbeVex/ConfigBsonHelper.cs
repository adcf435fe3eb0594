namespace JalbeVex
{
    /// <summary>
    /// Where the relay card keeps its configuration: the logic and settings blocks in container 1,
    /// the metadata (status metadata, user defined names) in container 3.
    /// </summary>
    public static class ConfigBsonHelper
    {
        public const ushort ConfigContainerIndex = 0x0001;

        public const ushort MetadataContainerIndex = 0x0003;
    }
}
