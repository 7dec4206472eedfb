/*
 * Holds the settings and result unit for a modulation distortion measurement and runs it on the
 * shared MeasurementEngine. A private CDemodMeasSetup stores the modulation type in Mode.
 * De-emphasis sits in its DetectorFilterSetup, and the filter and averaging settings sit two
 * levels further down. Each property forwards to that nested path, converting enums through
 * CEnumConvert. Read and Initialize abort the engine and start MeasureModulationDistortion with
 * the setup. Read then converts the result into the chosen distortion unit, which is dB by
 * default.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
/// <summary>
/// Summary description for MiriDexModulationDistortion.
/// </summary>
[GuidAttribute("C9E36F59-8955-4b76-9809-39C814D64630")]
[ClassInterface(ClassInterfaceType.AutoDispatch)]
public class MiriDexModulationDistortion : IMiriDexModulationDistortion
{
    /// <summary>
    /// Owned by this object alone, so its settings do not change the setup used by
    /// MiriDexModulationRate, even though both use CDemodMeasSetup.
    /// </summary>
    CDemodMeasSetup setup;
    MeasurementEngine meas;
    /// <summary>
    /// Used only when Read converts the engine result; changing it does not alter the measurement
    /// itself.
    /// </summary>
    MiriDexDistortionUnitsEnum unit;
		
    internal MiriDexModulationDistortion(MeasurementEngine measEng)
    {
        meas = measEng;
        setup = new CDemodMeasSetup();
        unit = MiriDexDistortionUnitsEnum.MiriDexDistortionUnitsDB;
    }
    #region IMiriDexModulationDistortion
    /// <summary>
    /// Selects which demodulation the setup uses. Mode is the only setting held at the top level of
    /// the setup.
    /// </summary>
    public MiriDexModulationTypeEnum ModulationType
    {
        get
        {
            return CEnumConvert.ToOut(setup.Mode);
        }
        set
        {
            setup.Mode = CEnumConvert.ToIn(value);
        }
    }

    public MiriDexHighPassFilterEnum HighPassFilter
    {
        get
        {
            return CEnumConvert.ToOut(setup.DetectorFilterSetup.DetectorSetup.FilterSetup.HighPassFilter);
        }
        set
        {
            setup.DetectorFilterSetup.DetectorSetup.FilterSetup.HighPassFilter = CEnumConvert.ToIn(value);
        }
    }

    public MiriDexLowPassFilterEnum LowPassFilter
    {
        get
        {
            return CEnumConvert.ToOut(setup.DetectorFilterSetup.DetectorSetup.FilterSetup.LowPassFilter);
        }
        set
        {
            setup.DetectorFilterSetup.DetectorSetup.FilterSetup.LowPassFilter = CEnumConvert.ToIn(value);
        }
    }

    public double IFBandwidth
    {
        get
        {
            return setup.DetectorFilterSetup.DetectorSetup.FilterSetup.IFBandwidth;
        }
        set
        {
            setup.DetectorFilterSetup.DetectorSetup.FilterSetup.IFBandwidth = value;
        }
    }

    public MiriDexBandwidthModeEnum BandwidthMode
    {
        get
        {
            return CEnumConvert.ToOut(setup.DetectorFilterSetup.DetectorSetup.FilterSetup.BandwidthMode);
        }
        set
        {
            setup.DetectorFilterSetup.DetectorSetup.FilterSetup.BandwidthMode = CEnumConvert.ToIn(value);
        }
    }

    /// <summary>
    /// De-emphasis sits one level above the filter settings, directly on DetectorFilterSetup.
    /// </summary>
    public MiriDexDeemphasisTypeEnum Deemphasis
    {
        get
        {
            return CEnumConvert.ToOut(setup.DetectorFilterSetup.Deemphasis);
        }
        set
        {
            setup.DetectorFilterSetup.Deemphasis = CEnumConvert.ToIn(value);
        }
    }

    public MiriDexAverageTypeEnum AverageType
    {
        get
        {
            return CEnumConvert.ToOut(setup.DetectorFilterSetup.DetectorSetup.FilterSetup.Average.Style);
        }
        set
        {
            setup.DetectorFilterSetup.DetectorSetup.FilterSetup.Average.Style = CEnumConvert.ToIn(value);
        }
    }

    public int AverageCount
    {
        get
        {
            return setup.DetectorFilterSetup.DetectorSetup.FilterSetup.Average.Count;
        }
        set
        {
            setup.DetectorFilterSetup.DetectorSetup.FilterSetup.Average.Count = value;
        }
    }
    public MiriDexDistortionUnitsEnum Unit
    {
        get
        {
            return unit;
        }
        set
        {
            unit = value;
        }
    }

    /// <summary>
    /// Returns INVALIDRESULT after passing the exception message to SetMeasError when the result
    /// reports an error. Otherwise it returns the value in Unit as computed by DerivedValue.
    /// </summary>
    public double Read()
    {
        double ret = CEnumConvert.INVALIDRESULT;
        // Aborting first cancels any run started by another measurement object on the shared
        // engine before this setup is applied.
        meas.Abort();
        meas.MeasureModulationDistortion(setup);
        Result res = meas.MeasurementResult;
        if (res.ResultError)
            CEnumConvert.SetMeasError(res.Exception.Message);
        else
            ret = res.DerivedValue(CEnumConvert.ToIn(unit));
        return ret;
    }
    /// <summary>
    /// Resets the whole nested setup, including Mode; Unit keeps its value.
    /// </summary>
    public void SetDefault()
    {
        setup.Default();
    }
    /// <summary>
    /// Starts the distortion measurement without collecting it; MiriDexMeasurement.Fetch can return
    /// the raw result later.
    /// </summary>
    public void Initialize()
    {
        meas.Abort();
        meas.MeasureModulationDistortion(setup);
    }
    #endregion
}
}
