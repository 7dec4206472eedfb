/*
 * Configures and runs an RF power measurement on the shared MeasurementEngine. A private
 * CRFPowerSetup holds only averaging settings, and the result unit, dBm by default, is kept apart
 * from it. Read and Initialize abort the engine and call MeasurePower with the setup. Read then
 * converts the result into the unit.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
	/// <summary>
	/// Summary description for MiriDexRFPower.
	/// </summary>
	[GuidAttribute("CC7CC355-FBEB-4d37-99A7-E71DFEC6DF9A")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class MiriDexRFPower : IMiriDexRFPower
	{
        CRFPowerSetup setup;
        MeasurementEngine meas;
        MiriDexPowerUnitsEnum unit;

		internal MiriDexRFPower(MeasurementEngine measEng)
		{
            meas = measEng;
            setup = new CRFPowerSetup();
            unit = MiriDexPowerUnitsEnum.MiriDexPowerUnitsDBM;
		}
        #region IMiriDexRFPower
        /// <summary>
        /// Exposed as a bool and mapped by CEnumConvert to and from the setup's Auto field.
        /// AverageCount is stored independently of this flag.
        /// </summary>
        public bool AverageAuto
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

        public int AverageCount
        {
            get
            {
                return setup.Count;
            }
            set
            {
                setup.Count = value;
            }
        }
        public MiriDexPowerUnitsEnum Unit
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
        /// Returns INVALIDRESULT after recording the error message through SetMeasError when the
        /// result has an error. Otherwise it returns DerivedValue in the current Unit.
        /// </summary>
        public double Read()
        {
            double ret = CEnumConvert.INVALIDRESULT;
            meas.Abort();
            meas.MeasurePower(setup);
            Result res = meas.MeasurementResult;
            if (res.ResultError)
                CEnumConvert.SetMeasError(res.Exception.Message);
            else
                ret = res.DerivedValue(CEnumConvert.ToIn(unit));
            return ret;
        }
        /// <summary>
        /// Resets averaging only; Unit stays as set.
        /// </summary>
        public void SetDefault()
        {
            setup.Default();
        }
        public void Initialize()
        {
            meas.Abort();
            meas.MeasurePower(setup);
        }
        #endregion
	}
}
