/*
 * Holds the settings and result unit for a PM deviation measurement and runs it on the shared
 * MeasurementEngine. It uses the same CDemodLevelSetup type as the AM depth object, but its own
 * instance, so AM and PM settings stay independent. Detector, filter and averaging properties
 * forward straight to that setup, with enum values mapped by CEnumConvert. Read and Initialize
 * abort the engine and call MeasurePM with the setup. Read then converts the result to the chosen
 * unit, which is radians by default.
 */
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
    /// <summary>
    /// Summary description for MiriDexPMDeviation.
    /// </summary>
    [GuidAttribute("0F259DFE-5219-49ce-A3ED-1C81AE7847B9")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class MiriDexPMDeviation : IMiriDexPMDeviation
    {
        /// <summary>
        /// Private to this object and kept until SetDefault; every property reads or writes it.
        /// </summary>
        private CDemodLevelSetup setup;
        private MeasurementEngine meas;
        /// <summary>
        /// Applied only when Read converts the result. The default member's name reads
        /// MiriDexAMUnitsRadian even though this is the PM units enum.
        /// </summary>
        private MiriDexPMUnitsEnum unit;

        internal MiriDexPMDeviation(MeasurementEngine measEng)
        {
            meas = measEng;
            setup = new CDemodLevelSetup();
            unit = MiriDexPMUnitsEnum.MiriDexAMUnitsRadian;
        }
        #region IMiriDexPMDeviation
        /// <summary>
        /// The detector is a top-level field of CDemodLevelSetup, unlike the FM setup where it sits
        /// under DetectorSetup.
        /// </summary>
        public MiriDexDetectorTypeEnum Detector
        {
            get
            {
                return CEnumConvert.ToOut(setup.Detector);
            }
            set
            {
                setup.Detector = CEnumConvert.ToIn(value);
            }
        }

        public MiriDexHighPassFilterEnum HighPassFilter
        {
            get
            {
                return CEnumConvert.ToOut(setup.FilterSetup.HighPassFilter);
            }
            set
            {
                setup.FilterSetup.HighPassFilter = CEnumConvert.ToIn(value);
            }
        }

        public MiriDexLowPassFilterEnum LowPassFilter
        {
            get
            {
                return CEnumConvert.ToOut(setup.FilterSetup.LowPassFilter);
            }
            set
            {
                setup.FilterSetup.LowPassFilter = CEnumConvert.ToIn(value);
            }
        }

        public double IFBandwidth
        {
            get
            {
                return setup.FilterSetup.IFBandwidth;
            }
            set
            {
                setup.FilterSetup.IFBandwidth = value;
            }
        }

        public MiriDexBandwidthModeEnum BandwidthMode
        {
            get
            {
                return CEnumConvert.ToOut(setup.FilterSetup.BandwidthMode);
            }
            set
            {
                setup.FilterSetup.BandwidthMode = CEnumConvert.ToIn(value);
            }
        }

        public MiriDexAverageTypeEnum AverageType
        {
            get
            {
                return CEnumConvert.ToOut(setup.FilterSetup.Average.Style);
            }
            set
            {
                setup.FilterSetup.Average.Style = CEnumConvert.ToIn(value);
            }
        }

        public int AverageCount
        {
            get
            {
                return setup.FilterSetup.Average.Count;
            }
            set
            {
                setup.FilterSetup.Average.Count = value;
            }
        }
        public MiriDexPMUnitsEnum Unit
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
        /// Aborts any running measurement, runs PM with this setup and returns the deviation in the
        /// chosen unit, or INVALIDRESULT after recording the error message.
        /// </summary>
        public double Read()
        {
            double ret = CEnumConvert.INVALIDRESULT;
            // The abort must come before MeasurePM so any run another object left on the shared
            // engine is cancelled before this setup is applied.
            meas.Abort();
            meas.MeasurePM(setup);
            // The result is taken from the engine right after MeasurePM returns, as in the other
            // Read methods.
            Result res = meas.MeasurementResult;
            if (res.ResultError)
                CEnumConvert.SetMeasError(res.Exception.Message);
            else
                ret = res.DerivedValue(CEnumConvert.ToIn(unit));
            return ret;
        }
        /// <summary>
        /// Resets detector, filter and averaging settings but leaves Unit unchanged.
        /// </summary>
        public void SetDefault()
        {
            setup.Default();
        }
        /// <summary>
        /// Starts a PM run without reading it back; MiriDexMeasurement.Fetch returns the raw value
        /// later.
        /// </summary>
        public void Initialize()
        {
            meas.Abort();
            meas.MeasurePM(setup);
        }
        #endregion
	}
}
