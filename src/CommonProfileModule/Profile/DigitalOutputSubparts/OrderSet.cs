/*
 * Holds, for one analysis order, the block addresses and data sources of its peak and phase, plus
 * a phase baseline that is read and written straight through a property of an IOrderAnalysis
 * object picked by a lambda. The constructor stores every input, turns that lambda into a
 * PropertyInfo once, and registers DisplayName with the i18n manager under displayNameId.
 * DisplayName, OrderNameId and PhaseBaseline raise change notifications for bindings; the sources,
 * values and Id are set only by the constructor or derived classes.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Linq.Expressions;
using System.Reflection;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.DigitalOutputSubparts
{
    public class OrderSet : BindableBase
    {
        private PropertyInfo pInfo;
        private IOrderAnalysis feeder;

        public OrderSet(ushort id, string orderNameId, string displayNameId, BlockAddress peakSource, BlockAddress phaseSource, IOrderAnalysis feeder, Expression<Func<IOrderAnalysis, double>> phaseRefProp, BlockDataSource peakValue, BlockDataSource phaseValue)
        {
            this.feeder = feeder;
            PeakSource = peakSource;
            PhaseSource = phaseSource;
            PeakValue = peakValue;
            PhaseValue = phaseValue;
            OrderNameId = orderNameId;
            Id = id;

            // Only a lambda whose body is a direct property access, such as f => f.SomeProperty,
            // gets through; a method call, a field or a converted expression throws
            // ArgumentException.
            LambdaExpression lambda = phaseRefProp;
            if (lambda == null)
                throw new ArgumentNullException(nameof(phaseRefProp));

            MemberExpression memberExpression = null;
            if (lambda.Body.NodeType == ExpressionType.MemberAccess)
                memberExpression = lambda.Body as MemberExpression;

            if ((memberExpression == null) || !(memberExpression.Member is PropertyInfo))
                throw new ArgumentException(nameof(phaseRefProp));

            pInfo = memberExpression.Member as PropertyInfo;

            // DisplayName is not assigned here but bound to displayNameId through the i18n
            // manager, which needs ServiceLocator.Current to be configured before construction.
            ServiceLocator.Current.GetInstance<Ii18nManager>().RegisterPropertyUpdate(this, "CommonProfileModule", displayNameId, t => t.DisplayName);
        }

        private string _displayName;
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName)); ;
            }
        }


        /// <summary>
        /// These setters raise no change notification, unlike DisplayName and OrderNameId.
        /// </summary>
        private BlockAddress _peakSource;
        public BlockAddress PeakSource
        {
            get { return _peakSource; }
            protected set { _peakSource = value;  }
        }

        private BlockAddress _phaseSource;
        public BlockAddress PhaseSource
        {
            get { return _phaseSource; }
            protected set { _phaseSource = value;  }
        }

        /// <summary>
        /// There is no backing field: every get reads the feeder's property via reflection, so
        /// changes made on the feeder directly appear on read but raise no notification here.
        /// </summary>
        public double PhaseBaseline
        {
            get { return (double)pInfo.GetValue(feeder); }
            set
            {
                pInfo.SetValue(feeder, value);
                RaisePropertyChanged(nameof(PhaseBaseline));
            }
        }

        private string _orderNameId;
        public string OrderNameId
        {
            get
            {
                return _orderNameId;
            }
            set
            {
                _orderNameId = value;
                RaisePropertyChanged(nameof(OrderNameId));
            }
        }

        /// <summary>
        /// For channelNr 2 and OrderNameId "H1" this yields "Helper.Phase.2.H1".
        /// </summary>
        public string PhaseAnglePath(int channelNr)
        {
            return $"Helper.Phase.{channelNr}.{OrderNameId}";
        }

        private BlockDataSource _peakValue;
        public BlockDataSource PeakValue
        {
            get { return _peakValue; }
            protected set
            {
                _peakValue = value;
            }
        }

        private BlockDataSource _phaseValue;
        public BlockDataSource PhaseValue
        {
            get { return _phaseValue; }
            protected set
            {
                _phaseValue = value;                
            }
        }

        private ushort _id;

        public ushort Id
        {
            get { return _id; }
            protected set { _id = value; }
        }
    }
}
