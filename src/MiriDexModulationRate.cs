/*
 * Holds the settings and result unit for a modulation rate measurement and runs it on the shared
 * MeasurementEngine. Its structure matches the distortion object: a private CDemodMeasSetup holds
 * the modulation type in Mode and de-emphasis in DetectorFilterSetup. The filters, IF bandwidth,
 * bandwidth mode and averaging sit in DetectorSetup.FilterSetup beneath that. Properties only
 * forward values, mapping enums through CEnumConvert, so nothing reaches the engine until Read or
 * Initialize. Those abort the engine and call MeasureModulationRate with the setup. Read then
 * returns the result in the chosen frequency unit.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
	/// <summary>
	/// Summary description for MiriDexModulationRate.
	/// </summary>
	[GuidAttribute("4595E853-DF68-437c-9151-6F1D732D2CFF")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class MiriDexModulationRate: IMiriDexModulationRate
	{
        /// <summary>
        /// A separate instance from the one in MiriDexModulationDistortion, so rate and distortion
        /// settings can differ even though the two objects share the engine.
        /// </summary>
        CDemodMeasSetup setup;
        MeasurementEngine meas;
        /// <summary>
        /// Used only when Read converts the result; Hz unless changed.
        /// </summary>
        MiriDexFrequencyUnitsEnum unit;
		
		internal MiriDexModulationRate(MeasurementEngine measEng)
		{
            meas = measEng;
            setup = new CDemodMeasSetup();
            unit = MiriDexFrequencyUnitsEnum.MiriDexFrequencyUnitsHz;
		}
        #region IMiriDexModulationRate
        /// <summary>
        /// Mode picks the demodulation the rate is measured on and is the only top-level field of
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

        /// <summary>
        /// Declared between AverageType and AverageCount, but it writes DetectorFilterSetup rather
        /// than the FilterSetup used by the averaging properties.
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
        public MiriDexFrequencyUnitsEnum Unit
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
        /// Gives INVALIDRESULT, after handing the exception message to SetMeasError, when the
        /// result has an error. Otherwise it returns the value converted to Unit by DerivedValue.
        /// </summary>
        public double Read()
        {
            double ret = CEnumConvert.INVALIDRESULT;
            // Abort precedes the new run so a measurement left running by any other object on the
            // shared engine is cancelled first.
            meas.Abort();
            meas.MeasureModulationRate(setup);
            Result res = meas.MeasurementResult;
            if (res.ResultError)
                CEnumConvert.SetMeasError(res.Exception.Message);
            else
                ret = res.DerivedValue(CEnumConvert.ToIn(unit));
            return ret;
        }
        /// <summary>
        /// Resets the nested setup, including Mode and de-emphasis, but not Unit.
        /// </summary>
        public void SetDefault()
        {
            setup.Default();
        }
        /// <summary>
        /// Runs the same abort-and-start sequence as Read without reading the result, which
        /// MiriDexMeasurement.Fetch can collect later.
        /// </summary>
        public void Initialize()
        {
            meas.Abort();
            meas.MeasureModulationRate(setup);
        }
        #endregion
	}
}
