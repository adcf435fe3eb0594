/*
 * Describes one analysis order for the digital-output profile: where its peak and phase come from
 * as block addresses and data sources, its id, its name id and a localized display name. Its phase
 * baseline is not stored here. It reads and writes a double property on the shared IOrderAnalysis
 * object, chosen by the constructor's lambda and reached through reflection. The constructor
 * stores the plain values first, then resolves that property, then registers the display name for
 * i18n updates.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Interfaces;
using Prism.Mvvm;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts {
    public class OrderSet : BindableBase {
        /// <summary>
        /// Property of feeder taken from the constructor's lambda; every PhaseBaseline get and set
        /// goes through it.
        /// </summary>
        private readonly PropertyInfo pInfo;
        private readonly IOrderAnalysis feeder;
        private string _displayName;
        private BlockAddress _peakSource;
        private BlockAddress _phaseSource;
        private string _orderNameId;
        private BlockDataSource _peakValue;
        private BlockDataSource _phaseValue;
        private ushort _id;

        public OrderSet(
            ushort id, 
            string orderNameId,
            string displayNameId,
            BlockAddress peakSource,
            BlockAddress phaseSource,
            IOrderAnalysis feeder,
            Expression<Func<IOrderAnalysis, double>> phaseRefProp,
            BlockDataSource peakValue,
            BlockDataSource phaseValue) {
            this.feeder = feeder;
            PeakSource = peakSource;
            PhaseSource = phaseSource;
            PeakValue = peakValue;
            PhaseValue = phaseValue;
            OrderNameId = orderNameId;
            Id = id;

            // An Expression<Func<...>> is always a LambdaExpression, so this is null only when
            // phaseRefProp itself is null, after the fields above are already set.
            var lmdExpr = phaseRefProp as LambdaExpression;

            if (lmdExpr == null) { 
                throw new ArgumentNullException("phaseRefProp");
            }

            MemberExpression pExp = null;

            // Only a plain member access such as x => x.Prop passes; a method call or computed
            // body leaves pExp null, and a field member is rejected below.
            if (lmdExpr.Body.NodeType == ExpressionType.MemberAccess) {
                pExp = lmdExpr.Body as MemberExpression;
            }

            if (pExp == null || !(pExp.Member is PropertyInfo)) {
                throw new ArgumentException("phaseRefProp");
            }

            pInfo = pExp.Member as PropertyInfo;

            // DisplayName is tied to displayNameId in the i18n manager; nothing else in this class
            // assigns it.
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate(this, 
                "DixonProfileModule", displayNameId, x => x.DisplayName);
        }

        public string DisplayName {
            get { return _displayName; }
            set {
                _displayName = value;
                RaisePropertyChanged();
            }
        }

        public BlockAddress PeakSource {
            get { return _peakSource; }
            protected set { _peakSource = value; }
        }

        public BlockAddress PhaseSource {
            get { return _phaseSource; }
            protected set { _phaseSource = value; }
        }

        public double PhaseBaseline {
            // The lambda returns double straight from a property access, so the boxed value
            // unboxes as double.
            get { return (double) pInfo.GetValue(feeder); }
            set {
                pInfo.SetValue(feeder, value);
                RaisePropertyChanged();
            }
        }

        public string OrderNameId {
            get { return _orderNameId; }
            set { _orderNameId = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// For channel 3 and OrderNameId "H2" this returns "Helper.Phase.3.H2".
        /// </summary>
        public string PhaseAnglePath(int channelNr) {
            return "Helper.Phase." + channelNr + "." +
                   OrderNameId;
        }

        public BlockDataSource PeakValue {
            get { return _peakValue; }
            protected set { _peakValue = value; }
        }

        public BlockDataSource PhaseValue {
            get { return _phaseValue; }
            protected set { _phaseValue = value; }
        }

        public ushort Id {
            get { return _id; }
            protected set { _id = value; }
        }
    }
}
