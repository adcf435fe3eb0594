/*
 * Builds a multi-item ribbon entry whose Name follows the Name text element of the given status
 * node. It copies the name once at construction and again on each change of that element's Value.
 */
using CommonUIInterface.Ribbon;
using GenericUIModule.ViewModels;
using System.ComponentModel;

namespace MelbeNia.Ribbon
{
    public class WendyDeviceActionRibbonMultiButton : RibbonMultiItem
    {
        #region private

        private readonly TextStatusValueElement nameElement;

        #endregion

        #region constructors

        public WendyDeviceActionRibbonMultiButton(StatusNodeElement deviceActionNode)
        {
            nameElement = deviceActionNode["Name"] as TextStatusValueElement;
            if (nameElement != null)
            {
                // The subscription is weak, and the immediate call sets the initial name.
                PropertyChangedEventManager.AddHandler(nameElement, NameElement_PropertyChanged, "Value");
                NameElement_PropertyChanged(null, null);
            }
        }

        #endregion

        #region private

        private void NameElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Name = nameElement.Value;
        }

        #endregion
    }
}
