/*
 * Gathers every measurement object around one shared MeasurementEngine and collects completed
 * results as text. The constructor subscribes to the engine's measure events and to a
 * BatchMeasure's batch events, then hands the same engine to each measurement object. Engine-wide
 * settings such as reference, tuning and range are read and written directly on the engine. Batch
 * events switch bBatch, which decides the format in which each completed result is appended to
 * result. BatchResult waits for bBatch to clear before saving that text.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
	/// <summary>
	/// MiriDexMeasurement implements the IMiriDexMeasurement interface.
	/// </summary>
	[GuidAttribute("6467D685-EEC5-40bf-942F-BB758EA5566D")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class MiriDexMeasurement: IMiriDexMeasurement
	{
		#region private
        MeasurementEngine meas;
        IMiriDexFrequencyCounter freq;
        IMiriDexAMDepth am;
        IMiriDexFMDeviation fm;
        IMiriDexPMDeviation pm;
        IMiriDexModulationRate rate;
        IMiriDexModulationDistortion dist;
        IMiriDexRFPower power;
        IMiriDexTunedRFLevel level;
        IMiriDexStatus stat;
        IMiriDexCalibration cal;
        /// <summary>
        /// Runs setups loaded from a file; its Init, Complete and Error events drive bBatch.
        /// </summary>
        BatchMeasure batch;
        /// <summary>
        /// True from a batch Init event until its Complete or Error event. meas_OnMeasureEvent
        /// reads it to pick the text format, and BatchResult polls it.
        /// </summary>
        bool bBatch = false;
        /// <summary>
        /// Text appended by meas_OnMeasureEvent for each completed result and saved to a file by
        /// BatchResult.
        /// </summary>
        string result = "";

		internal MiriDexMeasurement(MeasurementEngine measEng)
		{
            meas = measEng;
            // The handler is attached before any measurement object exists, so DataComplete events
            // from their runs as well as from batch runs all reach meas_OnMeasureEvent.
            meas.OnMeasureEvent += new MeasurementEngine.MeasureEventHandler(meas_OnMeasureEvent);
            batch = new BatchMeasure();
            batch.OnBatchEvent +=new BatchMeasure.BatchMeasureEventHandler(batch_OnBatchEvent);
            // Each object receives the same engine but builds its own setup. Their settings stay
            // independent, but starting a run on any one of them aborts whatever the engine is
            // measuring.
            freq = new MiriDexFrequencyCounter(meas);
            am = new MiriDexAMDepth(meas);
            fm = new MiriDexFMDeviation(meas);
            pm = new MiriDexPMDeviation(meas);
            rate = new MiriDexModulationRate(meas);
            dist = new MiriDexModulationDistortion(meas);
            power = new MiriDexRFPower(meas);
            level = new MiriDexTunedRFLevel(meas);
            stat = new MiriDexStatus(meas);
            cal = new MiriDexCalibration(meas);
		}
        #endregion

        #region IMiriDexMeasurement Members

        public IMiriDexFrequencyCounter FrequencyCounter
        {
            get
            {
                return freq;
            }
        }

        public IMiriDexAMDepth AMDepth
        {
            get
            {
                return am;
            }
        }

        public IMiriDexFMDeviation FMDeviation
        {
            get
            {
                return fm;
            }
        }

        public IMiriDexPMDeviation PMDeviation
        {
            get
            {
                return pm;
            }
        }

        public IMiriDexModulationRate ModulationRate
        {
            get
            {
                return rate;
            }
        }

        public IMiriDexModulationDistortion ModulationDistortion
        {
            get
            {
                return dist;
            }
        }

        public IMiriDexRFPower RFPower
        {
            get
            {
                return power;
            }
        }

        public IMiriDexTunedRFLevel TunedRFLevel
        {
            get
            {
                return level;
            }
        }
        public IMiriDexStatus Status
        {
            get
            {
                return stat;
            }
        }
        public IMiriDexCalibration Calibration
        {
            get
            {
                return cal;
            }
        }
        public bool ReferenceLockEnabled
        {
            get
            {
                // Only External counts as enabled; any other ReferenceType reads as false.
                if (meas.Reference == ReferenceType.External)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                    meas.Reference = ReferenceType.External;
                else
                    meas.Reference = ReferenceType.Internal;
            }
        }

        public double ExternalFrequency
        {
            get
            {
                return meas.ReferenceFrequency;
            }
            set
            {
                // Writes are dropped while the reference is not external, so ReferenceLockEnabled
                // must be set to true first. The getter returns the engine's value either way.
                if (ReferenceLockEnabled)
                    meas.ReferenceFrequency = value;
            }
        }

        public bool TuningAuto
        {
            get
            {
                return CEnumConvert.ToOut(meas.TuneMode);
            }
            set
            {
                if (value)
                    meas.TuneMode = TuneMode.Auto;
                else
                    meas.TuneMode = TuneMode.Manual;
            }
        }

        public double TunedFrequency
        {
            get
            {
                return meas.Frequency;
            }
            set
            {
                // Ignored while tuning is automatic, so TuningAuto must be false before a
                // frequency can be set.
                if (TuningAuto == false)
                    meas.Frequency = value;
            }
        }

        public bool RangingAuto
        {
            get
            {
                return meas.IsAutoRange;
            }
            set
            {
                meas.IsAutoRange = value;
            }
        }

        public double PowerRange
        {
            get
            {
                return meas.PowerRange;
            }
            set
            {
                // Same guard pattern as TunedFrequency: the range is only written while auto
                // ranging is off.
                if (meas.IsAutoRange == false)
                    meas.PowerRange = value;
            }
        }

        public void Abort()
        {
            meas.Abort();
        }

        /// <summary>
        /// Reads the last result without starting a measurement. While the engine is still
        /// measuring it records an error and returns INVALIDRESULT. Otherwise it returns the raw
        /// Value with no unit conversion, or INVALIDRESULT without recording anything when the
        /// result itself has an error.
        /// </summary>
        public double Fetch()
        {
            double ret = CEnumConvert.INVALIDRESULT;
            EngineStatus eStatus = meas.Status;
            // Status is tested as a flag set, so Measuring is detected even when other flags are
            // set alongside it.
            if ( (eStatus & EngineStatus.Measuring) != 0 )
                CEnumConvert.SetMeasError("Measurement is incomplete");
            else
            {
                Result res = meas.MeasurementResult;
                if (!res.ResultError)
                    ret = res.Value;
            }
            return ret;
        }

        public void Disconnect()
        {
            meas.RemoveInstruments();
        }

        void meas_OnMeasureEvent(MeasureEventArgs e)
        {
            // Only DataComplete events add text; every other event kind leaves result unchanged.
            if (e != MeasureEventArgs.DataComplete)
                return;

            Result res = meas.MeasurementResult;
            // The value is formatted as it stands, with no unit conversion, so the units attached
            // below describe the engine's raw result.
            string number = res.Value.ToString();
            string unit = "";
            string desc = "";
            // Outside a batch the bare number is appended with no separator or line break.
            if (bBatch == true)
            {
                // Measurement types not listed here leave desc empty, so the check below adds
                // nothing for them.
                switch (res.Type)
                {
                    case MeasurementType.AMDepth:
                        desc = "AM Depth";
                        unit = "%";
                        break;
                    case MeasurementType.FMDeviation:
                        desc = "FM Deviation";
                        unit = "Hz";
                        break;
                    case MeasurementType.PMDeviation:
                        desc = "PM Deviation";
                        unit = "rad";
                        break;
                    case MeasurementType.FrequencyCounter:
                        desc = "Frequency Counter";
                        unit = "Hz";
                        break;
                    case MeasurementType.ModulationDistortion:
                        desc = "Modulation Distortion";
                        unit = "%";
                        break;
                    case MeasurementType.ModulationRate:
                        desc = "Modulation Rate";
                        unit = "Hz";
                        break;
                    case MeasurementType.TunedRFLevel:
                        desc = "Tuned RF Level";
                        unit = "dBm";
                        break;
                    case MeasurementType.PowerMeter:
                        desc = "RF Power";
                        unit = "dBm";
                        break;
                }
                if (desc != "")
                    result += desc.PadRight(35) + number + " " + unit + "\r\n";
            }
            else
                result += number;
        }

        public void SetDefault()
        {
            // Calls SetDefault on each of the eight measurement objects. Status, calibration, each
            // object's Unit and the engine-wide settings are left as they are.
            freq.SetDefault();
            am.SetDefault();
            fm.SetDefault();
            pm.SetDefault();
            rate.SetDefault();
            dist.SetDefault();
            power.SetDefault();
            level.SetDefault();
        }
        public void BatchMeasure(string testfile)
        {
            ArrayList vector;
            GelatoGUI.XMLHandler handler = new GelatoGUI.XMLHandler();
            // Only a SerializationException is rewrapped with this message; any other load failure
            // propagates unchanged.
            try
            {
                vector = handler.LoadStateFromXML(testfile);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                throw(new Exception("File does not contain valid setup information"));
            }
            // Execute receives an enumerator over the loaded list, and bBatch changes only through
            // the events it raises.
            batch.Execute(vector.GetEnumerator());
        }
        public void BatchAbort()
        {
            batch.Abort();
        }
        public void BatchResult(string resfile)
        {
            // Blocks the caller, polling every millisecond with no timeout, until a Complete or
            // Error event clears bBatch. With no batch running it saves at once.
            while (bBatch == true)
                System.Threading.Thread.Sleep(1);
            GelatoGUI.XMLHandler handler = new GelatoGUI.XMLHandler();
            handler.SaveResultsAsXML(result, resfile);
        }
        void batch_OnBatchEvent(object sender, BatchMeasureEventArgs e)
        {
            // Error clears bBatch just as Complete does, so BatchResult also stops waiting after a
            // failed batch. Other kinds leave the flag unchanged.
            switch (e.Kind)
            {
                case BatchMeasureKind.Init:
                    bBatch = true;
                    break;
                case BatchMeasureKind.Complete:
                    bBatch = false;
                    break;
                case BatchMeasureKind.Error:
                    bBatch = false;
                    break;
            }
        }
		#endregion
	}
}
