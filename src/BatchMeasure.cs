/*
 * Runs a sequence of batch steps against the shared MeasurementEngine on a background thread and
 * reports progress through OnBatchEvent. Execute raises Init on the caller's thread, then starts a
 * thread that walks the steps. That thread sends each step to the engine method matching both its
 * MeasurementType and the runtime class of its Setup, and raises Complete or Error when the walk
 * ends. Abort sets a volatile flag that the loop checks between steps and cancels the engine's
 * current measurement.
 */
using System;
using System.Collections;
using System.Threading;

namespace Agilent.N5530S
{
    public enum BatchMeasureKind { Init, Complete, Error }

    public class BatchMeasureEventArgs : EventArgs
    {
        public BatchMeasureKind Kind { get; }

        public BatchMeasureEventArgs(BatchMeasureKind kind)
        {
            Kind = kind;
        }
    }

    /// <summary>
    /// One entry of a batch file: the measurement and the setup its Measure call takes.
    /// </summary>
    public class BatchStep
    {
        public MeasurementType Type { get; set; }
        public object Setup { get; set; }
    }

    /// <summary>
    /// Runs a list of BatchSteps in order on a background thread, one measurement each, on the
    /// shared engine.
    /// </summary>
    public class BatchMeasure
    {
        public delegate void BatchMeasureEventHandler(object sender, BatchMeasureEventArgs e);
        /// <summary>
        /// Handlers for Complete and Error run on the background thread that Execute starts, not on
        /// the caller's thread.
        /// </summary>
        public event BatchMeasureEventHandler OnBatchEvent;

        private MeasurementEngine engine = MeasurementEngine.GetInstance();
        /// <summary>
        /// Volatile so the background loop sees a flag that Abort sets from another thread. Execute
        /// clears it at each start.
        /// </summary>
        private volatile bool aborted;

        /// <summary>
        /// Raises Init before it returns, then Complete after the last step, or Error when the run
        /// is aborted or meets a step it can't run.
        /// </summary>
        public void Execute(IEnumerator steps)
        {
            aborted = false;
            Raise(BatchMeasureKind.Init);
            new Thread(() => Raise(Run(steps) ? BatchMeasureKind.Complete : BatchMeasureKind.Error))
                { IsBackground = true }.Start();
        }

        /// <summary>
        /// The flag is set first so the loop stops at its next check. The engine is then cancelled,
        /// so a step already waiting on an instrument query ends too. Run then returns false and
        /// Error is raised.
        /// </summary>
        public void Abort()
        {
            aborted = true;
            engine.Abort();
        }

        /// <summary>
        /// Returns true only when every step ran and no abort came. A non-BatchStep element, or a
        /// Type whose Setup is not the class that measurement takes (for example PMDeviation with a
        /// CFMDemodSetup), returns false at that step and leaves later steps unrun. A measurement
        /// that fails inside the engine does not stop the run, because the engine stores the
        /// failure in its Result instead of throwing.
        /// </summary>
        bool Run(IEnumerator steps)
        {
            while (!aborted && steps.MoveNext())
            {
                BatchStep step = steps.Current as BatchStep;
                if (step == null)
                    return false;
                switch (step.Type)
                {
                    case MeasurementType.FrequencyCounter when step.Setup is CDirectFreqSetup counter:
                        engine.MeasureFrequency(counter);
                        break;
                    case MeasurementType.AMDepth when step.Setup is CDemodLevelSetup am:
                        engine.MeasureAM(am);
                        break;
                    case MeasurementType.FMDeviation when step.Setup is CFMDemodSetup fm:
                        engine.MeasureFM(fm);
                        break;
                    case MeasurementType.PMDeviation when step.Setup is CDemodLevelSetup pm:
                        engine.MeasurePM(pm);
                        break;
                    case MeasurementType.ModulationRate when step.Setup is CDemodMeasSetup rate:
                        engine.MeasureModulationRate(rate);
                        break;
                    case MeasurementType.ModulationDistortion when step.Setup is CDemodMeasSetup distortion:
                        engine.MeasureModulationDistortion(distortion);
                        break;
                    case MeasurementType.PowerMeter when step.Setup is CRFPowerSetup power:
                        engine.MeasurePower(power);
                        break;
                    case MeasurementType.TunedRFLevel when step.Setup is CRFLevelSetup level:
                        engine.MeasureTunedLevel(level);
                        break;
                    default:
                        return false;
                }
            }
            // An abort that lands after the last step's measurement still makes the outcome Error.
            return !aborted;
        }

        void Raise(BatchMeasureKind kind)
        {
            // The handler is copied to a local, so a subscriber removed on another thread between
            // the null check and the call cannot make it null.
            BatchMeasureEventHandler handler = OnBatchEvent;
            if (handler != null)
                handler(this, new BatchMeasureEventArgs(kind));
        }
    }
}
