namespace QuariLix.Profile
{
    /// <summary>
    /// Value id of a function block address (third part of a BlockAddress): the block's value, 1,
    /// as every function address of block 14 uses it.
    /// </summary>
    public enum GenericBlockAddress : short
    {
        Value = 1
    }
}
