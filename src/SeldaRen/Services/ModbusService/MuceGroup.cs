/*
 * Holds a group's numeric Id and its Title as settable properties.
 */
using System;


namespace SeldaRen.Services.ModbusService
{
    public class MuceGroup
    {
        public Int32 Id { get; set; }
        public String Title { get; set; }

        public MuceGroup()
        {
           

        }
    }

}
