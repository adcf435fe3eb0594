/*
 * Binds one reflected property of a swappable model object as editable text. Value reads the
 * property through PropertyInfo and shows a DateTime in the current culture; the setter parses
 * DateTime text before writing it back. Setting Model moves a PropertyChanged subscription to the
 * new model, so outside changes to that property refresh Value; a culture change refreshes it too.
 * Date text that does not parse is held in _invalidInput, which replaces the model value in Value
 * and makes Validate report it, until a parse succeeds or a new Model is set. Validate adds at
 * most one CheckResult per call and sets ValueIsValid to match.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Events;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// Editor for a string or DateTime property. Validate checks the text against the pattern of
    /// ValidValueValidatorAttribute and its byte length against CardinalityAttribute; a DateTime
    /// text that does not parse in the current culture is reported too.
    /// </summary>
    public class StringValueGetterSetter : AbstractStringValueGetterSetter
    {
        #region private Member

        /// <summary>
        /// Used only to log regex timeouts in Validate.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private PropertyInfo pInfo = null;
        private object model;

        private Ii18nManager _i18nManager = null;
        private IEventAggregator _eventAggregator = null;

        /// <summary>
        /// Set in the constructor only when the attribute is present; Validate calls it with the
        /// current model each time to get the pattern.
        /// </summary>
        private Func<object, string> getValidValueRegex = null;
        /// <summary>
        /// Null when the property has no CardinalityAttribute, which skips the length check.
        /// </summary>
        private CardinalityAttribute _cardinalityAttribute = null;
        private bool _isMultiLine;

        /// <summary>
        /// DateTime text that did not parse; it stays shown until a valid date is entered.
        /// </summary>
        private string _invalidInput = null;
        /// <summary>
        /// Starts true; only Validate and ClearValidation change it.
        /// </summary>
        private bool _valueIsValid = true;

        #endregion

        public StringValueGetterSetter(PropertyInfo pInfo, Ii18nManager i18nManager, IEventAggregator eventAggregator)
        {
            this.pInfo = pInfo;
            // ReadOnlyAttribute decides first, with false when it is absent; a property without a
            // setter is read-only whatever the attribute says.
            IsReadOnly = this.pInfo.GetAttributeValue<ReadOnlyAttribute, bool>(x => x.IsReadOnly, false);
            if (!pInfo.CanWrite)
            {
                IsReadOnly = true;
            }

            _i18nManager = i18nManager;
            // Failures while wiring the culture event are swallowed; the editor then works without
            // it.
            try
            {
                _eventAggregator = eventAggregator;
                _eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            }
            catch
            {
            }

            // Without a ValidValueValidatorAttribute every text is accepted; the pattern may name a
            // model member ("!Name").
            string regexStr = pInfo.GetAttributeValue<ValidValueValidatorAttribute, string>(x => x.TheRegex, null);
            if (regexStr != null)
            {
                // HandleMagicMark turns the attribute text into a function of the model, so the
                // pattern is only worked out in Validate.
                getValidValueRegex = MagicMark.HandleMagicMark(pInfo.DeclaringType, regexStr, regexStr);
            }

            _cardinalityAttribute = pInfo.GetCustomAttribute<CardinalityAttribute>();
            // Without a MultiLineTextAttribute the editor is single-line.
            _isMultiLine = pInfo.GetAttributeValue<MultiLineTextAttribute, bool>(x => x.IsMultiLine, false);
        }

        #region Event Handling

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other properties of the same model are ignored.
            if (pInfo != null && model != null && e.PropertyName == pInfo.Name)
            {
                RaisePropertyChanged("Value");
            }
        }
        #endregion

        private void OnCurrentCultureChanged(string currentCulture)
        {
            // A DateTime is shown in the current culture.
            RaisePropertyChanged("Value");
        }

        #region private methods

        private void AttachModel(INotifyPropertyChanged notifyingModel)
        {
            // An empty property name subscribes to every property; ModelPropertyChanged filters
            // them. The weak event manager keeps an attached model from holding this editor alive.
            PropertyChangedEventManager.AddHandler(notifyingModel, ModelPropertyChanged, string.Empty);
        }

        private void DetachModel(INotifyPropertyChanged notifyingModel)
        {
            PropertyChangedEventManager.RemoveHandler(notifyingModel, ModelPropertyChanged, string.Empty);
        }

        #endregion

        #region IValueGetterSetter

        public override object Model
        {
            get
            {
                return model;
            }
            set
            {
                // The old model is detached before the swap so its changes stop refreshing this
                // editor.
                if (model != null && model is INotifyPropertyChanged)
                {
                    DetachModel(model as INotifyPropertyChanged);
                }

                model = value;
                // Unparsed date text belongs to the old model and is dropped, so Value shows the
                // new model's value.
                _invalidInput = null;

                if (model is INotifyPropertyChanged)
                {
                    AttachModel(model as INotifyPropertyChanged);
                }

                RaisePropertyChanged("Model");

                RaisePropertyChanged("Value");
            }
        }

        public override string Value
        {
            get
            {
                // Pending invalid text wins over the model, so the user keeps seeing what they
                // typed.
                if (_invalidInput != null)
                {
                    return _invalidInput;
                }

                if (model != null && pInfo != null)
                {
                    object value = pInfo.GetValue(model);
                    if (value is DateTime dateTime)
                    {
                        // Formatted with the same culture the setter parses with.
                        return dateTime.ToString(CultureInfo.CurrentCulture);
                    }

                    // A value that is neither a string nor a DateTime is shown as null.
                    return value as string;
                }

                return null;
            }

            set
            {
                // With no model the text is dropped silently and _invalidInput is not set.
                if (model == null || pInfo == null)
                {
                    return;
                }

                if (pInfo.PropertyType == typeof(DateTime))
                {
                    DateTime dateTime;
                    // A null text fails TryParse and is kept as an empty string, so _invalidInput
                    // is non-null and Validate still reports it.
                    if (!DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime))
                    {
                        _invalidInput = value ?? "";
                        // The model is left unchanged; raising Value makes the view show the kept
                        // text.
                        RaisePropertyChanged("Value");
                        return;
                    }

                    _invalidInput = null;
                    pInfo.SetValue(model, dateTime);
                }
                else
                {
                    // Any non-DateTime property receives the text as it is, null included.
                    pInfo.SetValue(model, value);
                }

                RaisePropertyChanged("Value");
            }
        }

        public override bool IsMultiLine
        {
            get => _isMultiLine;
            set => SetProperty(ref _isMultiLine, value, nameof(IsMultiLine));
        }

        public override bool ValueIsValid
        {
            get => _valueIsValid;
            protected set => SetProperty(ref _valueIsValid, value, nameof(ValueIsValid));
        }

        public override void Validate(ObservableCollection<CheckResult> checkResults)
        {
            if (model == null || pInfo == null)
            {
                return;
            }

            CheckResult checkResult = null;
            // Value yields the pending invalid text if there is one, otherwise the model's text;
            // null is checked as an empty string.
            string text = Value ?? "";
            if (_invalidInput != null)
            {
                // The rejected text itself is the message, and the pattern and length checks are
                // skipped.
                checkResult = new CheckResult { Message = _invalidInput };
            }
            else if (getValidValueRegex != null)
            {
                string pattern = getValidValueRegex(model);
                try
                {
                    // The timeout caps matching time for costly patterns, as for passwords.
                    if (!Regex.IsMatch(text, pattern, RegexOptions.None, TimeSpan.FromMilliseconds(5000)))
                    {
                        checkResult = new CheckResult { Message = pattern };
                    }
                }
                catch (RegexMatchTimeoutException ex)
                {
                    Log.Error(ex);
                    // A timeout counts as a failed match and reports the same message.
                    checkResult = new CheckResult { Message = pattern };
                }
            }

            // The length limit counts bytes in the attribute's encoding, e.g. 30 ASCII characters.
            if (checkResult == null && _cardinalityAttribute != null)
            {
                // If the attribute names UTF-8, "ü" counts 2 bytes, so a cardinality of 30 allows
                // 15 of them.
                int byteCount = Encoding.GetEncoding(_cardinalityAttribute.Encoding).GetByteCount(text);
                if (byteCount > _cardinalityAttribute.Cardinality)
                {
                    // Shows the actual and the allowed count, e.g. "32 > 30".
                    checkResult = new CheckResult { Message = String.Format("{0} > {1}", byteCount, _cardinalityAttribute.Cardinality) };
                }
            }

            if (checkResult != null)
            {
                checkResult.PropertyInfos.Add(pInfo);
                checkResults.Add(checkResult);
                // Only this call's outcome counts; an earlier result is overwritten.
                ValueIsValid = false;
            }
            else
            {
                ValueIsValid = true;
            }
        }

        public override void ClearValidation()
        {
            // Only the flag is reset; pending invalid date text stays and fails the next Validate.
            ValueIsValid = true;
        }

        #endregion
    }
}
