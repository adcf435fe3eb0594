/*
 * Settable description of one pin: its name, its state, and the resource ids for its label and
 * group label, which keep their card-0 defaults until set.
 */
namespace WendyBaseInterface.WendyRack
{
    public class PinInfo : IPinInfo
    {
        #region fields
        /// <summary>
        /// Resolved from the service locator on construction, so creating a PinInfo needs a
        /// configured locator.
        /// </summary>
        private CommonUIInterfaces.I18n.Ii18nManager i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
        private string _labelId = "lblDigitalInput_0";
        private string _groupLabelId = "lblInputStates_Card_0";

        private string _pin;
        private PinStateEnum _pinState;

        #endregion fields

        #region properties

        public string LabelId
        {
            get { return _labelId; }
            set { _labelId = value; }
        }

        public string Pin
        {
            get { return _pin; }
            set { _pin = value; }
        }

        /// <summary>
        /// None of the setters raise a change notification.
        /// </summary>
        public PinStateEnum PinState
        {
            get { return _pinState; }
            set { _pinState = value; }
        }

        public string GroupLabelId
        {
            get { return _groupLabelId; }
            set { _groupLabelId = value; }
        }
        #endregion properties


    }
}
