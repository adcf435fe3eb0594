namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    /// <summary>
    /// Function codes that the speed limit functions write to "Function.C" of the status
    /// metadata (greater than 1/2, less than 3/4 and less than without zero 7 are written as
    /// numbers).
    /// </summary>
    public enum eFunctions
    {
        Dixon_Window_Inside_Hys = 5,
        Dixon_Window_Inside_Hys_Latch = 6,
        Dixon_Normal = 8,
        Dixon_Inverse = 9,
        Dixon_Window_Outside_Hys = 10,
        Dixon_Window_Outside_Hys_Latch = 11,
    }
}
