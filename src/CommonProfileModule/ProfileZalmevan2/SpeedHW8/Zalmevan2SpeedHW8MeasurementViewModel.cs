using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using log4net;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Speed;
using CommonDAVFramework.Attributes;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Helper;
using CommonDeviceInterfaces.ComponentsDatabase;
using BsonParser;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.SpeedHW8
{
  [I18N("CommonProfileModule")]
  public class Zalmevan2SpeedHW8MeasurementViewModel : AbstractSpeedMeasurementViewModelWithBypassCok
  {
    private ChangeDetector<Zalmevan2SpeedHW8MeasurementViewModel> _changeDetector;

    protected override void InitChangeDetector()
    {
        _changeDetector = new ChangeDetector<Zalmevan2SpeedHW8MeasurementViewModel>(this);

        _changeDetector.SetHasChanges = (x => HasChanges = x);

        _changeDetector.Add(x => x.ChannelOff);
        _changeDetector.Add(x => x.Inputmode);
        _changeDetector.Add(x => x.Measuremode);
        _changeDetector.Add(x => x.Inputedge);
        _changeDetector.Add(x => x.Numberofteeth);
        _changeDetector.Add(x => x.Averaging);
        _changeDetector.Add(x => x.Maximumspeed);
        _changeDetector.Add(x => x.Symmetry);
        _changeDetector.Add(x => x.Up_Tr_Thr_Limit);
        _changeDetector.Add(x => x.Lo_Tr_Thr_Limit);
        _changeDetector.Add(x => x.Gap_Thr_Limit);
        _changeDetector.Add(x => x.Accdampingtime);
        _changeDetector.Add(x => x.Standstilltime);
        _changeDetector.Add(x => x.Transmissionrationumerator);
        _changeDetector.Add(x => x.Transmissionratiodenominator);
        _changeDetector.Add(x => x.Offstracking);
        _changeDetector.Add(x => x.Prefrotdirection);
        _changeDetector.Add(x => x.Resrotdirection);
        _changeDetector.Add(x => x.Pulseoutactiv);
        _changeDetector.Add(x => x.Pulseoutfunction);
        _changeDetector.Add(x => x.Pulseoutinvers);
        _changeDetector.Add(x => x.Glitchsuppression);
        _changeDetector.Add(x => x.MinRangeSpeed);
        _changeDetector.Add(x => x.MaxRangeSpeed);
        _changeDetector.Add(x => x.MinRangeAcc);
        _changeDetector.Add(x => x.MaxRangeAcc);
        _changeDetector.Add(x => x.Testvalue_Enabled);
        _changeDetector.Add(x => x.Testvaluesourceselect);
        _changeDetector.Add(x => x.Testvalue);
        _changeDetector.Add(x => x.Timeout);
        _changeDetector.Add(x => x.TestvalueToCurrentOut_Enabled);

        _changeDetector.SetOriginals();
    
    }

    public override void ResetChangeDetector()
    {
        _changeDetector.SetOriginals();
    }

    public const int HW_REVISION_FOR_COK_WITH_MPU = 8;

    public Zalmevan2SpeedHW8MeasurementViewModel(byte channelNo, AbstractConfigProfile parent, ISensorInput feeder = null) : base(channelNo,parent,feeder)
    {
    }

    /// <summary>
    /// In redundant mode the general bypass bit is combined with the channel bypass bits; in
    /// non-redundant mode only the channel bits are returned.
    /// </summary>
    protected override uint GetBypassMask(uint BypassChXBDS, SystemStateConst ssc)
    {
        if (!IsRedundant)
        {
            return BypassChXBDS;
        }
        else
        {
            return ssc.BYPASS | BypassChXBDS;
        }
    }

    protected override void WriteMeasureSpeedToContainer(AtgContainer configContainer)
    {
        MeasureSpeedExt block = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);

        block.Channelactive = !ChannelOff; // Deactivate channel if it is disabled

        // basic settings (editable only in configuration mode)
        block.Inputmode = Inputmode;
        block.Measuremode = Measuremode;
        block.Numberofteeth = Numberofteeth;
        // The view model holds the maximum speed scaled down by 1000 and the device block holds it
        // scaled up, so a view value of 12 is written as 12000; ReadMeasureSpeedFromContainer
        // divides by the same factor.
        block.Maximumspeed = Maximumspeed * 1000;
        block.Up_Tr_Thr_Limit = Up_Tr_Thr_Limit;
        block.Lo_Tr_Thr_Limit = Lo_Tr_Thr_Limit;

        // advanced settings (not editable in configuration mode)
        block.Offstracking = (Inputmode == InputModeSelect.STATIC && Offstracking); // Offtracking only digital
        block.Glitchsuppression = Glitchsuppression;
        block.Datasource = _feeder.Source;

        // common parameters (good defaults are available)        
        block.Symmetry = Symmetry;

        if (GetCustomSettings(MEASUREMENT_GROUP))
        {
            block.Inputedge = Inputedge;
            block.Averaging = Averaging;
            block.Gap_Thr_Limit = Gap_Thr_Limit;
            block.Accdampingtime = Accdampingtime;
            block.Standstilltime = Standstilltime;
            block.Transmissionratio = 0.0;
            block.Transmissionrationumerator = Transmissionrationumerator;
            block.Transmissionratiodenominator = Transmissionratiodenominator;
            block.Prefrotdirection = Prefrotdirection;
            block.Resrotdirection = Resrotdirection;
            block.Pulseoutactiv = Pulseoutactiv;
            // Advanced synchronization writes the plain pulse output function, and without it the
            // envelope variant is written; any other Pulseoutfunction value leaves the block field
            // untouched.
            if (ActivateAdvancedSynchronization)
            {
                if (Pulseoutfunction == ImpulseOutputSelect.N_PER_ROTATION)
                {
                    block.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                }
                else if (Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION)
                {
                    block.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                }
            }
            else
            {
                if (Pulseoutfunction == ImpulseOutputSelect.N_PER_ROTATION)
                {
                    block.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC;
                }
                else if (Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION)
                {
                    block.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC;
                }
            }
            block.Peakvalueactiv = Peakvalueactiv;
            block.Pulseoutinvers = Pulseoutinvers;
        }
        else
        {
            // These fixed values must stay equal to the constants that
            // ReadMeasureSpeedFromContainer checks, or reading back a configuration written
            // without custom settings throws ProfileConstandException.
            block.Inputedge = InputEdgeSelect.POSITIVE_EDGE;
            block.Averaging = true;
            block.Gap_Thr_Limit = GetDefaultGapThreshold();
            block.Accdampingtime = 0.1;
            block.Standstilltime = 10;
            block.Transmissionratio = 0.0;
            block.Transmissionrationumerator = 1;
            block.Transmissionratiodenominator = 1;
            block.Prefrotdirection = WorkmodeSelect.NORMAL;
            block.Resrotdirection = ResetRotationLevelSelect.LOW;
            block.Pulseoutactiv = true;
            block.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
            block.Peakvalueactiv = Peakvalueactiv;
            block.Pulseoutinvers = WorkmodeSelect.NORMAL;
        }

    }

    protected override void AddTimeDataWidgets(BsonParser.BsonDocument bson, string timeDataPath)
    {
        // The spectrum chart reads block 71 for this channel; the 2068 argument is passed
        // unchanged to the time data source helper.
        var posTimeData = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, (byte)ChannelNo, 0), 2068);

        bson.SetElement(timeDataPath + ".UIType.Name.C", "FFT");
        bson.SetElement(timeDataPath + ".UIType.Version.C", 1);
        bson.SetElement(timeDataPath + ".UIPriority.C", 1);
        bson.SetElement(timeDataPath + ".UIOrder.C", 20);
        bson.SetElement(timeDataPath + ".Name.C", "");
        bson.SetElement(timeDataPath + ".UnitId.C", "unit_volt");
        // The spectrum and value ranges are set to plus or minus 25 volts, matching the unit_volt
        // unit.
        bson.SetElement(timeDataPath + ".SpectrumRange.C", 25.0);
        bson.SetElement(timeDataPath + ".ValueRangeMin.C", -25.0);
        bson.SetElement(timeDataPath + ".ValueRangeMax.C", 25.0);
        bson.SetElement(timeDataPath + ".Data.DS", posTimeData);
        bson.SetElement(timeDataPath + ".Data.OA", true);
    }


    protected override void InitMinMaxRanges(AtgContainer configContainer)
    {
        MeasureSpeedExt block = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);
        BasisInfo basisinfo = configContainer.GetBlock<BasisInfo>(10, 1);
        // Range values are taken from the basis info only for a non-redundant channel or the first
        // channel of a redundant pair; otherwise they keep their current values.
        try
        {
            if (IsNotRedundant || !IsRedundantChannel2)
            {
                if (basisinfo.PathExist(String.Format(MINRANGE_SPEED, ChannelNo))) MinRangeSpeed = basisinfo.GetValue<Double>(String.Format(MINRANGE_SPEED, ChannelNo));
                if (basisinfo.PathExist(String.Format(MAXRANGE_SPEED, ChannelNo))) MaxRangeSpeed = basisinfo.GetValue<Double>(String.Format(MAXRANGE_SPEED, ChannelNo));
                if (basisinfo.PathExist(String.Format(MINRANGE_ACC, ChannelNo))) MinRangeAcc = basisinfo.GetValue<Double>(String.Format(MINRANGE_ACC, ChannelNo));
                if (basisinfo.PathExist(String.Format(MAXRANGE_ACC, ChannelNo))) MaxRangeAcc = basisinfo.GetValue<Double>(String.Format(MAXRANGE_ACC, ChannelNo));
            }
        }
        catch (Exception ex)
        {
            // On any read failure the error is logged only when the check is active, and the
            // ranges fall back to 0 up to the block's maximum speed divided by 1000, and to plus
            // or minus 10000 for acceleration.
            if (!ProfileHelper.checkInactive())
            { 
                Log.Error(ex, ex); 
            }
            MinRangeSpeed = 0.0;
            MaxRangeSpeed = block.Maximumspeed/1000;
            MinRangeAcc = -10000.0;
            MaxRangeAcc = 10000.0;
        }
    }

    protected override void ReadMeasureSpeedFromContainer(AtgContainer configContainer)
    {
        MeasureSpeedExt block = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);
        ChannelOff = !block.Channelactive; // Deactivate channel if it is disabled

        // basic settings (editable only in configuration mode)
        Inputmode = block.Inputmode;
        Measuremode = block.Measuremode;
        Numberofteeth = block.Numberofteeth;
        Maximumspeed = block.Maximumspeed/1000;
        Up_Tr_Thr_Limit = block.Up_Tr_Thr_Limit;
        Lo_Tr_Thr_Limit = block.Lo_Tr_Thr_Limit;

        // advanced settings (not editable in configuration mode)
        Offstracking = block.Offstracking;
        Glitchsuppression = block.Glitchsuppression;

        // common parameters (good defaults are available)        
        Symmetry = block.Symmetry;

        // A block whose data source differs from the feeder's source is rejected instead of being
        // adopted.
        if (block.Datasource != _feeder.Source)
        {
            throw new ProfileConstandException("MeasureSpeed.Datasource");
        }

        if (GetCustomSettings(MEASUREMENT_GROUP))
        {
            Inputedge = block.Inputedge;
            Averaging = block.Averaging;
            Gap_Thr_Limit = block.Gap_Thr_Limit;
            Accdampingtime = block.Accdampingtime;
            Standstilltime = block.Standstilltime;
            Transmissionrationumerator = block.Transmissionrationumerator;
            Transmissionratiodenominator = block.Transmissionratiodenominator;
            Prefrotdirection = block.Prefrotdirection;
            Resrotdirection = block.Resrotdirection;
            Pulseoutactiv = block.Pulseoutactiv;
            // This is the inverse of the write mapping: the envelope variants map back to the
            // plain function with advanced synchronization off, so writing then reading
            // round-trips the pair.
            switch (block.Pulseoutfunction)
            {
                case ImpulseOutputSelect.N_PER_ROTATION:
                    Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                    ActivateAdvancedSynchronization = true;
                    break;
                case ImpulseOutputSelect.ONCE_PER_ROTATION:
                    Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                    ActivateAdvancedSynchronization = true;
                    break;
                case ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC:
                    Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                    ActivateAdvancedSynchronization = false;
                    break;
                case ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC:
                    Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                    ActivateAdvancedSynchronization = false;
                    break;
            }
            // Advanced synchronization is forced off for inverted pulse output, and for peak value
            // output on more than one tooth, even if the stored function was a non-envelope one.
            if (block.Pulseoutinvers == WorkmodeSelect.INVERSE || (Numberofteeth > 1 && Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION))
            {
                ActivateAdvancedSynchronization = false;
            }

            Pulseoutinvers = block.Pulseoutinvers;
        }
        else
        {
            // Without custom settings, every value that the write path forces to a default must
            // match exactly; the check is skipped when ProfileHelper.checkInactive() returns true.
            if (!ProfileHelper.checkInactive())
            {
                if (block.Inputedge != InputEdgeSelect.POSITIVE_EDGE)
                    throw new ProfileConstandException("MeasureSpeedExtExt.Inputedge");
                if (block.Averaging != true)
                    throw new ProfileConstandException("MeasureSpeedExt.Averaging");
                if (block.Gap_Thr_Limit != GetDefaultGapThreshold())
                    throw new ProfileConstandException("MeasureSpeedExt.Gap_Thr_Limit");
                // This is an exact floating point comparison against 0.1, so it only passes when
                // the stored value is the same double that the write path produced.
                if (block.Accdampingtime != 0.1)
                    throw new ProfileConstandException("MeasureSpeedExt.Accdampingtime");
                if (block.Standstilltime != 10)
                    throw new ProfileConstandException("MeasureSpeedExt.Standstilltime");
                if (block.Transmissionrationumerator != 1)
                    throw new ProfileConstandException("MeasureSpeedExtExt.Transmissionrationumerator");
                if (block.Transmissionratiodenominator != 1)
                    throw new ProfileConstandException("MeasureSpeedExt.Transmissionratiodenominator");
                if (block.Prefrotdirection != WorkmodeSelect.NORMAL)
                    throw new ProfileConstandException("MeasureSpeedExt.Prefrotdirection");
                if (block.Resrotdirection != ResetRotationLevelSelect.LOW)
                    throw new ProfileConstandException("MeasureSpeedExt.Resrotdirection");
                if (block.Pulseoutactiv != true)
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutactiv");
                if (block.Pulseoutfunction != ImpulseOutputSelect.N_PER_ROTATION)
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutfunction");
                if (block.Pulseoutinvers != WorkmodeSelect.NORMAL)
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutinvers");
            }
        }
    }

    /// <summary>
    /// This is true only when a sensor component exists and is a MagneticPickupSensor; with no
    /// sensor it is false.
    /// </summary>
    public bool IsMPU
    {
        get
        {
            var sens = GetSensorComponent();
            return sens != null && sens is MagneticPickupSensor;
        }
    }

    // avoid check in standstill if sensor is MPU; else gld/atg issue: device et al
    protected override bool CheckChannelOKInStandstill()
    {
        // For a magnetic pickup the standstill check always reports OK.
        if (IsMPU)
        {
            return true;
        }
        return base.CheckChannelOKInStandstill();
    }

    protected override double GetDefaultGapThreshold()
    {
        // A magnetic pickup uses fixed gap and trigger limits of 30, 0.5 and 2.5, and a threshold
        // range of -30 to 30; every other sensor uses the base values.
        if(IsMPU) {
            return  30.0;
        }
        return base.GetDefaultGapThreshold();
    }

    // b19031070 adapt UpperGapThreshold formula for GapThreshold for MPU Sensor
    public override double GetMaxGapThrLimit
    {
        get
        {
            if (IsMPU)
            {
                return 30.0;
            }
            return base.GetMaxGapThrLimit;
        }
    }

    protected override double GetDefaultLowerTriggerThrehold()
    {
        if (IsMPU)
        {
            return 0.5;
        }
        return base.GetDefaultLowerTriggerThrehold();
    }

    protected override double GetDefaultUpperTriggerThrehold()
    {
        if (IsMPU)
        {
            return 2.5;
        }
        return base.GetDefaultUpperTriggerThrehold();
    }

    protected override string MinThrLimit()
    {
        if(IsMPU) {
            return (-30).ToString();
        }
        return base.MinThrLimit();
    }


    protected override string MaxThrLimit()
    {
        if(IsMPU) {
            return 30.ToString();
        }
        return base.MaxThrLimit();
    }

    /// <summary>
    /// Get the planned NOK mask for a ChannelNo
    /// </summary>
    public override uint GetChannelNOkMask(int channelNo)
    {
        // The NOK mask always includes the software, hardware, temperature shutdown and
        // not-operational bits; bypass bits are added only when bypass affects COK.
        PelraVia.GeneratedCode.SystemStateConst ssc = new SystemStateConst();

        uint mask = 0x00000000;
        mask |= ssc.SW_ERR;
        mask |= ssc.HW_ERR;
        mask |= ssc.TEMP_SHUTDOWN;
        mask |= ssc.STATUS_NOT_OPERATIONAL;

        if (BypassAffectsCok)
        {
            mask |= ssc.BYPASS;
        }

        // Only channels 1 and 2 add signal and channel bypass bits; any other channel number gets
        // just the common bits.
        if (channelNo == 1)
        {
            mask |= ssc.SIGNAL_AC_IDX1_NOK;
            if (BypassAffectsCok)
            {
                mask |= ssc.BYPASS_CH1;
            }
        }


        if (channelNo == 2)
        {
            mask |= ssc.SIGNAL_AC_IDX2_NOK;
            if (BypassAffectsCok)
            {
                mask |= ssc.BYPASS_CH2;
            }
        }

        // b16433130 - hall sensors and mpu always return ok, eddy current is checked below
        if (!isHallSensor() && !IsMPU)
        {
            mask |= GetSensErrorMask(channelNo);
        }

        return mask;
    }

    /// <summary>
    /// Get the planned NOK_DELAYED mask for a ChannelNo
    /// </summary>
    public override uint GetChannelDelayedNOkMask(int channelNo)
    {
        PelraVia.GeneratedCode.SystemStateConst ssc = new SystemStateConst();

        uint mask = 0x00000000;
        mask |= ssc.SW_ERR;
        mask |= ssc.HW_ERR;
        mask |= ssc.TEMP_SHUTDOWN;
        mask |= ssc.STATUS_NOT_OPERATIONAL;

        if (BypassAffectsCok)
        {
            mask |= ssc.BYPASS;
        }

        if (channelNo == 1)
        {
            mask |= ssc.SIGNAL_AC_IDX1_NOK_DELAYED;
            if (BypassAffectsCok)
            {
                mask |= ssc.BYPASS_CH1;
            }
        }

        if (channelNo == 2)
        {
            mask |= ssc.SIGNAL_AC_IDX2_NOK_DELAYED;
            if (BypassAffectsCok)
            {
                mask |= ssc.BYPASS_CH2;
            }
        }

        // b16433130 - hall sensors and mpu always return ok, eddy current is checked below
        if (!isHallSensor() && !IsMPU)
        {
            mask |=  GetSensErrorDelayedMask(channelNo);
        }

        return mask;
    }

    protected override void ResetPropertyDefaults()
    {
        base.ResetPropertyDefaults();

        // ForcePropertyChange is used so that change notifications still fire when the value is
        // already 1.
        PropertyHelper.ForcePropertyChange(x => Transmissionrationumerator = x, (ushort)1);
        PropertyHelper.ForcePropertyChange(x => Transmissionratiodenominator = x, (ushort)1);

    }

    uint _transmissionrationumerator = 1;
    [Order(160)]
    [Group("Measurement_O")]
    [DisplayName("lblTransmissionrationumerator")]
    [Description("ttTransmissionrationumerator")]
    [RangeValidator(Min = "1", Max = "65536")]
    [Active("!CustomSettingsActive")]
    public uint Transmissionrationumerator
    {
        get { return _transmissionrationumerator; }
        set
        {
            _transmissionrationumerator = value;
            RaisePropertyChanged("Transmissionrationumerator");
        }
    }

    uint _transmissionratiodenominator = 1;
    [Order(160)]
    [Group("Measurement_O")]
    [DisplayName("lblTransmissionratiodenominator")]
    [Description("ttTransmissionratiodenominator")]
    [RangeValidator(Min = "1", Max = "65536")]
    [Active("!CustomSettingsActive")]
    public uint Transmissionratiodenominator
    {
        get { return _transmissionratiodenominator; }
        set
        {
            _transmissionratiodenominator = value;
            RaisePropertyChanged("Transmissionratiodenominator");
        }
    }

    /// <summary>
    /// The transmission ratio is always hidden for this channel type.
    /// </summary>
    protected override bool TransmissionRatioVisible
    {
        get
        {
            return false;
        }
    }
  }
}
