/*
 * Holds the settings and result unit for one AM depth measurement and runs that measurement on the
 * shared MeasurementEngine. Each detector, filter and averaging property reads or writes a field
 * of a private CDemodLevelSetup, and CEnumConvert maps between COM-facing enums and setup values.
 * Setting a property does not touch the engine. Only Read and Initialize do: each aborts any
 * running measurement and starts MeasureAM with the stored setup. Read then converts the engine's
 * result into the chosen unit, so settings on other measurement objects that share the engine do
 * not affect this one.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
	/// <summary>
	/// Summary description for MiriDexAMDepth.
	/// </summary>
	[GuidAttribute("22D16F3E-717A-49c3-8D2D-21CBED615B5B")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class MiriDexAMDepth: IMiriDexAMDepth
	{
        /// <summary>
        /// This setup belongs to this object alone and keeps its values between runs until
        /// SetDefault. Every property below reads or writes it, and the engine sees it only when
        /// passed to MeasureAM.
        /// </summary>
        CDemodLevelSetup setup;
        MeasurementEngine meas;
        /// <summary>
        /// Kept outside the setup and used only when Read converts the result. Changing it alters
        /// the returned number, not the measurement. It defaults to percent.
        /// </summary>
        MiriDexAMUnitsEnum unit;

		internal MiriDexAMDepth(MeasurementEngine measEng)
		{
            meas = measEng;
            setup = new CDemodLevelSetup();
            unit = MiriDexAMUnitsEnum.MiriDexAMUnitsPercent;
		}
        #region IMiriDexAMDepth members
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
        public MiriDexAMUnitsEnum Unit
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
        /// Returns INVALIDRESULT when the engine result reports an error, after passing the
        /// exception message to SetMeasError. Otherwise it returns the result converted by
        /// DerivedValue into the current Unit.
        /// </summary>
        public double Read()
        {
            double ret = CEnumConvert.INVALIDRESULT;
            // Aborting first means that starting an AM run also cancels any measurement another
            // object left running on the shared engine.
            meas.Abort();
            meas.MeasureAM(setup);
            Result res = meas.MeasurementResult;
            if (res.ResultError)
                CEnumConvert.SetMeasError(res.Exception.Message);
            else
                ret = res.DerivedValue(CEnumConvert.ToIn(unit));
            return ret;
        }
        public void SetDefault()
        {
            // Resets only the setup fields, so the Unit chosen by the caller survives.
            setup.Default();
        }
        /// <summary>
        /// Uses the same abort-and-start sequence as Read but reads nothing back. The result can be
        /// taken later through MiriDexMeasurement.Fetch.
        /// </summary>
        public void Initialize()
        {
            meas.Abort();
            meas.MeasureAM(setup);
        }
        #endregion
	}
}
