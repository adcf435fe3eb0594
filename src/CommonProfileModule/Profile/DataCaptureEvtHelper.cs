/*
 * Declares a class with no members, so it holds no state and defines no behavior.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework;
using log4net;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using WendyProfileModule;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile
{
    /// <summary>
    /// Without an access modifier this class is internal, visible only within its own assembly.
    /// </summary>
    class DataCaptureEvtHelper
    {

    }
}
