/*
 * Wraps a NumericScalarSource so that its live value can be replaced by a test value held in a
 * TestValueManagerInteger. Offset, range, scale, names and unit are delegated to the wrapped
 * source, whose property changes are re-raised here, while the bypass flag, timeout and test value
 * stay on the wrapper. Write pushes those settings into the manager and redirects TestSource and
 * ValueSource to its addresses. Read recovers the settings when the manager's data source equals
 * the inner source. With bypass off, every source points at the inner one again.
 */
using PelraVia.GeneratedCode;
using System;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using BsonParser;
using System.ComponentModel;

namespace DixonProfileModule.ProfileDixon.Speed
{
    public class NumericTestValueScalarSource : NumericScalarSource
    {
        private NumericScalarSource inner;
        private int _testValue;
        private int _timeout;
        private bool _enableTestValueBypass;

        public NumericTestValueScalarSource(NumericScalarSource inner, string name)
            : base(name)
        {
            this.inner = inner;
            // A weak subscription with an empty property name, so every change on the inner source
            // is re-raised here and the inner does not keep this wrapper alive.
            PropertyChangedEventManager.AddHandler(this.inner, inner_PropertyChanged, "");

            // Begins in the same state as the non-bypass branch of Write.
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
            // The settings are copied into the manager only here, so later changes to the flag,
            // timeout or test value wait for the next Write.
            if (EnableTestValueBypass)
            {
                tvm.Datasource = inner.Source;
                // Index 1 selects the test value 1 activate and deactivate functions; any other
                // index selects those of test value 2.
                tvm.Activatefctsource = tvm.Index == 1 ? SpeedDigitalInViewModel._ba_FunctionTestValue1Active : SpeedDigitalInViewModel._ba_FunctionTestValue2Active;
                tvm.Deactivatefctsource = tvm.Index == 1 ? SpeedDigitalInViewModel._ba_FunctionTestValue1Deactive : SpeedDigitalInViewModel._ba_FunctionTestValue2Deactive;
                tvm.Timeout = Timeout;
                tvm.Testvalue = TestValue;
                Source = inner.Source;
                TestSource = tvm.Address.GetValueAddr(1);
                // While bypassed, ValueSource reads _ValueInt32 from the test value status block
                // at the manager's index, and TestSource uses the manager's value address. Source
                // keeps the inner address.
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
        /// Detection relies on the manager's data source equalling the inner source. A match
        /// enables bypass and takes ValueSource from the manager's status block, as Write does;
        /// a mismatch turns the bypass off.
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
        /// TestValue, Timeout and EnableTestValueBypass raise no PropertyChanged; they are only
        /// held for Write and filled by Read.
        /// </summary>
        public int TestValue
        {
            get { return _testValue; }
            set
            {
                _testValue = value;
            }
        }

        public int Timeout
        {
            get { return _timeout; }
            set
            {
                _timeout = value;
               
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
        /// These overrides read and write the inner source directly, so the wrapper and the inner
        /// always report the same configuration. Any notification the inner raises is forwarded by
        /// inner_PropertyChanged.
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
            get { return inner.DecimalPlaces; }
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
    }
}
