/*
 * Checks the calibration commands against the status bits they clear, both blocking and in the
 * background, and checks the calibration table's file round trip and its effect on RF power. The
 * rig's analyzer starts unaligned and its power meter starts uncalibrated and unzeroed. Each of
 * those stays in the STAT? answer until the matching ALIGN?, CAL? or ZERO? query has been
 * answered, so every test starts with work pending on both instruments.
 */
using System.IO;
using System.Threading;
using Agilent.N5530S;
using Xunit;

namespace MiriDex.Tests
{
    public class CalibrationTests
    {
        const MiriDexStatusBitsEnum SANeeded = MiriDexStatusBitsEnum.MiriDexStatusBitsSACalNeeded;
        const MiriDexStatusBitsEnum PMNeeded = MiriDexStatusBitsEnum.MiriDexStatusBitsPMCalNeeded;
        const MiriDexStatusBitsEnum ZeroNeeded = MiriDexStatusBitsEnum.MiriDexStatusBitsPMZeroNeeded;

        [Fact]
        public void CalibrateAllClearsEveryNeededBit()
        {
            using (Rig rig = new Rig())
            {
                rig.Measurement.Calibration.Calibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeAll);
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsClear, rig.Measurement.Status.Value);
            }
        }

        [Fact]
        public void EachTypeClearsOnlyItsOwnBit()
        {
            using (Rig rig = new Rig())
            {
                IMiriDexCalibration calibration = rig.Measurement.Calibration;
                // Trace: the three needed bits start set; the power-meter calibration clears only
                // its own, leaving the analyzer bit and the zero bit; the zero and then the
                // analyzer clear the rest.
                calibration.Calibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeCalPowerMeter);
                Assert.Equal(SANeeded | ZeroNeeded, rig.Measurement.Status.Value);
                calibration.Calibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeZeroPowerMeter);
                Assert.Equal(SANeeded, rig.Measurement.Status.Value);
                calibration.Calibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeCalSpectrumAnalyzer);
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsClear, rig.Measurement.Status.Value);
            }
        }

        [Fact]
        public void APowerMeterCalibrationFailsUnconnectedUntilOnePasses()
        {
            using (Rig rig = new Rig(connect: false))
            {
                IMiriDexCalibration calibration = rig.Measurement.Calibration;
                calibration.Calibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeCalPowerMeter);
                // With no connection, the status holds only the failure bit and no needed bit.
                // After the address is set and a calibration passes, the failure goes, and only
                // the zero is still needed; no analyzer bit appears.
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsPMCalFailed, rig.Measurement.Status.Value);
                rig.App.PowerMeter.Address = Rig.Address(rig.Instruments.PowerMeterPort);
                calibration.Calibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeCalPowerMeter);
                Assert.Equal(ZeroNeeded, rig.Measurement.Status.Value);
            }
        }

        [Fact]
        public void StartCalibrateReturnsBeforeTheCalibrationEnds()
        {
            using (Rig rig = new Rig())
            {
                IMiriDexStatus status = rig.Measurement.Status;
                ManualResetEventSlim ended = new ManualResetEventSlim();
                ((MiriDexStatus)status).NegativeEvent += bits =>
                {
                    // A negative event also fires when the analyzer bit falls. Testing the bits it
                    // carries sets ended only once Calibrating itself is clear.
                    if ((bits & (int)MiriDexStatusBitsEnum.MiriDexStatusBitsCalibrating) == 0)
                        ended.Set();
                };
                status.PositiveMask = MiriDexStatusBitsEnum.MiriDexStatusBitsCalibrating;
                status.NegativeMask = MiriDexStatusBitsEnum.MiriDexStatusBitsCalibrating | SANeeded;

                rig.Measurement.Calibration.StartCalibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeCalSpectrumAnalyzer);
                // The analyzer sleeps 300 ms while answering ALIGN?, so the calibration is still
                // running here and nothing has fallen yet.
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsClear, status.NegativeEventSum);
                Assert.True(ended.Wait(5000));
                // Calibrating rose once and later fell, along with the analyzer bit. The power
                // meter's two bits are untouched because only the analyzer was calibrated.
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsCalibrating, status.PositiveEventSum);
                Assert.Equal(MiriDexStatusBitsEnum.MiriDexStatusBitsCalibrating | SANeeded, status.NegativeEventSum);
                Assert.Equal(PMNeeded | ZeroNeeded, status.Value);
            }
        }

        [Fact]
        public void ASavedTableLoadsIntoANewApplicationAndCorrectsRFPower()
        {
            string file = Path.GetTempFileName();
            using (Rig rig = new Rig())
            {
                IMiriDexCalibrationTable table = rig.Measurement.Calibration.CalibrationTable;
                table.Model = "SENSOR-1";
                table.SerialNumber = "S42";
                table.Option = "H33";
                table.CalibrationDate = "2026-12-01";
                table.ReferenceCalFactor = 98.5;
                table.CalibrationFactors = new double[,] { { 50e6, 80 }, { 150e6, 100 } };
                table.SaveCalibrationFile(file);
            }
            using (Rig rig = new Rig(signal => signal.Power = -10))
            {
                IMiriDexCalibrationTable table = rig.Measurement.Calibration.CalibrationTable;
                // A new application starts with an empty table of zero rows and two columns, so
                // the factors below can only have come from the file.
                Assert.Equal(new double[0, 2], table.CalibrationFactors);
                table.LoadCalibrationFile(file);
                Assert.Equal(new[] { "SENSOR-1", "S42", "H33", "2026-12-01" },
                    new[] { table.Model, table.SerialNumber, table.Option, table.CalibrationDate });
                Assert.Equal(98.5, table.ReferenceCalFactor);
                Assert.Equal(new double[,] { { 50e6, 80 }, { 150e6, 100 } }, table.CalibrationFactors);

                // Linear between rows, held beyond the ends.
                IMiriDexMeasurement measurement = rig.Measurement;
                // Auto tuning moves the tuned frequency to the carrier on a read, so it is turned
                // off to keep each row's frequency.
                measurement.TuningAuto = false;
                double[,] expected = { { 100e6, 90 }, { 10e6, 80 }, { 500e6, 100 } };
                for (int i = 0; i < expected.GetLength(0); i++)
                {
                    measurement.TunedFrequency = expected[i, 0];
                    // The power meter returns −10 dBm at any frequency, so the whole correction
                    // comes from the table. At 100 MHz, halfway between 80 and 100, the factor is
                    // 90, giving −10 − 10·log10(0.9) ≈ −9.542. At 10 MHz, the 80 of the first row
                    // holds (≈ −9.031). At 500 MHz, 100 gives −10. The reference factor of 98.5
                    // takes no part in these results.
                    Assert.Equal(-10 - 10 * System.Math.Log10(expected[i, 1] / 100), measurement.RFPower.Read(), 9);
                }
            }
            File.Delete(file);
        }

        [Fact]
        public void AFileThatIsNoTableThrowsAndLeavesTheTableAndAMissingOneThrows()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "Model=SENSOR-2\nthis is no table\n");
            using (Rig rig = new Rig())
            {
                IMiriDexCalibrationTable table = rig.Measurement.Calibration.CalibrationTable;
                table.Model = "SENSOR-1";
                System.Exception error = Assert.Throws<System.Exception>(() => table.LoadCalibrationFile(file));
                Assert.Equal("File does not contain a valid calibration table", error.Message);
                // The file's first line names SENSOR-2, yet the model stays SENSOR-1, so a failed
                // load changes no field.
                Assert.Equal("SENSOR-1", table.Model);
                File.Delete(file);
                Assert.Throws<FileNotFoundException>(() => table.LoadCalibrationFile(file));
            }
        }
    }
}
