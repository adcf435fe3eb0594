/*
 * Adds a choice of 0-P, P-P or RMS evaluation to the absolute shaft vibration view model, plus six
 * extra micrometre scalar sources for P-P and RMS, one combined and one per channel for each.
 * Setting SelectedEvaluation rebuilds ScalarSources so that its first entry is the combined source
 * for that evaluation, and selects that entry in the simulation manager. The constructor builds
 * the evaluations before the change detector, so the default 0-P selection is recorded as the
 * original. The selected evaluation's id is written to and read back from the BasisInfo block.
 * MRangeMax scales the peak-to-peak device range to the chosen evaluation.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BrinoLia.ProfileDixon.AbsoluteShaftVibration
{
    [I18N("BrinoLia")]
    public class Dixon2AbsoluteShaftVibrationMeasurementViewModel : AbsoluteShaftVibrationMeasurementViewModel
    {
        /// <summary>
        /// Combined (Me_Ch_C) and per-channel P-P and RMS sources, created in InitScalarSources.
        /// UpdateMeasuringRange gives them the same limits the base receives.
        /// </summary>
        private NumericScalarSource _scalarDisplacementPP;
        private NumericScalarSource _scalarDisplacementPPCh1;
        private NumericScalarSource _scalarDisplacementPPCh2;
        private NumericScalarSource _scalarDisplacementRMS;
        private NumericScalarSource _scalarDisplacementRMSCh1;
        private NumericScalarSource _scalarDisplacementRMSCh2;

        /// <summary>
        /// Evaluation options created in InitEvaluations. UpdateScalarSource and MRangeMax compare
        /// SelectedEvaluation against them with == to choose a source list and a range scaling.
        /// </summary>
        protected Evaluation _displacement0P;
        protected Evaluation _displacementPP;
        protected Evaluation _displacementRMS;
        private Evaluation _selectedEvaluation;

        public Dixon2AbsoluteShaftVibrationMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
            : base(feeder1, feeder2)
        {
            // InitEvaluations must come first so the change detector snapshots an evaluation that
            // is already selected rather than an empty one.
            InitEvaluations();
            InitChangeDetector();
        }

        protected override void InitChangeDetector()
        {
            base.InitChangeDetector();
            // Adds the evaluation to the tracked properties, then SetOriginals records the current
            // values, here the default 0-P, as the unchanged baseline.
            _changeDetector.Add(x => x.SelectedEvaluation);
            _changeDetector.SetOriginals();
        }

        protected override void InitScalarSources()
        {
            base.InitScalarSources();
            // Each source takes the next id in creation order, so these six get ids 4 through 9
            // (PP, PPCh1, PPCh2, RMS, RMSCh1, RMSCh2). Reordering the blocks below changes their
            // ids.
            ushort idCounter = 4;

            // Displacement P-P

            SimulationModeItem simDisplacementPP = SimManager.createNewItem(SimChannelType.Me_Ch_C, "lblDisplacementPP", "unit_micrometer", new BlockAddress(0x13, 0x01, 0x05));
            // The combined P-P source sits on the Me_Ch_C channel. UpdateScalarSource deselects
            // and reselects sources on this channel when the evaluation changes.
            _scalarDisplacementPP = new NumericScalarSource(
                "Displacement P-P", "BrinoLia", "lblDisplacementPP")
            {
                ValueSource = GetSimulationModeValueSource(simDisplacementPP),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = simDisplacementPP.getBlock(),
                Id = idCounter++
            };

            SimulationModeItem simDisplacementPPCh1 = SimManager.createNewItem(SimChannelType.Me_Ch_1, "lblDisplacementPPCh1", "unit_micrometer", new BlockAddress(0x03, 0x01, 0x02));
            // Per-channel sources use the extended type so they can carry MetaDataGuiPath,
            // pointing channel 1 sources at GUI.Channels.1 and channel 2 sources at
            // GUI.Channels.2.
            _scalarDisplacementPPCh1 = new NumericScalarSourceExtended(
                "Displacement P-P Channel 1", "BrinoLia", "lblDisplacementPPCh1")
            {
                MetaDataGuiPath = "GUI.Channels.1",
                ValueSource = GetSimulationModeValueSource(simDisplacementPPCh1),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = simDisplacementPPCh1.getBlock(),
                Id = idCounter++
            };

            SimulationModeItem simDisplacementPPCh2 = SimManager.createNewItem(SimChannelType.Me_Ch_2, "lblDisplacementPPCh2", "unit_micrometer", new BlockAddress(0x03, 0x02, 0x02));
            _scalarDisplacementPPCh2 = new NumericScalarSourceExtended(
                "Displacement P-P Channel 2", "BrinoLia", "lblDisplacementPPCh2")
            {
                MetaDataGuiPath = "GUI.Channels.2",
                ValueSource = GetSimulationModeValueSource(simDisplacementPPCh2),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = simDisplacementPPCh2.getBlock(),
                Id = idCounter++
            };

            // Displacement RMS

            SimulationModeItem simDisplacementRMS = SimManager.createNewItem(SimChannelType.Me_Ch_C, "lblDisplacementRMS", "unit_micrometer", new BlockAddress(0x13, 0x01, 0x06));
            // The combined RMS source also sits on Me_Ch_C and is placed first in the list only
            // while RMS is the selected evaluation.
            _scalarDisplacementRMS = new NumericScalarSource(
                "Displacement RMS", "BrinoLia", "lblDisplacementRMS")
            {
                ValueSource = GetSimulationModeValueSource(simDisplacementRMS),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = simDisplacementRMS.getBlock(),
                Id = idCounter++
            };

            SimulationModeItem simDisplacementRMSCh1 = SimManager.createNewItem(SimChannelType.Me_Ch_1, "lblDisplacementRMSCh1", "unit_micrometer", new BlockAddress(0x03, 0x01, 0x03));
            _scalarDisplacementRMSCh1 = new NumericScalarSourceExtended(
                "Displacement RMS Channel 1", "BrinoLia", "lblDisplacementRMSCh1")
            {
                MetaDataGuiPath = "GUI.Channels.1",
                ValueSource = GetSimulationModeValueSource(simDisplacementRMSCh1),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = simDisplacementRMSCh1.getBlock(),
                Id = idCounter++
            };

            SimulationModeItem simDisplacementRMSCh2 = SimManager.createNewItem(SimChannelType.Me_Ch_2, "lblDisplacementRMSCh2", "unit_micrometer", new BlockAddress(0x03, 0x02, 0x03));
            _scalarDisplacementRMSCh2 = new NumericScalarSourceExtended(
                "Displacement RMS Channel 2", "BrinoLia", "lblDisplacementRMSCh2")
            {
                MetaDataGuiPath = "GUI.Channels.2",
                ValueSource = GetSimulationModeValueSource(simDisplacementRMSCh2),
                UnitId = "unit_micrometer",
                RangeMin = 0,
                Source = simDisplacementRMSCh2.getBlock(),
                Id = idCounter++
            };
            // Rebuilds the list now that every source it refers to exists.
            UpdateScalarSource();
        }

        protected void UpdateScalarSource()
        {
            // Clears whichever combined source was selected before, so that after the switch only
            // the new evaluation's combined source is selected on Me_Ch_C.
            SimManager.deSelectSelectedSourcesOfChannel(SimChannelType.Me_Ch_C);
            if (SelectedEvaluation == _displacement0P)
            {
                // All three lists hold the same eight entries in the same order except the first,
                // which is the combined source for the selected evaluation. If no branch matches,
                // ScalarSources keeps its previous value.
                ScalarSources = new List<AbstractScalarSource> { _scalarDisplacement0P, _scalarValueChannel1 , _scalarDisplacementPPCh1, _scalarDisplacementRMSCh1, _scalarValueChannel2, _scalarDisplacementPPCh2, _scalarDisplacementRMSCh2, _scalarOff};
            }
            else if (SelectedEvaluation == _displacementPP)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarDisplacementPP, _scalarValueChannel1, _scalarDisplacementPPCh1, _scalarDisplacementRMSCh1, _scalarValueChannel2, _scalarDisplacementPPCh2, _scalarDisplacementRMSCh2, _scalarOff };
            }
            else if (SelectedEvaluation == _displacementRMS)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarDisplacementRMS, _scalarValueChannel1, _scalarDisplacementPPCh1, _scalarDisplacementRMSCh1, _scalarValueChannel2, _scalarDisplacementPPCh2, _scalarDisplacementRMSCh2, _scalarOff };
            }

            if (ScalarSources.Count() > 0)
            {
                // Only the first entry, the combined source for the current evaluation, is handed
                // to the simulation manager as selected.
                SimManager.SetSelectedSources(new List<AbstractScalarSource>() { ScalarSources.FirstOrDefault() });
            }
        }

        protected override void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            // All six sources get the same min and max unchanged, whichever evaluation is
            // selected. Only MRangeMax converts the range per evaluation.
            base.UpdateMeasuringRange(rangeMin, rangeMax);
            _scalarDisplacementPP.RangeMin = rangeMin;
            _scalarDisplacementPP.RangeMax = rangeMax;
            _scalarDisplacementPPCh1.RangeMin = rangeMin;
            _scalarDisplacementPPCh1.RangeMax = rangeMax;
            _scalarDisplacementPPCh2.RangeMin = rangeMin;
            _scalarDisplacementPPCh2.RangeMax = rangeMax;
            _scalarDisplacementRMS.RangeMin = rangeMin;
            _scalarDisplacementRMS.RangeMax = rangeMax;
            _scalarDisplacementRMSCh1.RangeMin = rangeMin;
            _scalarDisplacementRMSCh1.RangeMax = rangeMax;
            _scalarDisplacementRMSCh2.RangeMin = rangeMin;
            _scalarDisplacementRMSCh2.RangeMax = rangeMax;
        }

        #region Evaluation

        /// <summary>
        /// Starts as an empty list, so AvailableEvaluations is never null before InitEvaluations
        /// replaces it.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();

        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get { return _availableEvaluations; }
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged("AvailableEvaluations");
            }
        }

        protected virtual void InitEvaluations()
        {
            // The numeric ids 1, 56 and 57 are what WriteToContainer stores and what
            // ReadFromContainer matches against.
            _displacement0P = new Evaluation("BrinoLia", "lblDisplacement0P", "unit_micrometer", 1);
            _displacementPP = new Evaluation("BrinoLia", "lblDisplacementPP", "unit_micrometer", 56);
            _displacementRMS = new Evaluation("BrinoLia", "lblDisplacementRMS", "unit_micrometer", 57);
            AvailableEvaluations = new List<Evaluation>
            {
                _displacement0P,
                _displacementPP,
                _displacementRMS,
            };
            // Going through the property setter also builds the scalar source list for 0-P and
            // raises the change notification.
            SelectedEvaluation = _displacement0P;
        }

        [Important(true)]
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(21)]
        [Visible("false")]
        public string Evaluation
        {
            get
            {
                // Returns an empty string while no evaluation is selected, so the property can be
                // read before InitEvaluations runs.
                if (_selectedEvaluation == null)
                    return "";
                return _selectedEvaluation.DisplayName;
            }
        }

        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(20)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public override Evaluation SelectedEvaluation
        {
            get { return _selectedEvaluation; }
            set
            {
                // The field is set before UpdateScalarSource, because that method reads
                // SelectedEvaluation to choose the list.
                _selectedEvaluation = value;
                UpdateScalarSource();
                RaisePropertyChanged("SelectedEvaluation");
            }
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            base.WriteToContainer(configContainer);
            // Stores only the evaluation's numeric id at EvaluationMetaPath in the BasisInfo
            // block, after the base has written its own values.
            configContainer.GetBlock<BasisInfo>(_ba_BasisInfo)
                .SetValue(EvaluationMetaPath, SelectedEvaluation.EvaluationId);
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // An id that matches none of the available evaluations falls back to the default 0-P.
            byte evalId = basisInfo.GetValue<byte>(EvaluationMetaPath);
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evalId) ?? _displacement0P;

            // The evaluation is restored before the base read, so ScalarSources has already been
            // rebuilt for the stored evaluation when the base read runs.
            base.ReadFromContainer(configContainer);
        }

        #endregion

        /// <summary>
        /// The device range is stored as a peak-to-peak value. For P-P it is used as is; for RMS it
        /// is divided by 2·√2 for a sine, e.g. 1000 µm P-P gives about 353.6 µm RMS. 0-P falls
        /// through and gets half of it, e.g. 500 µm.
        /// </summary>
        public override double MRangeMax
        {
            get
            {
                // Any selection other than P-P or RMS falls to the final halving.
                double mRange = GetValuePeakPeak();

                if (SelectedEvaluation == _displacementPP)
                {
                    return mRange;
                }
                else if (SelectedEvaluation == _displacementRMS)
                {
                    return mRange / (2 * System.Math.Sqrt(2));
                }
                return mRange / 2;
            }
        }
    }
}
