/*
 * Drives each measurement of MiriDexApplication against the instruments that Rig starts on
 * loopback ports, with a signal each test sets before connecting. Each test builds its own Rig in
 * a using block, so the application and the instruments are closed afterwards. Changing a setting
 * on a measurement object and reading again shows how detector, filter, deemphasis, unit and
 * calibration settings shape the value the instruments report. Failure cases check the Rig.Invalid
 * result and the text left in Status.MeasureError.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Agilent.N5530S;
using Xunit;

namespace MiriDex.Tests
{
    public class MeasurementTests
    {
        [Fact]
        public void FrequencyCounterReadsTheCarrier()
        {
            using (Rig rig = new Rig(signal => signal.Carrier = 2.5e9))
            {
                // Exact equality is expected because the counter passes the carrier through
                // unscaled in its default unit, which EachUnitConvertsTheBaseValue shows to be Hz.
                Assert.Equal(2.5e9, rig.Measurement.FrequencyCounter.Read());
            }
        }

        [Fact]
        public void AMDepthFollowsTheDetectorAndTheHighPassFilter()
        {
            using (Rig rig = new Rig(signal => { signal.Modulation = "AM"; signal.Depth = 30; signal.Rate = 200; }))
            {
                IMiriDexAMDepth am = rig.Measurement.AMDepth;
                // The default detector gives back the 30 percent depth set on the signal, to nine
                // decimal places.
                Assert.Equal(30, am.Read(), 9);
                am.Detector = MiriDexDetectorTypeEnum.MiriDexDetectorTypeRMS;
                // With the RMS detector the expected reading is 30 divided by the square root of
                // two, 21.213, the RMS of a sine with peak 30.
                Assert.Equal(21.213, am.Read(), 3);
                am.HighPassFilter = MiriDexHighPassFilterEnum.MiriDexHighPassFilter300hz;
                // The signal's 200 Hz rate lies below the 300 Hz high-pass cutoff, and the test
                // expects the filter to leave nothing.
                Assert.Equal(0, am.Read());
            }
        }

        [Fact]
        public void FMDeviationGoesThroughTheDeemphasis()
        {
            using (Rig rig = new Rig(signal => { signal.Modulation = "FM"; signal.Deviation = 5000; signal.Rate = 1000; }))
            {
                IMiriDexFMDeviation fm = rig.Measurement.FMDeviation;
                Assert.Equal(5000, fm.Read(), 9);
                fm.Deemphasis = MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType750us;
                fm.Unit = MiriDexFrequencyUnitsEnum.MiriDexFrequencyUnitsKhz;
                // The expected value is a first-order deemphasis at the 1 kHz rate: 2π·1000·750e-6
                // ≈ 4.712, so 5 divided by the square root of 1 + 4.712² ≈ 4.818 gives about
                // 1.038, in kHz because of the unit set above.
                Assert.Equal(5 / Math.Sqrt(1 + Math.Pow(2 * Math.PI * 1000 * 750e-6, 2)), fm.Read(), 9);
                // An FM-only signal carries no AM, so AM depth is expected to read 0 rather than
                // fail.
                Assert.Equal(0, rig.Measurement.AMDepth.Read());
            }
        }

        [Fact]
        public void PMDeviationReadsTheDeviation()
        {
            using (Rig rig = new Rig(signal => { signal.Modulation = "PM"; signal.Deviation = 1.5; }))
            {
                Assert.Equal(1.5, rig.Measurement.PMDeviation.Read(), 9);
            }
        }

        [Fact]
        public void ModulationRateIsTakenFromTheChosenModulation()
        {
            using (Rig rig = new Rig(signal => { signal.Modulation = "FM"; signal.Deviation = 5000; signal.Rate = 2000; }))
            {
                IMiriDexModulationRate rate = rig.Measurement.ModulationRate;
                // The rate measurement follows only the modulation type it is set to, so it reads
                // 0 on this FM signal until switched to FM; its default type is AM, as the
                // SetDefault test shows.
                Assert.Equal(0, rate.Read());
                rate.ModulationType = MiriDexModulationTypeEnum.MiriDexModulationTypeFM;
                Assert.Equal(2000, rate.Read());
            }
        }

        [Fact]
        public void ModulationDistortionReadsInDBByDefault()
        {
            using (Rig rig = new Rig(signal => { signal.Modulation = "AM"; signal.Depth = 30; signal.Distortion = 1; }))
            {
                // A distortion of 1 percent expressed in dB is 20·log10(0.01) = -40.
                Assert.Equal(-40, rig.Measurement.ModulationDistortion.Read(), 9);
            }
        }

        [Fact]
        public void RFPowerIsCorrectedByTheCalFactorAtTheCarrier()
        {
            using (Rig rig = new Rig(signal => signal.Power = -7))
            {
                Assert.Equal(-7, rig.Measurement.RFPower.Read());
                // A one-row table pairing 100 MHz with a factor of 90 percent; dividing the power
                // by 0.9 adds 10·log10(1/0.9) ≈ 0.458 dB, so -7 becomes -6.542.
                rig.Measurement.Calibration.CalibrationTable.CalibrationFactors = new double[,] { { 100e6, 90 } };
                Assert.Equal(-6.542, rig.Measurement.RFPower.Read(), 3);
            }
        }

        [Fact]
        public void TunedRFLevelReadsThePower()
        {
            using (Rig rig = new Rig(signal => signal.Power = -20))
            {
                Assert.Equal(-20, rig.Measurement.TunedRFLevel.Read());
            }
        }

        [Fact]
        public void InitializeThenFetchGivesWhatReadGives()
        {
            using (Rig rig = new Rig(signal => { signal.Modulation = "AM"; signal.Depth = 40; }))
            {
                // Fetch returns Rig.Invalid while no measurement has been initialized.
                Assert.Equal(Rig.Invalid, rig.Measurement.Fetch());
                rig.Measurement.AMDepth.Initialize();
                // Initialize starts the AM depth measurement and Fetch then returns its 40 percent
                // result; the next check shows a Read and a later Fetch agree.
                Assert.Equal(40, rig.Measurement.Fetch());
                Assert.Equal(rig.Measurement.AMDepth.Read(), rig.Measurement.Fetch());
            }
        }

        [Fact]
        public async Task AbortEndsAMeasurementOnAnotherThreadWithAnError()
        {
            using (Rig rig = new Rig())
            {
                IMiriDexFrequencyCounter counter = rig.Measurement.FrequencyCounter;
                // A fixed 2 second gate keeps the read running long enough for Abort to reach it.
                counter.GateTimeAuto = false;
                counter.GateTimeLength = 2;
                // The event is set when the first measurement from now raises the Measuring bit,
                // so Abort is sent only once the read is under way.
                ManualResetEventSlim measuring = rig.Measuring(1);
                Task<double> read = Task.Run(() => counter.Read());
                Assert.True(measuring.Wait(5000));
                rig.Measurement.Abort();
                // The read must end within 500 ms, well under the 2 second gate, which shows Abort
                // cut it short instead of waiting for the answer.
                Assert.Same(read, await Task.WhenAny(read, Task.Delay(500)));
                Assert.Equal(Rig.Invalid, await read);
                Assert.Equal("Measurement aborted", rig.Measurement.Status.MeasureError);
                // The aborted query's late answer is dropped, not taken for the next one.
                Assert.Equal(-10, rig.Measurement.TunedRFLevel.Read());
            }
        }

        [Fact]
        public void SetDefaultPutsEachSetupBackAndKeepsTheUnit()
        {
            using (Rig rig = new Rig(signal => { signal.Modulation = "AM"; signal.Depth = 30; }))
            {
                IMiriDexMeasurement measurement = rig.Measurement;
                measurement.FrequencyCounter.GateTimeAuto = false;
                measurement.FrequencyCounter.AverageType = MiriDexAverageTypeEnum.MiriDexAverageTypePeakHold;
                measurement.AMDepth.Detector = MiriDexDetectorTypeEnum.MiriDexDetectorTypeRMS;
                measurement.AMDepth.HighPassFilter = MiriDexHighPassFilterEnum.MiriDexHighPassFilter300hz;
                measurement.AMDepth.Unit = MiriDexAMUnitsEnum.MiriDexAMUnitsDB;
                measurement.FMDeviation.Deemphasis = MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType50us;
                measurement.PMDeviation.LowPassFilter = MiriDexLowPassFilterEnum.MiriDexLowPassFilter300khz;
                measurement.ModulationRate.ModulationType = MiriDexModulationTypeEnum.MiriDexModulationTypePM;
                measurement.ModulationDistortion.BandwidthMode = MiriDexBandwidthModeEnum.MiriDexBandwidthModeManual;
                measurement.RFPower.AverageCount = 99;
                measurement.TunedRFLevel.AverageAccuracy = MiriDexAverageAccuracyEnum.MiriDexAverageAccuracyLow;
                Assert.Equal(MiriDexDetectorTypeEnum.MiriDexDetectorTypeRMS, measurement.AMDepth.Detector);
                Assert.Equal(MiriDexHighPassFilterEnum.MiriDexHighPassFilter300hz, measurement.AMDepth.HighPassFilter);

                // The checks just above confirm the setters took effect, so the checks below show
                // SetDefault reset each of them; the AM unit is the one setting expected to stay.
                rig.App.SetDefault();
                Assert.True(measurement.FrequencyCounter.GateTimeAuto);
                Assert.Equal(MiriDexAverageTypeEnum.MiriDexAverageTypeOff, measurement.FrequencyCounter.AverageType);
                Assert.Equal(MiriDexDetectorTypeEnum.MiriDexDetectorTypePositivePeak, measurement.AMDepth.Detector);
                Assert.Equal(MiriDexDeemphasisTypeEnum.MiriDexDeemphasisTypeOff, measurement.FMDeviation.Deemphasis);
                Assert.Equal(MiriDexLowPassFilterEnum.MiriDexLowPassFilter15khz, measurement.PMDeviation.LowPassFilter);
                Assert.Equal(MiriDexModulationTypeEnum.MiriDexModulationTypeAM, measurement.ModulationRate.ModulationType);
                Assert.Equal(MiriDexBandwidthModeEnum.MiriDexBandwidthModeAuto, measurement.ModulationDistortion.BandwidthMode);
                Assert.Equal(4, measurement.RFPower.AverageCount);
                Assert.Equal(MiriDexAverageAccuracyEnum.MiriDexAverageAccuracyHigh, measurement.TunedRFLevel.AverageAccuracy);
                Assert.Equal(MiriDexAMUnitsEnum.MiriDexAMUnitsDB, measurement.AMDepth.Unit);
                // The kept dB unit turns the 30 percent depth into 20·log10(0.3) ≈ -10.458 dB.
                Assert.Equal(20 * Math.Log10(0.3), measurement.AMDepth.Read(), 9);
            }
        }

        [Fact]
        public void EachUnitConvertsTheBaseValue()
        {
            using (Rig rig = new Rig(signal => { signal.Carrier = 100e6; signal.Power = -10; signal.Modulation = "AM"; signal.Depth = 50; signal.Distortion = 10; }))
            {
                IMiriDexMeasurement measurement = rig.Measurement;
                // Casting the loop index to the unit enum relies on its members being numbered 0
                // to 3 as Hz, kHz, MHz and GHz, as these readings of the 100 MHz carrier show.
                double[] frequency = { 100e6, 100e3, 100, 0.1 };
                for (int unit = 0; unit < frequency.Length; unit++)
                {
                    measurement.FrequencyCounter.Unit = (MiriDexFrequencyUnitsEnum)unit;
                    Assert.Equal(frequency[unit], measurement.FrequencyCounter.Read(), 9);
                }
                measurement.AMDepth.Unit = MiriDexAMUnitsEnum.MiriDexAMUnitsDB;
                // 50 percent depth in dB is 20·log10(0.5) ≈ -6.0206.
                Assert.Equal(-6.0206, measurement.AMDepth.Read(), 4);
                measurement.ModulationDistortion.Unit = MiriDexDistortionUnitsEnum.MiriDexDistortionUnitsPercent;
                // The 10 percent distortion set on the signal comes back unchanged in percent.
                Assert.Equal(10, measurement.ModulationDistortion.Read(), 9);
                // -10 dBm is 1e-4 W; the voltage entries are the square root of 1e-4 W times 50
                // ohms, 0.0707107 V, given in microvolts, millivolts and volts for enum values 2
                // to 4.
                double[] power = { -10, 1e-4, 70710.678, 70.710678, 0.070710678 };
                for (int unit = 0; unit < power.Length; unit++)
                {
                    measurement.TunedRFLevel.Unit = (MiriDexPowerUnitsEnum)unit;
                    // The tolerance is relative, one part in a million of each expected value,
                    // because the values run from 1e-4 to about 7e4.
                    Assert.Equal(power[unit], measurement.TunedRFLevel.Read(), Math.Abs(power[unit]) * 1e-6);
                }
            }
            using (Rig rig = new Rig(signal => { signal.Modulation = "PM"; signal.Deviation = Math.PI; }))
            {
                rig.Measurement.PMDeviation.Unit = MiriDexPMUnitsEnum.MiriDexAMUnitsDegree;
                // A deviation of π read in degrees gives 180.
                Assert.Equal(180, rig.Measurement.PMDeviation.Read(), 9);
            }
        }

        [Fact]
        public void EachReadWithItsInstrumentNotConnectedReturnsTheInvalidResult()
        {
            using (Rig rig = new Rig(connect: false))
            {
                IMiriDexMeasurement measurement = rig.Measurement;
                // These reads all go through the spectrum analyzer and are expected to fail the
                // same way.
                Func<double>[] analyzerReads =
                {
                    measurement.FrequencyCounter.Read, measurement.AMDepth.Read, measurement.FMDeviation.Read,
                    measurement.ModulationRate.Read, measurement.ModulationDistortion.Read,
                    measurement.TunedRFLevel.Read,
                };
                foreach (Func<double> read in analyzerReads)
                    Assert.Equal(Rig.Invalid, read());
                Assert.Equal(Rig.Invalid, measurement.RFPower.Read());
                // RFPower is served by the power meter, so its error names that instrument.
                Assert.Equal("Power meter is not connected", measurement.Status.MeasureError);
                Assert.Equal(Rig.Invalid, measurement.PMDeviation.Read());
                // PMDeviation comes from the analyzer, and MeasureError now holds the analyzer
                // message, so it reflects the latest failed read.
                Assert.Equal("Spectrum analyzer is not connected", measurement.Status.MeasureError);
                // Nothing was initialized, so Fetch also returns Rig.Invalid.
                Assert.Equal(Rig.Invalid, measurement.Fetch());
            }
        }
    }
}
