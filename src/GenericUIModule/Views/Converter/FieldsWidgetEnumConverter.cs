/*
 * Picks what a field widget shows for a status node. A text, time or date "Value" child is
 * returned as it is, and so is a numeric one when the node has no "Enum" child. Otherwise the
 * numeric value is matched against the enum entries, and the matching entry's text is returned
 * alone or, when the entry also has a color, together with that color in an EnumIcoAndText.
 * ConvertOrg is a simpler variant that handles only text values and entries that carry a text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using GenericUIModule.ViewModels;

namespace GenericUIModule.Views.Converter
{
    public class EnumIcoAndText
    {
        public String DisplayName { get; set; }

        public String IconOrColor { get; set; }
    }
    public class FieldsWidgetEnumConverter : IMultiValueConverter
    {
        /// <summary>
        /// Differs from Convert: time and date values give null, and only entries with a text
        /// "Text" child can match.
        /// </summary>
        public object ConvertOrg(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(values[0] is StatusNodeElement status ))
            {
                return null;
            }
            if (!(status["Value"] is NumericStatusValueElement valueOfStatus ))
            {
                if (!(status["Value"] is TextStatusValueElement textOfStatus))
                {
                    return null;
                }
                return textOfStatus.Value;
            }

            if (!(status["Enum"] is StatusNodeElement statusEnum))
            {
                return valueOfStatus.Value;
            }

            foreach (var element in statusEnum.Childern.OfType<StatusNodeElement>())
            {
                if (element["Value"] is NumericStatusValueElement valueOfStatusEnum &&
                    element["Text"] is TextStatusValueElement textStatusValueElement)
                {
                    if (valueOfStatusEnum.Value == valueOfStatus.Value)
                    {
                        return textStatusValueElement.Value;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// values[0] must be a status node; anything else gives null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(values[0] is StatusNodeElement status ))
            {
                return null;
            }
            if (!(status["Value"] is NumericStatusValueElement valueOfStatus ))
            {
                if (status["Value"] is TimeStatusValueElement ts)
                {
                    return ts.Value;
                }

                if (status["Value"] is DateTimeStatusValueElement dtElement)
                {
                    return dtElement.Value;
                }

                if (status["Value"] is TextStatusValueElement tsElement)
                {
                    return tsElement.Value;
                }

                return null;
            }

            // Without an enum the raw number is shown.
            if (!(status["Enum"] is StatusNodeElement statusEnum))
            {
                return valueOfStatus.Value;
            }

            // Entries are checked in order; the first with an equal numeric "Value" that also has
            // a "Text" or a "Color" decides the result.
            foreach (var element in statusEnum.Childern.OfType<StatusNodeElement>())
            {
                if (element["Value"] is NumericStatusValueElement valueOfStatusEnum)
                {
                    if (valueOfStatusEnum.Value == valueOfStatus.Value)
                    {
                        var displayname = element["Text"] as TextStatusValueElement;
                        var color = element["Color"] as TextStatusValueElement;
                        object addition = null;

                        if(displayname != null)
                        {
                            addition = displayname.Value;
                        }
                        else if (element["Text"] is NumericStatusValueElement val)
                        {
                            addition = val.Value;
                        }

                        // With a color, both parts go out together; a missing text makes the
                        // interpolation yield an empty DisplayName.
                        if (color != null)
                        {
                            return new EnumIcoAndText()
                            {
                                DisplayName = $"{addition}",
                                IconOrColor = color.Value
                            };
                        }

                        // An entry with neither text nor color does not end the search, so a later
                        // entry with the same value can still match.
                        if(addition != null)
                        {
                            return addition;
                        }
                    }
                }
            }

            // No usable matching entry means nothing is shown.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
