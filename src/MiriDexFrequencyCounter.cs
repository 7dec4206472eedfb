/*
 * Configures and runs a direct frequency measurement on the shared MeasurementEngine. Averaging,
 * gate time and resolution bandwidth are stored in a private CDirectFreqSetup, and the result unit
 * is kept apart from it. Read and Initialize abort any engine run and start MeasureFrequency with
 * that setup. Read then converts the result into the unit, which is Hz by default.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
	/// <summary>
	/// Summary description for MiriDexFrequencyCounter.
	/// </summary>
	[GuidAttribute("B29B4F96-336C-40d2-8AA3-436CB2D54368")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class MiriDexFrequencyCounter: IMiriDexFrequencyCounter
	{
        MeasurementEngine meas;
        CDirectFreqSetup setup;
        MiriDexFrequencyUnitsEnum unit;

		internal MiriDexFrequencyCounter(MeasurementEngine engine)
		{
            meas = engine;
            setup = new CDirectFreqSetup();
            unit = MiriDexFrequencyUnitsEnum.MiriDexFrequencyUnitsHz;
		}
        #region IMiriDexFrequencyCounter Members

        public MiriDexAverageTypeEnum AverageType
        {
            get
            {
                return CEnumConvert.ToOut(setup.Average.Style);
            }
            set
            {
                setup.Average.Style = CEnumConvert.ToIn(value);
            }
        }

        public int AverageCount
        {
            get
            {
                return setup.Average.Count;
            }
            set
            {
                setup.Average.Count = value;
            }
        }

        /// <summary>
        /// Exposed to COM as a bool. CEnumConvert converts it to and from the setup's Auto value.
        /// </summary>
        public bool GateTimeAuto
        {
            get
            {
                return CEnumConvert.ToOut(setup.Auto);
            }
            set
            {
                setup.Auto = CEnumConvert.ToIn(value);
            }
        }

        /// <summary>
        /// Stored independently of GateTimeAuto; this class does not check one against the other.
        /// </summary>
        public double GateTimeLength
        {
            get
            {
                return setup.Time; 
            }
            set
            {
                setup.Time = value;
            }
        }

        public double ResolutionBandwidth
        {
            get
            {
                return setup.Rbw;
            }
            set
            {
                setup.Rbw = value;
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
        /// Returns INVALIDRESULT after passing the error message to SetMeasError when the result
        /// reports an error. Otherwise it returns the value converted to Unit by DerivedValue.
        /// </summary>
        public double Read()
        {
            double ret = CEnumConvert.INVALIDRESULT;
            meas.Abort();
            meas.MeasureFrequency(setup);
            Result res = meas.MeasurementResult;
            if (res.ResultError)
                CEnumConvert.SetMeasError(res.Exception.Message);
            else
                ret = res.DerivedValue(CEnumConvert.ToIn(unit));
            return ret;
        }

        /// <summary>
        /// Resets averaging, gate and bandwidth settings; Unit is not touched.
        /// </summary>
        public void SetDefault()
        {
            setup.Default();
        }

        /// <summary>
        /// Starts a measurement without reading it; the result can be collected later through
        /// MiriDexMeasurement.Fetch.
        /// </summary>
        public void Initialize()
        {
            meas.Abort();
            meas.MeasureFrequency(setup);
        }
        #endregion
	}
}
