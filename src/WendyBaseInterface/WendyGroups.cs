/*
 * Holds static name strings for the obsolete, card, rack and system Wendy groups.
 */
using System;
namespace WendyBaseInterface
{
    public class WendyGroups
    {
#pragma warning disable 
        public static string Obsolete = "Obsolete";
        public static string CardGroup = "WendyCardGroup";
        public static string RackGroup = "WendyRackGroup";
        public static string System = "WendySystemGroup";
    }
}
