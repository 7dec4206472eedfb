/*
 * Holds the settings and result unit for one FM deviation measurement and runs it on the shared
 * MeasurementEngine. The settings live in a private CFMDemodSetup. Detector, filter and averaging
 * values sit under its DetectorSetup and FilterSetup, while de-emphasis is held directly on the
 * setup. Each property only forwards to that object, converting enums through CEnumConvert. Read
 * and Initialize abort whatever the engine is doing and start MeasureFM with the stored setup.
 * Read then returns the engine's result in the chosen frequency unit.
 */
using System;
using System.Runtime.InteropServices;
namespace Agilent.N5530S
{
	/// <summary>
	/// Summary description for MiriDexFMDeviation.
	/// </summary>
	[GuidAttribute("637D89AE-5F37-4dcf-83F9-64D3D72ACD97")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class MiriDexFMDeviation: IMiriDexFMDeviation
	{
        /// <summary>
        /// Owned by this object only. Its values persist across Read calls, so a property set once
        /// applies to every later run until SetDefault.
        /// </summary>
        CFMDemodSetup setup;
        MeasurementEngine meas;
        /// <summary>
        /// Applied only in Read when the result is converted; Hz unless changed.
        /// </summary>
        MiriDexFrequencyUnitsEnum unit;

		internal MiriDexFMDeviation(MeasurementEngine measEng)
		{
            meas = measEng;
            setup = new CFMDemodSetup();
            unit = MiriDexFrequencyUnitsEnum.MiriDexFrequencyUnitsHz;

		}
        #region IMiriDexFMDeviation
        public MiriDexDetectorTypeEnum Detector
        {
            get
            {
                return CEnumConvert.ToOut(setup.DetectorSetup.Detector);
            }
            set
            {
                setup.DetectorSetup.Detector = CEnumConvert.ToIn(value);
            }
        }

        public MiriDexHighPassFilterEnum HighPassFilter
        {
            get
            {
                return CEnumConvert.ToOut(setup.DetectorSetup.FilterSetup.HighPassFilter);
            }
            set
            {
                setup.DetectorSetup.FilterSetup.HighPassFilter = CEnumConvert.ToIn(value);
            }
        }

        public MiriDexLowPassFilterEnum LowPassFilter
        {
            get
            {
                return CEnumConvert.ToOut(setup.DetectorSetup.FilterSetup.LowPassFilter);
            }
            set
            {
                setup.DetectorSetup.FilterSetup.LowPassFilter = CEnumConvert.ToIn(value);
            }
        }

        public double IFBandwidth
        {
            get
            {
                return setup.DetectorSetup.FilterSetup.IFBandwidth;
            }
            set
            {
                setup.DetectorSetup.FilterSetup.IFBandwidth = value;
            }
        }

        public MiriDexBandwidthModeEnum BandwidthMode
        {
            get
            {
                return CEnumConvert.ToOut(setup.DetectorSetup.FilterSetup.BandwidthMode);
            }
            set
            {
                setup.DetectorSetup.FilterSetup.BandwidthMode= CEnumConvert.ToIn(value);
            }
        }

        /// <summary>
        /// Unlike the filter settings, de-emphasis is a field of the FM setup itself rather than of
        /// its DetectorSetup.
        /// </summary>
        public MiriDexDeemphasisTypeEnum Deemphasis
        {
            get
            {
                return CEnumConvert.ToOut(setup.Deemphasis);
            }
            set
            {
                setup.Deemphasis = CEnumConvert.ToIn(value);
            }
        }

        public MiriDexAverageTypeEnum AverageType
        {
            get
            {
                return CEnumConvert.ToOut(setup.DetectorSetup.FilterSetup.Average.Style);
            }
            set
            {
                setup.DetectorSetup.FilterSetup.Average.Style = CEnumConvert.ToIn(value);
            }
        }

        public int AverageCount
        {
            get
            {
                return setup.DetectorSetup.FilterSetup.Average.Count;
            }
            set
            {
                setup.DetectorSetup.FilterSetup.Average.Count =value;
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
        /// engine result has an error. Otherwise it returns the value converted to Unit by
        /// DerivedValue.
        /// </summary>
        public double Read()
        {
            double ret = CEnumConvert.INVALIDRESULT;
            // The abort comes before MeasureFM so a run started by another object on the same
            // engine is cancelled before this setup is applied.
            meas.Abort();
            meas.MeasureFM(setup);
            Result res = meas.MeasurementResult;
            if (res.ResultError)
                CEnumConvert.SetMeasError(res.Exception.Message);
            else
                ret = res.DerivedValue(CEnumConvert.ToIn(unit));
            return ret;
        }
        /// <summary>
        /// Restores the setup's defaults but leaves Unit as it was.
        /// </summary>
        public void SetDefault()
        {
            setup.Default();
        }
        /// <summary>
        /// Starts the FM measurement without reading it back. MiriDexMeasurement.Fetch can collect
        /// the result afterwards.
        /// </summary>
        public void Initialize()
        {
            meas.Abort();
            meas.MeasureFM(setup);
        }
        #endregion
	}
}
