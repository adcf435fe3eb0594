namespace DixonProfileModule.SwFunctions
{
    /// <summary>
    /// Trigger type written into bytes 4 to 7 of a trigger's parameter key.
    /// </summary>
    public enum DixonFuncTrigger : uint
    {
        ExternalCommand = 1,
    }
}
