/*
 * Checks the measurement status register: which bits Value holds on a fresh Rig and after a read,
 * which changes raise PositiveEvent or NegativeEvent under the masks, and how the analyzer's
 * range, tuning and reference bits follow the settings sent to it. Each check reads a measurement
 * first, so the bits are inspected after a measurement has run.
 */
using System.Collections.Generic;
using Agilent.N5530S;
using Xunit;

namespace MiriDex.Tests
{
    public class StatusTests
    {
        /// <summary>
        /// The bits a fresh Rig reports before the analyzer and power meter have been calibrated or
        /// zeroed.
        /// </summary>
        const MiriDexStatusBitsEnum Needed = MiriDexStatusBitsEnum.MiriDexStatusBitsSACalNeeded
            | MiriDexStatusBitsEnum.MiriDexStatusBitsPMCalNeeded | MiriDexStatusBitsEnum.MiriDexStatusBitsPMZeroNeeded;

        [Fact]
        public void ValueHoldsWhatTheInstrumentsNeedThenMeasDone()
        {
            using (Rig rig = new Rig())
            {
                Assert.Equal(Needed, rig.Measurement.Status.Value);
                rig.Measurement.AMDepth.Read();
                // A completed read adds MeasDone while the calibration and zero bits stay set.
                Assert.Equal(Needed | MiriDexStatusBitsEnum.MiriDexStatusBitsMeasDone, rig.Measurement.Status.Value);
            }
        }

        [Fact]
        public void EventsFireForTheMaskedBitsOnlyAndAreSummed()
        {
            using (Rig rig = new Rig())
            {
                IMiriDexStatus status = rig.Measurement.Status;
                MiriDexStatus events = (MiriDexStatus)status;
                List<int> positive = new List<int>(), negative = new List<int>();
                events.PositiveEvent += positive.Add;
                events.NegativeEvent += negative.Add;
                // MeasDone is the only bit in the positive mask, so only its rising edges are
                // expected to raise PositiveEvent.
                status.PositiveMask = MiriDexStatusBitsEnum.MiriDexStatusBitsMeasDone;

                rig.Measurement.TunedRFLevel.Read();
                rig.Measurement.TunedRFLevel.Read();
                // The zero calibration is expected to add no event on either side, leaving the
                // count at the two reads.
                rig.Measurement.Calibration.Calibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeZeroPowerMeter);
                Assert.Equal(2, positive.Count);
                // The event argument is the whole status value as an int, not just the masked bit,
                // so the need bits still show at the second read.
                Assert.Equal((int)(Needed | MiriDexStatusBitsEnum.MiriDexStatusBitsMeasDone), positive[1]);
                // The sum holds only the masked bits that fired, so PositiveEventSum is MeasDone
                // alone.
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsMeasDone, status.PositiveEventSum);
                Assert.Empty(negative);
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsClear, status.NegativeEventSum);
            }
        }

        [Fact]
        public void RangeTuningAndReferenceSentToTheAnalyzerShowInValue()
        {
            using (Rig rig = new Rig(signal => { signal.Power = -10; signal.ExternalReference = 10e6; }))
            {
                IMiriDexMeasurement measurement = rig.Measurement;
                // With auto ranging off, the -10 dBm signal lies above a -20 dBm range and sets
                // SignalLevelHigh; a 0 dBm range clears it.
                measurement.RangingAuto = false;
                measurement.PowerRange = -20;
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsSignalLevelHigh, Reported(measurement));
                measurement.PowerRange = 0;
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsClear, Reported(measurement));

                measurement.TuningAuto = false;
                measurement.TunedFrequency = 90e6;
                // Tuned to 90 MHz, away from the signal, the analyzer reports SignalLevelLow and
                // the test expects MeasError as well.
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsSignalLevelLow, Reported(measurement));
                Assert.True(measurement.Status.Value.HasFlag(MiriDexStatusBitsEnum.MiriDexStatusBitsMeasError));
                measurement.TunedFrequency = 100e6;
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsClear, Reported(measurement));
                // Back on 100 MHz, the measurement ends with MeasDone and without MeasError.
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsMeasDone, measurement.Status.Value
                    & (MiriDexStatusBitsEnum.MiriDexStatusBitsMeasDone | MiriDexStatusBitsEnum.MiriDexStatusBitsMeasError));

                measurement.ReferenceLockEnabled = true;
                measurement.ExternalFrequency = 5e6;
                // The instruments run a 10 MHz external reference, so locking to 5 MHz sets
                // FreqRefUnlocked and locking to 10 MHz clears it.
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsFreqRefUnlocked, Reported(measurement));
                measurement.ExternalFrequency = 10e6;
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsClear, Reported(measurement));
            }
        }

        /// <summary>
        /// The analyzer's signal and reference bits in Value after a measurement.
        /// </summary>
        static MiriDexStatusBitsEnum Reported(IMiriDexMeasurement measurement)
        {
            // The read makes the analyzer's bits reflect the settings just made; the mask then
            // keeps only the signal-level and reference bits.
            measurement.TunedRFLevel.Read();
            return measurement.Status.Value & (MiriDexStatusBitsEnum.MiriDexStatusBitsSignalLevelHigh
                | MiriDexStatusBitsEnum.MiriDexStatusBitsSignalLevelLow | MiriDexStatusBitsEnum.MiriDexStatusBitsFreqRefUnlocked);
        }
    }
}
