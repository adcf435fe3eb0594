namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Positions of a com card in its rack as the rack's GetComCardSlotPosition gives them: the
    /// primary (left) and the secondary (right) com card slot.
    /// </summary>
    public static class ComCardSlotPos
    {
        public const byte Left = 0;
        public const byte Right = 1;
    }
}
