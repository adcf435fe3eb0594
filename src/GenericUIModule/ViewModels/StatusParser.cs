/*
 * Turns a nested list of BSON elements into a tree of status display elements. GetStatusTree
 * recurses through nested nodes and builds a StatusNodeElement for each level that holds nodes. It
 * hands each leaf list to one of four virtual factory methods, chosen by the marker keys CID, C,
 * TT or DS. Those factories read optional settings through small protected getters; each getter
 * takes the first element with its key and falls back to a default or null when the key is missing
 * or of an unexpected type. Derived classes supply CreateDataSource, which turns a DS, DS2 or DS3
 * entry into a source, and the kind of that source decides which value element is built.
 */
using System.Collections.Generic;
using System.Linq;
using BsonParser;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// Holds no state beyond two constants, so one instance can parse any number of trees; derived
    /// classes must implement CreateDataSource and may override the four factory methods.
    /// </summary>
    public abstract class StatusParser
    {
        /// <summary>
        /// Returned by GetDecimalPlacesElement when no usable DP entry exists.
        /// </summary>
        private const uint defaultDecimalPlaces = 3;
        /// <summary>
        /// Returned by GetMinimalDecimalPlacesElement when no usable MDP entry exists.
        /// </summary>
        private const uint defaultMinDecimalPlaces = 0;

        /// <summary>
        /// Generates the objects to manage the Status - how it is supposed to be drawn - in form of a tree like structure
        /// </summary>
        /// <param name="name">The key of the structure</param>
        /// <param name="bsonList">The bson-element that should be parsed (in a multitude of bsonlists). Each <see cref="BsonNode"/> creates the necessary children.
        /// All others (<see cref="BsonStringElement"/>, <see cref="BsonInt16Element"/>...) create the leave nodes</param>
        public AbstractStatusElement GetStatusTree(string name, IEnumerable<BSonElement> bsonList)
        {
            // UID is optional on every level; it stays null unless the first element named UID is
            // a BsonUInt16Element, so a UID stored as another integer type is ignored rather than
            // converted.
            ushort? uid = null;

            if (bsonList.FirstOrDefault(x => x.ElementName == "UID") is BsonUInt16Element uidElement)
            {
                uid = uidElement.Value;
            }
            // Nodes take precedence over all leaf markers: a list holding even one BsonNode
            // becomes a group, and its non-node siblings (apart from UID) are not turned into
            // elements.
            if (bsonList.Any(x => x is BsonNode))
            {
                // group element mit evtl. UID
                var groupElement = new StatusNodeElement(name, uid);

                foreach (var m in bsonList)
                {
                    // Each nested node's own ElementName becomes the child's name, so the
                    // resulting tree mirrors the nesting of the BSON document.
                    if (m is BsonNode node)
                    {
                        var res = GetStatusTree(m.ElementName, node.Elements);
                        // Children whose lists match no marker come back null and are dropped, so
                        // a group may end up with no children; the remaining children keep the
                        // input order.
                        if (res is not null)
                        {
                            groupElement.Childern.Add(res);
                        }

                    }
                }

                return groupElement;
            }
            else if (bsonList.Any(x => x.ElementName == "CID"))
            {
                // The markers are tested in the fixed order CID, C, TT, DS, so a list holding both
                // C and DS, for example, becomes a constant element and its DS is never read.
                return this.CreateCommandStatusElement(name, uid, bsonList);
            }
            else if (bsonList.Any(x => x.ElementName == "C"))
            {
                return this.CreateConstantStatusElement(name, uid, bsonList);
            }
            else if (bsonList.Any(x => x.ElementName == "TT"))
            {
                return this.CreateTranslatedTextStatusElement(name, uid, bsonList);
            }
            else if (bsonList.Any(x => x.ElementName == "DS"))
            {
                return this.CreateDataSourceBasedStatusElement(name, uid, bsonList);
            }
            else return null;
        }

        /// <summary>
        /// Creates a data source by parsing a definition bson element
        /// </summary>
        /// <param name="element">The bson element to be parsed</param>
        /// <returns>Returns the data source</returns>
        protected abstract IDataSource CreateDataSource(BSonElement element);

        // supporting parsing functions
        protected uint GetDecimalPlacesElement(IEnumerable<BSonElement> bsonList)
        {
            // Only the first DP entry counts; if it has a non-numeric type such as string, no
            // branch matches and the default of 3 is returned.
            var element = bsonList.FirstOrDefault(x => x.ElementName == "DP");
            if (element is not null)
            {
                if (element is BsonInt8Element sint)
                {
                    return (uint)sint.Value;
                }
                else if (element is BsonUInt8Element usint)
                {
                    return usint.Value;
                }
                else if (element is BsonInt16Element sh)
                {
                    return (uint)sh.Value;
                }
                else if (element is BsonUInt16Element ush)
                {
                    return ush.Value;
                }
                else if (element is BsonInt32Element sii)
                {
                    return (uint)sii.Value;
                }
                else if (element is BsonUInt32Element uii)
                {
                    return uii.Value;
                }
                else if (element is BsonInt64Element sl)
                {
                    return (uint)sl.Value;
                }
                else if (element is BsonUInt64Element ul)
                {
                    return (uint)ul.Value;
                }
                else if (element is BsonFloatElement flt)
                {
                    // Floating-point values are truncated toward zero by the cast, so a DP of 2.7
                    // yields 2.
                    return (uint)flt.Value;
                }
                else if (element is BsonDoubleElement d)
                {
                    return (uint)d.Value;
                }
            }

            return defaultDecimalPlaces; // default is always 3 (=best data precission) 
        }
        protected uint GetMinimalDecimalPlacesElement(IEnumerable<BSonElement> bsonList)
        {
            // Same type handling as GetDecimalPlacesElement, but keyed on MDP with a default of 0;
            // the two values are read independently and not compared with each other here.
            var element = bsonList.FirstOrDefault(x => x.ElementName == "MDP");
            if (element is not null)
            {
                if (element is BsonInt8Element sint)
                {
                    return (uint)sint.Value;
                }
                else if (element is BsonUInt8Element usint)
                {
                    return usint.Value;
                }
                else if (element is BsonInt16Element sh)
                {
                    return (uint)sh.Value;
                }
                else if (element is BsonUInt16Element ush)
                {
                    return ush.Value;
                }
                else if (element is BsonInt32Element sii)
                {
                    return (uint)sii.Value;
                }
                else if (element is BsonUInt32Element uii)
                {
                    return uii.Value;
                }
                else if (element is BsonInt64Element sl)
                {
                    return (uint)sl.Value;
                }
                else if (element is BsonUInt64Element ul)
                {
                    return (uint)ul.Value;
                }
                else if (element is BsonFloatElement flt)
                {
                    return (uint)flt.Value;
                }
                else if (element is BsonDoubleElement d)
                {
                    return (uint)d.Value;
                }
            }

            return defaultMinDecimalPlaces; // default is always 0 (zeros on the right side are removed when drawing)
        }

        protected double? GetScaling(IEnumerable<BSonElement> bsonList)
        {
            // Only float and double are accepted; a missing S or an integer-typed S yields null,
            // so callers can tell "no scaling" apart from a scaling of 1.
            var element = bsonList.FirstOrDefault(x => x.ElementName == "S");
            if (element is not null)
            {
                if (element is BsonFloatElement f)
                {
                    //Scaling factors are defined in ADC2 with up to 6 significant decimal places. Casting these floats directly to a double will result in statements like: ((double)0.0010F) -> 0.0010000000474974513
                    //When the resulting value is rounded with a value of 5 or higher at the end (i.e. (0.546123456789).ToString("F2")) scaling that would be divided by a value with a scaling factor resulting in a value significantly smaller represents the unprecise additional digits at the end of the scaling factor. (In the example above the fractional part would be rounded to 0.55 instead of 0.54)
                    //Casting it to a decimal and then to a double avoids this issue since all 6 significant decimal places are available when casting the base number (0.0010F) (Keeping decimal casting here because removing the decimal casting would most likely reintroduce to bug when reverting this fix)
                    // ReSharper disable RedundantCast
                    var fAsDecimal = (decimal)f.Value;
                    // Converting float to decimal keeps about seven significant digits, so 0.0010F
                    // becomes 0.001m and then the double 0.001, not 0.0010000000474974513.
                    return (double)fAsDecimal;
                    // ReSharper restore RedundantCast
                }
                else if (element is BsonDoubleElement d)
                {
                    return d.Value;
                }
            }
            return null;
        }

        protected double? GetOffset(IEnumerable<BSonElement> bsonList)
        {
            // A float offset is widened to double directly, without the decimal round trip
            // GetScaling uses; any other type, integers included, yields null.
            var element = bsonList.FirstOrDefault(x => x.ElementName == "O");
            if (element is not null)
            {
                if (element is BsonFloatElement f)
                {
                    return f.Value;
                }
                else if (element is BsonDoubleElement d)
                {
                    return d.Value;
                }
            }
            return null;
        }

        protected double? GetTrendingDuration(IEnumerable<BSonElement> bsonList)
        {
            // TD accepts every numeric BSON type, each widened to double; very large 64-bit values
            // are rounded to the nearest representable double.
            var element = bsonList.FirstOrDefault(x => x.ElementName == "TD");
            if (element is not null)
            {
                if (element is BsonFloatElement f)
                {
                    return f.Value;
                }
                else if (element is BsonDoubleElement d)
                {
                    return d.Value;
                }
                else if (element is BsonInt8Element sint)
                {
                    return sint.Value;
                }
                else if (element is BsonInt16Element sh)
                {
                    return sh.Value;
                }
                else if (element is BsonInt32Element sii)
                {
                    return sii.Value;
                }
                else if (element is BsonInt64Element sl)
                {
                    return sl.Value;
                }
                else if (element is BsonUInt8Element usint)
                {
                    return usint.Value;
                }
                else if (element is BsonUInt16Element ush)
                {
                    return ush.Value;
                }
                else if (element is BsonUInt32Element uii)
                {
                    return uii.Value;
                }
                else if (element is BsonUInt64Element ul)
                {
                    return ul.Value;
                }
            }
            // A missing or non-numeric TD gives null, which is passed unchanged to every
            // data-source-based element.
            return null;
        }

        protected bool GetInvert(IEnumerable<BSonElement> bsonList)
        {
            if (bsonList.FirstOrDefault(x => x.ElementName == "I") is BsonBoolElement ie)
            {
                // Indicates it the Data Source value should be inverted before display,
                // for true zed element can be True==On or False==On
                return ie.Value;
            }
            return false;
        }

        protected byte? GetEventID(IEnumerable<BSonElement> bsonList)
        {
            // Only a BsonUInt8Element is accepted; an event id stored as a wider integer yields
            // null.
            if (bsonList.FirstOrDefault(x => x.ElementName == "EVT") is BsonUInt8Element ue)
            {
                return ue.Value;
            }
            return null;
        }

        protected bool GetEventINVI(IEnumerable<BSonElement> bsonList)
        {
            // True only when EVINVI exists, is a bool and holds true; missing or mistyped entries
            // give false.
            return bsonList.FirstOrDefault(x => x.ElementName == "EVINVI") is BsonBoolElement abe && abe.Value;
        }

        protected bool? GetImportantValue(IEnumerable<BSonElement> bsonList)
        {
            // Unlike the other bool getters this keeps three states: it returns null when IV is
            // missing or not a bool, so consumers can distinguish unset from false.
            return bsonList.FirstOrDefault(x => x.ElementName == "IV") is BsonBoolElement abe ? abe.Value : null;
        }

        protected bool GetInvertSource1(IEnumerable<BSonElement> bsonList)
        {
            // IS1, IS2 and IS3 each belong to one of the up to three boolean sources in
            // CreateDataSourceBasedStatusElement; each defaults to false when missing or not a
            // bool.
            if (bsonList.FirstOrDefault(x => x.ElementName == "IS1") is BsonBoolElement abe)
            {
                return abe.Value;
            }
            return false;
        }

        protected bool GetInvertSource2(IEnumerable<BSonElement> bsonList)
        {
            if (bsonList.FirstOrDefault(x => x.ElementName == "IS2") is BsonBoolElement abe)
            {
                return abe.Value;
            }
            return false;
        }

        protected bool GetInvertSource3(IEnumerable<BSonElement> bsonList)
        {
            if (bsonList.FirstOrDefault(x => x.ElementName == "IS3") is BsonBoolElement abe)
            {
                return abe.Value;
            }
            return false;
        }

        protected byte GetLogicFunction(IEnumerable<BSonElement> bsonList)
        {
            // An LF of any type other than UInt8 is ignored, and the default is the LOGIC_OR
            // constant of BoolStatusValueElement.
            if (bsonList.FirstOrDefault(x => x.ElementName == "LF") is BsonUInt8Element ab)
            {
                return ab.Value;
            }
            return BoolStatusValueElement.LOGIC_OR;
        }

        protected bool GetOnlyIfActive(IEnumerable<BSonElement> bsonList)
        {
            // OA defaults to false; the result is passed to every data-source-based element as
            // onlyIfActive.
            if (bsonList.FirstOrDefault(x => x.ElementName == "OA") is BsonBoolElement abe)
            {
                return abe.Value;
            }
            return false;
        }

        protected ushort? GetUnitID(IEnumerable<BSonElement> bsonList)
        {
            // The unit id must be a BsonUInt16Element; anything else gives null, leaving the
            // numeric element's UnitId unset.
            if (bsonList.FirstOrDefault(x => x.ElementName == "U") is BsonUInt16Element b)
            {
                return b.Value;
            }
            return null;
        }

        protected double? GetUnitRangeMin(IEnumerable<BSonElement> bsonList)
        {
            // L and H are read separately and accept double or float; either can be null on its
            // own, and nothing here checks that L is below H.
            var element = bsonList.FirstOrDefault(x => x.ElementName == "L");
            if (element is not null)
            {
                if (element is BsonDoubleElement d)
                {
                    return d.Value;
                }
                else if (element is BsonFloatElement f)
                {
                    return f.Value;
                }
            }
            return null;
        }

        protected double? GetUnitRangeMax(IEnumerable<BSonElement> bsonList)
        {
            var element = bsonList.FirstOrDefault(x => x.ElementName == "H");
            if (element is not null)
            {
                if (element is BsonDoubleElement d)
                {
                    return d.Value;
                }
                else if (element is BsonFloatElement f)
                {
                    return f.Value;
                }
            }
            return null;
        }

        protected virtual AbstractStatusElement CreateCommandStatusElement(string name, ushort? uid, IEnumerable<BSonElement> bsonList)
        {
            // The CID value itself is never read, only its presence; it is checked again so that
            // an override or direct caller without CID gets null.
            if (bsonList.FirstOrDefault(x => x.ElementName == "CID") is not null)
            {
                var evtId = this.GetEventID(bsonList);
                var invi = this.GetEventINVI(bsonList);
                // Event settings come from EVT and EVINVI; when both are absent the id is null and
                // EvtInvisible is false.
                var cmdLine = new CommandStatusValueElement(name, uid)
                {
                    EvtId = evtId,
                    EvtInvisible = invi,
                };
                return cmdLine;
            }
            return null;
        }

        // C; can be BoolStatus, NummericStatus, Text Status
        protected virtual AbstractStatusElement CreateConstantStatusElement(string name, ushort? uid, IEnumerable<BSonElement> bsonList)
        {
            // Both decimal-place values are read for every constant, although only the numeric
            // branches pass them on.
            var decimalPlaces = GetDecimalPlacesElement(bsonList);
            var minimalDecimalPlaces = GetMinimalDecimalPlacesElement(bsonList);

            // Only the first C entry is used, and its BSON type selects the element kind: numeric
            // types give NumericStatusValueElement, string gives text, bool gives a boolean and
            // date-time a date element.
            if (bsonList.FirstOrDefault(x => x.ElementName == "C") is BSonElement e)
            {
                if (e is BsonInt8Element sint)
                {
                    // Each numeric branch passes the raw value plus the runtime type of that value
                    // as a separate argument; unit id and the L/H range are attached here but not
                    // to text, bool or date constants.
                    return new NumericStatusValueElement(name, uid, sint.Value, sint.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonUInt8Element usint)
                {
                    return new NumericStatusValueElement(name, uid, usint.Value, usint.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonInt16Element sh)
                {
                    return new NumericStatusValueElement(name, uid, sh.Value, sh.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonUInt16Element ush)
                {
                    return new NumericStatusValueElement(name, uid, ush.Value, ush.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonInt32Element sii)
                {
                    return new NumericStatusValueElement(name, uid, sii.Value, sii.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonUInt32Element uii)
                {
                    return new NumericStatusValueElement(name, uid, uii.Value, uii.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonInt64Element sl)
                {
                    return new NumericStatusValueElement(name, uid, sl.Value, sl.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonUInt64Element ul)
                {
                    return new NumericStatusValueElement(name, uid, ul.Value, ul.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonFloatElement flt)
                {
                    return new NumericStatusValueElement(name, uid, flt.Value, flt.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonDoubleElement db)
                {
                    return new NumericStatusValueElement(name, uid, db.Value, db.Value.GetType(), decimalPlaces, minimalDecimalPlaces)
                    {
                        UnitId = this.GetUnitID(bsonList),
                        UnitRangeMin = this.GetUnitRangeMin(bsonList),
                        UnitRangeMax = this.GetUnitRangeMax(bsonList),
                    };
                }
                else if (e is BsonStringElement bse)
                {
                    return new TextStatusValueElement(name, uid, bse.Value);
                }
                else if (e is BsonBoolElement bie)
                {
                    // Constant booleans take an event id from EVT, but unlike the data-source case
                    // they take no invert or logic settings.
                    var evtId = this.GetEventID(bsonList);
                    return new BoolStatusValueElement(name, uid, bie.Value)
                    {
                        EvtId = evtId,
                    };
                }
                else if (e is BsonDateTimeElement bdte)
                {
                    return new DateTimeStatusValueElement(name, uid, bdte.Value);
                }
            }

            // A C of any type not handled above gives null, which GetStatusTree drops when it sits
            // inside a group.
            return null;
        }

        // TT --> Text [translated]
        protected virtual AbstractStatusElement CreateTranslatedTextStatusElement(string name, ushort? uid, IEnumerable<BSonElement> bsonList)
        {
            // TT must be a string; it is passed together with the name SharedDictionaries_Widgets
            // and the parameter array rather than as plain display text.
            if (bsonList.FirstOrDefault(x => x.ElementName == "TT") is BsonStringElement bse)
            {
                // The array always has four slots, and TTP0 to TTP3 fill slots 0 to 3 by position;
                // a missing or non-string parameter leaves its slot null, so TTP2 alone gives
                // {null, null, value, null}.
                var formatingObjects = new object[4];
                if (bsonList.FirstOrDefault(x => x.ElementName == "TTP0") is BsonStringElement bse0)
                {
                    formatingObjects[0] = bse0.Value;
                }
                if (bsonList.FirstOrDefault(x => x.ElementName == "TTP1") is BsonStringElement bse1)
                {
                    formatingObjects[1] = bse1.Value;
                }
                if (bsonList.FirstOrDefault(x => x.ElementName == "TTP2") is BsonStringElement bse2)
                {
                    formatingObjects[2] = bse2.Value;
                }
                if (bsonList.FirstOrDefault(x => x.ElementName == "TTP3") is BsonStringElement bse3)
                {
                    formatingObjects[3] = bse3.Value;
                }
                return new TextStatusValueElement(name, uid, "SharedDictionaries_Widgets", bse.Value, formatingObjects);
            }
            return null;
        }

        // DS --> A data source (Device)
        // not bool --> number
        // Trend --> DS[float,double,uint8, uint16, uint32, uint64, int8, int16, int32, int64]
        // Vacuum Trend/Chamber Status --> DS[uint8, uint16, uint32, uint64] && TD
        // Vacuum Trend chamber Pressure opt scaling  --> DS[uint8, uint16, uint32, uint64] && S && O
        // Temperature --> DS[float,double,uint8, uint16, uint32, uint64, int8, int16, int32, int64]
        // bool --> text, cmd
        protected virtual AbstractStatusElement CreateDataSourceBasedStatusElement(string name, ushort? uid, IEnumerable<BSonElement> bsonList)
        {
            // CreateDataSource receives the whole DS element, whatever its type, and may return
            // null, in which case no element is built.
            if (bsonList.FirstOrDefault(x => x.ElementName == "DS") is BSonElement be)
            {
                var src = this.CreateDataSource(be);
                if (src != null)
                {
                    // These three settings are read for every source kind before the kind is
                    // known.
                    var onlyIfActive = this.GetOnlyIfActive(bsonList);
                    var duration = this.GetTrendingDuration(bsonList);
                    var important = this.GetImportantValue(bsonList);

                    // The interface checks run in this order, so a source implementing several of
                    // these interfaces is handled by the first match, numeric first.
                    if (src is INummericDataSource nds)
                    {
                        var scaling = this.GetScaling(bsonList);
                        var offset = this.GetOffset(bsonList);
                        var decimalPlaces = GetDecimalPlacesElement(bsonList);
                        var minimalDecimalPlaces = GetMinimalDecimalPlacesElement(bsonList);
                        // Scaling and offset are passed as null when S or O are absent or have an
                        // unaccepted type.
                        return new NumericStatusValueElement(name, uid, nds, scaling, offset, onlyIfActive, duration, decimalPlaces, minimalDecimalPlaces, important)
                        {
                            UnitId = this.GetUnitID(bsonList),
                            UnitRangeMin = this.GetUnitRangeMin(bsonList),
                            UnitRangeMax = this.GetUnitRangeMax(bsonList)
                        };
                    }
                    else if (src is ITextDataSource tds)
                    {
                        return new TextStatusValueElement(name, uid, tds, onlyIfActive, duration, important);
                    }
                    else if (src is IBooleanDataSource parentDs)
                    {
                        // special case Data Statuses with up to 3 Data Sources
                        IBooleanDataSource secondDS = null;
                        // DS2 and DS3 also go through CreateDataSource; a result that is not a
                        // boolean source becomes null through the as cast instead of throwing.
                        if (bsonList.FirstOrDefault(x => x.ElementName == "DS2") is BSonElement bseDS2)
                        {
                            secondDS = this.CreateDataSource(bseDS2) as IBooleanDataSource;
                        }

                        var bseDS3 = bsonList.FirstOrDefault(x => x.ElementName == "DS3");
                        IBooleanDataSource thirdDS = null;
                        if (bseDS3 is not null)
                        {
                            thirdDS = this.CreateDataSource(bseDS3) as IBooleanDataSource;
                        }

                        // All three invert flags are read even when only two sources are used; IS3
                        // is passed on only by the three-source constructor.
                        var logicFunction = this.GetLogicFunction(bsonList);
                        var invSource1 = this.GetInvertSource1(bsonList);
                        var invSource2 = this.GetInvertSource2(bsonList);
                        var invSource3 = this.GetInvertSource3(bsonList);
                        var invert = this.GetInvert(bsonList);
                        var evt = this.GetEventID(bsonList);

                        // The three-source constructor is chosen by the presence of a DS3 entry,
                        // not by whether that entry produced a boolean source, so thirdDS can be
                        // null here.
                        if (bseDS3 is not null)
                        {
                            return new BoolStatusValueElement(name, uid, parentDs, secondDS, thirdDS, logicFunction, invSource1, invSource2, invSource3, onlyIfActive, duration, invert, evt, important);
                        }
                        return new BoolStatusValueElement(name, uid, parentDs, secondDS, logicFunction, invSource1, invSource2, onlyIfActive, duration, invert, evt, important);
                    }
                    else if (src is ITimeDataDataSource tddDs)
                    {
                        // Time-data sources are checked before plain time sources, so a source
                        // implementing both interfaces becomes a TimeDataStatusValueElement.
                        return new TimeDataStatusValueElement(name, uid, tddDs, onlyIfActive, duration, important);
                    }
                    else if (src is ITimeDataSource tsDs)
                    {
                        return new TimeStatusValueElement(name, uid, tsDs, onlyIfActive, duration, important);
                    }
                    else if (src is IDateTimeDataSource dtDs)
                    {
                        // The date-time element takes no importance flag, so IV is read but not
                        // passed on here.
                        return new DateTimeStatusValueElement(name, uid, dtDs, onlyIfActive, duration);
                    }
                }
            }

            // Reached when DS is missing, when CreateDataSource returns null, or when the source
            // matches none of the six interfaces.
            return null;
        }
    }
}
