/*
 * These tests cover four helpers: StandartConversion's scaled raw-to-engineering conversion and
 * its one-argument forms for flags and times, and CheckResult.GetWorst's ranking of check levels.
 * They also cover ChangeDetector's comparison of tracked properties against a snapshot, and
 * MagicMark's binding of "!"-prefixed names to members. The change-detector tests register
 * properties with Add, take the snapshot with SetOriginals, and only then change the model. The
 * nested Model is shared by the detector and MagicMark tests.
 */
using System;
using System.ComponentModel;
using CommonDAVFramework.Helper;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.DAVFramework
{
    /// <summary>
    /// Raw/engineering conversion, check levels, change detection and "!" member binding of
    /// CommonDAVFramework.
    /// </summary>
    [TestClass]
    public class DAVFrameworkTests
    {
        [TestMethod]
        public void StandartConversion_RawToEngineeringAndBack()
        {
            // A temperature register: 0.1 degree per digit, -40 degree offset.
            float engineering = StandartConversion.Convert<float>((short)250, 0.1, -40, false);
            // The tolerance is needed because 0.1 has no exact binary form, so the product is not
            // exactly 25.
            Assert.AreEqual(-15f, engineering, 1e-5f);
            Assert.AreEqual((short)250, StandartConversion.Convert<short>(engineering, 0.1, -40, true));

            // 25.3 / 0.1 is 252.99999... in binary; the raw value is rounded, not cut.
            Assert.AreEqual((short)253, StandartConversion.Convert<short>(25.3f, 0.1, 0, true));
        }

        [TestMethod]
        public void StandartConversion_FlagsAndTimesOfTheGeneratedBlocks()
        {
            // The generated blocks call the one-argument forms on their raw fields.
            byte rawFlag = 2;
            // A raw flag of 2 reads as true, so the check is not for exactly 1.
            Assert.IsTrue(rawFlag.Convert<bool>());
            Assert.AreEqual((byte)1, true.Convert<byte>());
            Assert.AreEqual(0.0, false.Convert<double>());

            var time = new DateTime(2020, 2, 29, 12, 30, 15);
            // The expected count is seconds since the Unix epoch, with the wall-clock time taken
            // as UTC and no zone shift; the leap day exercises the day arithmetic.
            int seconds = time.Convert<int>();
            Assert.AreEqual(1582979415, seconds);
            // Converting the seconds back must give a DateTime equal to the one that was
            // converted.
            Assert.AreEqual(time, seconds.Convert<DateTime>());
        }

        [TestMethod]
        public void CheckResult_GetWorst_ErrorBeforeWarnBeforeTheRest()
        {
            // Error wins over Warn and Ok whatever its position in the arguments.
            Assert.AreEqual(CheckLevel.Error, CheckResult.GetWorst(CheckLevel.Warn, CheckLevel.Error, CheckLevel.Ok));
            // Unknown ranks below Warn.
            Assert.AreEqual(CheckLevel.Warn, CheckResult.GetWorst(CheckLevel.Ok, CheckLevel.Warn, CheckLevel.Unknown));
            // A lone Unknown, and no arguments at all, both come out as Ok.
            Assert.AreEqual(CheckLevel.Ok, CheckResult.GetWorst(CheckLevel.Unknown));
            Assert.AreEqual(CheckLevel.Ok, CheckResult.GetWorst());
        }

        [TestMethod]
        public void ChangeDetector_FlagsChangesAgainstTheOriginalsAndClearsOnRevert()
        {
            var model = new Model { Name = "a", Count = 1 };
            // The detector watches this model; only the properties named through Add are compared.
            var detector = new ChangeDetector<Model>(model);
            detector.Add(x => x.Name);
            detector.Add(x => x.Count);
            bool? reported = null;
            // The callback receives each new HasChanges value; the asserts below read it after the
            // first change and after the revert.
            detector.SetHasChanges = x => reported = x;
            // SetOriginals runs after both Add calls, so the original values of Name and Count are
            // both recorded.
            detector.SetOriginals();

            // Untracked raises PropertyChanged but was never added, so it cannot set HasChanges.
            model.Untracked = "x";
            Assert.IsFalse(detector.HasChanges);

            model.Count = 2;
            Assert.IsTrue(detector.HasChanges);
            Assert.AreEqual(true, reported);

            // Each property is compared with its own original. Count returning to 1 does not clear
            // the flag while Name still differs.
            model.Name = "b";
            model.Count = 1;
            Assert.IsTrue(detector.HasChanges, "Name still differs");

            model.Name = "a";
            Assert.IsFalse(detector.HasChanges);
            Assert.AreEqual(false, reported);
        }

        [TestMethod]
        public void ChangeDetector_ClearingAValueIsAChange()
        {
            var model = new Model { Name = "a" };
            var detector = new ChangeDetector<Model>(model);
            detector.Add(x => x.Name);
            detector.SetOriginals();

            // Null against the original "a" counts as a change; setting "a" again clears it.
            model.Name = null;
            Assert.IsTrue(detector.HasChanges);

            model.Name = "a";
            Assert.IsFalse(detector.HasChanges);
        }

        [TestMethod]
        public void MagicMark_BindsMethodsAndPropertiesNamedAfterTheMark()
        {
            var model = new Model { Name = "7", Count = 3 };

            // With "!" the name binds to a member of that name, here a private method, and the
            // result is a function applied to the instance.
            Assert.AreEqual("visible", MagicMark.HandleMagicMark<string>(typeof(Model), "!VisibleText")(model));
            // The bound string property "7" comes back converted to the int 7.
            Assert.AreEqual(7, MagicMark.HandleMagicMark<int>(typeof(Model), "!Name")(model));
            // Without the "!" mark no member is bound, and the given default 5 is returned.
            Assert.AreEqual(5, MagicMark.HandleMagicMark(typeof(Model), "Name", 5)(model));
            // A "!" name with no matching member also falls back to the default.
            Assert.AreEqual(5, MagicMark.HandleMagicMark(typeof(Model), "!Missing", 5)(model));
        }

        /// <summary>
        /// Every setter raises PropertyChanged with its property's name. VisibleText is private and
        /// is reached only through MagicMark.
        /// </summary>
        public class Model : INotifyPropertyChanged
        {
            private string _name;
            private int _count;
            private string _untracked;

            public event PropertyChangedEventHandler PropertyChanged;

            public string Name { get => _name; set { _name = value; Raise(nameof(Name)); } }

            public int Count { get => _count; set { _count = value; Raise(nameof(Count)); } }

            public string Untracked { get => _untracked; set { _untracked = value; Raise(nameof(Untracked)); } }

            private string VisibleText() => "visible";

            private void Raise(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
