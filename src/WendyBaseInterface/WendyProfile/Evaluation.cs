/*
 * Describes one evaluation by its byte id, a unit id and a display name that the i18n manager ties
 * to a resource id. DisplayName and Unit_id raise change notifications when set, while
 * EvaluationId and DisplayNameId are fixed at construction.
 */
using System.Runtime.CompilerServices;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.Profile;
using Prism.Commands;
using Prism.Mvvm;
using ByteSerializer;
using System.Diagnostics.CodeAnalysis;

namespace WendyBaseInterface.WendyProfile
{
    /// <summary>
    /// Describes an Evaluation: its Evaluation ID, its localized DisplayName and its unit id.
    /// </summary>
    public class Evaluation : BindableBase
    {
        #region Fields
        private CommonUIInterfaces.I18n.Ii18nManager _i18nManager;
        /// <summary>
        /// No setter exists, so the id is set only by the constructor.
        /// </summary>
        private byte _evaluationId;
        private string _unit_id;
        private string _displayName;
        #endregion

        public Evaluation(string moduleId, string displayNameId, string unit_id, byte evaluationId)
        {
            _evaluationId = evaluationId;
            _i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

            // Registration happens before DisplayNameId is assigned; the manager gets the module
            // id and resource id directly, together with a selector for DisplayName.
            _i18nManager.RegisterPropertyUpdate<Evaluation>(this, moduleId, displayNameId, x => x.DisplayName);
            _unit_id = unit_id;
            DisplayNameId = displayNameId;
        }

        #region Properties

        public byte EvaluationId
        {
            get
            {
                return _evaluationId;
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Get-only, so the resource id stays the one passed to the constructor.
        /// </summary>
        public string DisplayNameId { get; }

        public string Unit_id
        {
            get { return _unit_id; }
            set
            {
                _unit_id = value;
                RaisePropertyChanged();
            }
        }
        #endregion
    }
}
