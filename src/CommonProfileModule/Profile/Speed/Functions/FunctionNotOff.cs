using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed.Functions
{
    /// <summary>
    /// Metaklasse für die Funktion "not off" - muss eingeführt werden damit der lesende "not off" registriert wird
    /// </summary>
    public class FunctionNotOff : FunctionOff
    {
        /// <summary>
        /// Reports the output as not switched off. This override is needed so the read side
        /// registers this function as distinct from FunctionOff.
        /// </summary>
        public override bool Function_Not_Off
        {
            get { return true; }
        }
    }
}
