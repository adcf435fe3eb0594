/*
 * Wraps an ExtendedNumericScalarSource so that its value can be switched to a test value held by a
 * TestValueManagerInteger. Scaling, range, naming and ExtraFunctions are forwarded to the inner
 * source, and the inner source's change notifications are raised again on the wrapper. Write
 * copies the bypass settings into the manager and points TestSource and ValueSource at the
 * manager's addresses. Read does the reverse, treating the bypass as enabled when the manager's
 * data source equals the inner source. With the bypass off, all three addresses fall back to those
 * of the inner source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DravaRia.AtgCommunication;

using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

using BsonParser;


using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed
{
    public class ExtendedNumericTestScalarSource : ExtendedNumericScalarSource
    {
        #region fields
        private ExtendedNumericScalarSource inner;
        private int _timeout;
        private int _testValue;
        private bool _enableTestValueBypass;
        #endregion fields

        /// <summary>
        /// The name goes only to the base constructor, because Name is overridden to return
        /// inner.Name; the addresses start as in the non-bypass case.
        /// </summary>
        public ExtendedNumericTestScalarSource(ExtendedNumericScalarSource inner, string name)
            : base(name)
        {
            this.inner = inner;
            // Weak subscription to every property of the inner source.
            PropertyChangedEventManager.AddHandler(this.inner, inner_PropertyChanged, "");
            Source = inner.Source;
            TestSource = inner.Source;
            ValueSource = inner.ValueSource;
        }

        private void inner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the change under the same name, so bindings on the wrapper see changes
            // made to the delegated properties.
            RaisePropertyChanged(e.PropertyName);
        }


        /// <summary>
        /// With the bypass on, manager Index 1 selects the test value 1 activate and deactivate
        /// functions, and any other index selects those of test value 2; for example, Index 2 also
        /// makes ValueSource read _ValueInt32 from block (40, 2, 0).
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
                // The manager is left untouched here; only this source's addresses revert to the
                // inner source.
                Source = inner.Source;
                TestSource = inner.Source;
                ValueSource = inner.ValueSource;
            }
        }
        /// <summary>
        /// The bypass counts as enabled only when the manager's data source is exactly the inner
        /// source; ValueSource then comes from the manager's status block, as after Write.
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
                // Timeout and TestValue keep whatever they held before.
                EnableTestValueBypass = false;
                Source = inner.Source;
                TestSource = inner.Source;
                ValueSource = inner.ValueSource;
            }
        }

        /// <summary>
        /// Timeout, TestValue and EnableTestValueBypass are plain fields without change
        /// notification; they reach the manager only through Write.
        /// </summary>
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public int TestValue
        {
            get { return _testValue; }
            set { _testValue = value; }
        }

        public bool EnableTestValueBypass
        {
            get { return _enableTestValueBypass; }
            set { _enableTestValueBypass = value; }
        }


        #region Delegate

        /// <summary>
        /// These setters write straight to the inner source, which raises the change that
        /// inner_PropertyChanged passes on.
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

        /// <summary>
        /// Returns the inner source's list, so functions added through the wrapper end up in the
        /// inner source.
        /// </summary>
        public override List<AbstractFunction> ExtraFunctions
        {
            get { return inner.ExtraFunctions; }
        }
        #endregion Delegate
    }

}
