/*
 * Digital-input view model for the dual monitor profile. It ties the two key functions to their
 * inputs when constructed and reports whether external blocking is configured.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonUIInterface.I18n;
using CommonUIInterface.Wizard;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;
using WendyProfil = WendyBaseInterface.WendyProfil;

namespace CommonProfileModule.Profile
{
    public class WendyDigitalInViewModel : AbstractDigitalInViewModel
    {

        public WendyDigitalInViewModel()
        {
            // Passes the UseDin1 flag of the key-1 function and the UseDin2 flag of the key-2
            // function to UpdateKeyFunction. Both objects are read after the base constructor has
            // run.
            UpdateKeyFunction(_Key1Fct.UseDin1, _Key2Fct.UseDin2);
        }
        

        public override bool IsExternalBlockingSelected(int channelNo)
        {
            // channelNo is not used, so every channel gets the same answer. The result is true
            // when an external blocking function exists and any of its five input flags is set,
            // and false when ExternBlockingFct is null.
            return ExternBlockingFct != null && ( ExternBlockingFct.UseDin1 || ExternBlockingFct.UseDin2 || ExternBlockingFct.UseDin3 || ExternBlockingFct.UseDin4 || ExternBlockingFct.UseDin5 );
        }
    }
}
