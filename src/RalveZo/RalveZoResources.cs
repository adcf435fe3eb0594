namespace RalveZo
{
    /// <summary>
    /// Module id of this plug-in's texts and the keys of the texts its views name; the texts
    /// themselves stand in the module's i18n dictionary.
    /// </summary>
    public static class RalveZoResources
    {
        public const string Namespace = "RalveZo";

        public const string lblConfigServiceEnabled = nameof(lblConfigServiceEnabled);
        public const string lblEnabled = nameof(lblEnabled);
        public const string lblGateway = nameof(lblGateway);
        public const string lblIpAddress = nameof(lblIpAddress);
        public const string lblNo = nameof(lblNo);
        public const string lblPrimaryCpCard = nameof(lblPrimaryCpCard);
        public const string lblPrimaryCpCardRackSlot = nameof(lblPrimaryCpCardRackSlot);
        public const string lblSecondaryCpCard = nameof(lblSecondaryCpCard);
        public const string lblSecondaryCpCardRackSlot = nameof(lblSecondaryCpCardRackSlot);
        public const string lblSubnetMask = nameof(lblSubnetMask);
        public const string lblYes = nameof(lblYes);
    }
}
