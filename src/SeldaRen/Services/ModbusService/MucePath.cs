namespace SeldaRen.Services.ModbusService
{
    public class MucePath
    {
        public const string GroupsPrefix = "Modbus.UserConfiguration.Groups";
        public const string ModbusFreeAssignChkSum = "Modbus.UserConfiguration.ChkSum";
        public const string ElementsPrefix = "Modbus.UserConfiguration.Elements";

        /// <summary>
        /// Expects the second dot-separated segment to read like "R=2,S=5", giving 2 here and 5
        /// from GetSlotNo. A missing piece or a number that does not fit a byte yields 0, which
        /// cannot be told apart from rack 0.
        /// </summary>
        public static byte GetRackNo(string path)
        {
            string[] cols = path.Split('.');
            if (cols.Length < 2)
                return 0;
            string[] addrs = cols[1].Split(',');
            if (addrs.Length != 2)
                return 0;
            string[] rackSlot = addrs[0].Split('=');
            if (rackSlot.Length != 2)
                return 0;
            byte rack = 0;
            byte.TryParse(rackSlot[1], out rack);
            return rack;
        }

        public static byte GetSlotNo(string path)
        {
            string[] cols = path.Split('.');
            if (cols.Length < 2)
                return 0;
            string[] addrs = cols[1].Split(',');
            if (addrs.Length != 2)
                return 0;
            string[] rackSlot = addrs[1].Split('=');
            if (rackSlot.Length != 2)
                return 0;
            byte slot = 0;
            byte.TryParse(rackSlot[1], out slot);
            return slot;
        }
    }
}
