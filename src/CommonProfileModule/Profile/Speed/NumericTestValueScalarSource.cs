/*
 * Wraps a NumericScalarSource so that its value can be replaced by a test value from a
 * TestValueManagerInteger. Offset, scale, range, decimal places, naming, Id and unit are forwarded
 * to the inner source, and the inner source's change notifications are raised again on the
 * wrapper. Write pushes the bypass settings into the manager and redirects TestSource and
 * ValueSource to the manager. Read rebuilds the bypass state from the manager. When the bypass is
 * off, Source, TestSource and ValueSource mirror the inner source.
 */
using System;
using System.ComponentModel;
using System.Linq;

using DravaRia.AtgCommunication;

using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

using BsonParser;


using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed
{
    public class NumericTestValueScalarSource : NumericScalarSource
    {
        private NumericScalarSource inner;
        private int _testValue;
        private int _timeout;
        private bool _enableTestValueBypass;

        /// <summary>
        /// Because Name returns inner.Name, the name argument is used only by the base constructor;
        /// the addresses start as in the non-bypass case.
        /// </summary>
        public NumericTestValueScalarSource(NumericScalarSource inner, string name)
            : base(name)
        {
            this.inner = inner;
            // Weak subscription covering every property of the inner source.
            PropertyChangedEventManager.AddHandler(this.inner, inner_PropertyChanged, "");
            Source = inner.Source;
            TestSource = inner.Source;
            ValueSource = inner.ValueSource;
        }

        private void inner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes inner changes on under the same property name.
            RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// With the bypass on, Index 1 picks the test value 1 activate and deactivate functions,
        /// and any other index picks test value 2; for example, Index 1 points ValueSource at
        /// _ValueInt32 of block (40, 1, 0) and TestSource at the manager's value address 1.
        /// </summary>
        public void Write(TestValueManagerInteger tvm)
        {
            if (EnableTestValueBypass)
            {
                tvm.Datasource = inner.Source;
                tvm.Activatefctsource = tvm.Index == 1 ? SpeedDigitalInViewModel._ba_FunctionTestValue1Active : SpeedDigitalInViewModel._ba_FunctionTestValue2Active;
                tvm.Deactivatefctsource = tvm.Index == 1 ? SpeedDigitalInViewModel._ba_FunctionTestValue1Deactive : SpeedDigitalInViewModel._ba_FunctionTestValue2Deactive;
                tvm.Timeout = Timeout;
                tvm.Testvalue = TestValue;
                Source = inner.Source;
                TestSource = tvm.Address.GetValueAddr(1);
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<TestValueStatus, int>(new BlockAddress(40, tvm.Index, 0), blk => blk._ValueInt32);
            }
            else
            {
                // Nothing is written to the manager; only the local addresses revert to the inner
                // source.
                Source = inner.Source;
                TestSource = inner.Source;
                ValueSource = inner.ValueSource;
            }
        }
        /// <summary>
        /// Enables the bypass exactly when the manager's Datasource equals the inner source and
        /// then takes Timeout and TestValue from the manager; otherwise those two keep their
        /// earlier values and the addresses revert.
        /// </summary>
        public void Read(TestValueManagerInteger tvm)
        {
            if (tvm.Datasource == inner.Source)
            {
                EnableTestValueBypass = true;
                Timeout = tvm.Timeout;
                TestValue = tvm.Testvalue;
                TestSource = tvm.Address.GetValueAddr(1);
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<TestValueStatus, int>(new BlockAddress(40, tvm.Index, 0), blk => blk._ValueInt32);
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
        /// TestValue, Timeout and EnableTestValueBypass have no change notification and take effect
        /// on the manager only through Write.
        /// </summary>
        public int TestValue
        {
            get { return _testValue; }
            set { _testValue = value; }
        }

        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public bool EnableTestValueBypass
        {
            get { return _enableTestValueBypass; }
            set { _enableTestValueBypass = value; }
        }


        #region Delegate

        /// <summary>
        /// Setters write to the inner source, whose change event comes back through
        /// inner_PropertyChanged.
        /// </summary>
        public override double Offset
        {
            get { return inner.Offset; }
            set { inner.Offset = value; }
        }

        public override double RangeMax
        {
            get { return inner.RangeMax; }
            set { inner.RangeMax = value; }
        }

        public override double RangeMin
        {
            get { return inner.RangeMin; }
            set { inner.RangeMin = value; }
        }

        public override double Scale
        {
            get { return inner.Scale; }
            set { inner.Scale = value; }
        }

        public override int DecimalPlaces
        {
            get { return inner.DecimalPlaces; }
            set { inner.DecimalPlaces = value; }
        }

        public override string DisplayName
        {
            get { return inner.DisplayName; }
            set { inner.DisplayName = value; }
        }

        public override string DisplayNameStringId
        {
            get { return inner.DisplayNameStringId; }
            set { inner.DisplayNameStringId = value; }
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
        #endregion Delegate

    }
}
