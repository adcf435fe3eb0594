/*
 * Wraps a numeric scalar source so that its value can come either from the source itself or from a
 * test value manager. ExtendedNumericScalarSource only adds a list of extra functions.
 * ExtendedNumericTestScalarSource forwards scaling, range, naming and ExtraFunctions to the
 * wrapped instance and re-raises its property changes, keeping only the bypass settings itself.
 * Write copies those settings into a TestValueManagerInteger and switches TestSource and
 * ValueSource to the manager's addresses, and Read restores them from one. With bypass off, both
 * routines point every source back at the inner one.
 */
using PelraVia.GeneratedCode;
using System;
using System.Collections.Generic;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using BsonParser;
using System.ComponentModel;

namespace DixonProfileModule.ProfileDixon.Speed
{
  

    public class ExtendedNumericScalarSource : NumericScalarSource
    {

        /// <summary>
        /// Created empty for each instance and never reassigned; callers add to the list returned
        /// by ExtraFunctions.
        /// </summary>
        private List<AbstractFunction> _extraFunctions = new List<AbstractFunction>();

        public ExtendedNumericScalarSource(string name, string moduleId, string displayNameStringId)
            : base(name, moduleId, displayNameStringId)
        { }

        public ExtendedNumericScalarSource(string name)
            : base(name)
        { }

        /// <summary>
        /// ExtendedNumericTestScalarSource overrides this to return the inner source's list instead
        /// of its own.
        /// </summary>
        public virtual List<AbstractFunction> ExtraFunctions
        {
            get { return _extraFunctions; }
        }
    }

    public class ExtendedNumericTestScalarSource : ExtendedNumericScalarSource
    {
        private ExtendedNumericScalarSource inner;
        private int _timeout;
        private int _testValue;
        private bool _enableTestValueBypass;

        public ExtendedNumericTestScalarSource(ExtendedNumericScalarSource inner, string name)
            : base(name)
        {
            this.inner = inner;
            // A weak subscription to every property of the inner source (empty name), so the inner
            // does not keep the wrapper alive. Each change is re-raised under the same property
            // name.
            PropertyChangedEventManager.AddHandler(this.inner, inner_PropertyChanged, "");

            // Starts in the non-bypass state, with all three sources equal to the inner's until
            // Write or Read changes them.
            Source = inner.Source;
            TestSource = inner.Source;
            ValueSource = inner.ValueSource;
        }

        private void inner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        public void Write(TestValueManagerInteger tvm)
        {
            // The settings reach the manager only here. Later changes to EnableTestValueBypass,
            // Timeout or TestValue have no effect on it until the next Write.
            if (EnableTestValueBypass)
            {
                tvm.Datasource = inner.Source;
                // Index 1 selects the activate and deactivate functions of test value 1; any other
                // index selects those of test value 2.
                tvm.Activatefctsource = tvm.Index == 1 ? SpeedDigitalInViewModel._ba_FunctionTestValue1Active : SpeedDigitalInViewModel._ba_FunctionTestValue2Active;
                tvm.Deactivatefctsource = tvm.Index == 1 ? SpeedDigitalInViewModel._ba_FunctionTestValue1Deactive : SpeedDigitalInViewModel._ba_FunctionTestValue2Deactive;
                tvm.Timeout = Timeout;
                tvm.Testvalue = TestValue;
                Source = inner.Source;
                // While bypassed, TestSource points at the manager's value address and ValueSource
                // reads _ValueInt32 from the test value status block at the manager's index.
                // Source stays on the inner address.
                TestSource = tvm.Address.GetValueAddr(1);
                ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<TestValueStatus, int>(new BlockAddress(40, tvm.Index, 0), p => p._ValueInt32);
            }
            else
            {
                Source = inner.Source;
                TestSource = inner.Source;
                ValueSource = inner.ValueSource;
            }
        }

        /// <summary>
        /// Bypass counts as configured only when the manager's data source equals the inner source.
        /// Then ValueSource comes from the manager's status block, as after Write; otherwise the
        /// bypass is turned off.
        /// </summary>
        public void Read(TestValueManagerInteger tvm)
        {
            if (tvm.Datasource == inner.Source)
            {
                EnableTestValueBypass = true;
                Timeout = tvm.Timeout;
                TestValue = tvm.Testvalue;
                TestSource = tvm.Address.GetValueAddr(1);
                ValueSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<TestValueStatus, int>(new BlockAddress(40, tvm.Index, 0), p => p._ValueInt32);
            }
            else
            {
                EnableTestValueBypass = false;
                Source = inner.Source;
                TestSource = inner.Source;
                ValueSource = inner.ValueSource;
            }
        }

        /// <summary>
        /// Timeout, TestValue and EnableTestValueBypass raise no PropertyChanged; Write consumes
        /// them and Read sets them.
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            set
            {
                _timeout = value;
            }
        }

        public int TestValue
        {
            get { return _testValue; }
            set
            {
                _testValue = value;
            }
        }

        public bool EnableTestValueBypass
        {
            get { return _enableTestValueBypass; }
            set
            {
                _enableTestValueBypass = value;
            }
        }

        /// <summary>
        /// Offset, ranges, scale, decimals, names, Id and unit all live on the inner source, and
        /// the setters here change the inner. Any notification the inner raises reaches this
        /// wrapper's listeners through inner_PropertyChanged.
        /// </summary>
        public override double Offset
        {
            get
            { return inner.Offset; }
            set
            {
                inner.Offset = value;
            }
        }

        public override double RangeMax
        {
            get
            { return inner.RangeMax; }
            set
            {
                inner.RangeMax = value;
            }
        }

        public override double RangeMin
        {
            get
            { return inner.RangeMin; }
            set
            {
                inner.RangeMin = value;
            }
        }

        public override double Scale
        {
            get
            { return inner.Scale; }
            set
            {
                inner.Scale = value;
            }
        }

        public override int DecimalPlaces
        {
            get
            { return inner.DecimalPlaces; }
            set { inner.DecimalPlaces = value; }
        }

        public override string DisplayName
        {
            get
            {
                return inner.DisplayName;
            }
            set
            {
                inner.DisplayName = value;
            }
        }

        public override string DisplayNameStringId
        {
            get
            {
                return inner.DisplayNameStringId;
            }
            set
            {
                inner.DisplayNameStringId = value;
            }
        }

        public override ushort Id
        {
            get { return inner.Id; }
            set { inner.Id = value; }
        }

        public override bool IsDecimalPlacesSet
        {
            get { return inner.IsDecimalPlacesSet; }
        }

        public override string Name
        {
            get { return inner.Name; }
        }

        public override string Unit
        {
            get { return inner.Unit; }
        }

        public override string UnitId
        {
            get { return inner.UnitId; }
            set { inner.UnitId = value; }
        }

        /// <summary>
        /// Returns the inner's list, so functions added through the wrapper are stored on the inner
        /// source.
        /// </summary>
        public override List<AbstractFunction> ExtraFunctions
        {
            get
            {
                return inner.ExtraFunctions;
            }
        }
    }
}
