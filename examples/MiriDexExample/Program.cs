// The library's example: connects both instruments, prints their identity, calibrates, reads
// each measurement, runs a batch file and prints its results.
using System;
using System.IO;
using Agilent.N5530S;

namespace MiriDexExample
{
    static class Program
    {
        /// <summary>
        /// Takes exactly four arguments in a fixed order: analyzer address, power meter address,
        /// batch file path and result file path. Any other count prints the usage line to standard
        /// error and exits with code 1, before any instrument is touched.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: MiriDexExample <analyzer address> <power meter address> <batch file> <result file>");
                return 1;
            }
            // Both addresses are assigned before PrintIdentity reads any identity property of
            // either instrument.
            MiriDexApplication app = new MiriDexApplication();
            app.SpectrumAnalyzer.Address = args[0];
            app.PowerMeter.Address = args[1];
            PrintIdentity("Spectrum analyzer", app.SpectrumAnalyzer);
            PrintIdentity("Power meter", app.PowerMeter);

            IMiriDexMeasurement measurement = app.Measurement;
            // The All calibration type is requested once, before any single reading is taken.
            measurement.Calibration.Calibrate(MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeAll);
            Console.WriteLine("Status after calibration: " + measurement.Status.Value);

            measurement.FrequencyCounter.Unit = MiriDexFrequencyUnitsEnum.MiriDexFrequencyUnitsMhz;
            Print(measurement, "Frequency counter", measurement.FrequencyCounter.Read(), "MHz");
            Print(measurement, "AM depth", measurement.AMDepth.Read(), "%");
            Print(measurement, "FM deviation", measurement.FMDeviation.Read(), "Hz");
            Print(measurement, "PM deviation", measurement.PMDeviation.Read(), "rad");
            Print(measurement, "Modulation rate", measurement.ModulationRate.Read(), "Hz");
            Print(measurement, "Modulation distortion", measurement.ModulationDistortion.Read(), "dB");
            Print(measurement, "RF power", measurement.RFPower.Read(), "dBm");
            measurement.TunedRFLevel.Unit = MiriDexPowerUnitsEnum.MiriDexPowerUnitsMV;
            Print(measurement, "Tuned RF level", measurement.TunedRFLevel.Read(), "mV");

            measurement.BatchMeasure(args[2]);
            // The path passed to BatchResult is the same path that File.ReadAllText reads back
            // below.
            measurement.BatchResult(args[3]);
            Console.WriteLine("Batch results in " + args[3] + " (after the single reads' numbers):");
            Console.WriteLine(File.ReadAllText(args[3]));
            app.Close();
            return 0;
        }

        /// <summary>
        /// Prints the connection flag and the identity strings on one line, in the order of the
        /// format placeholders.
        /// </summary>
        static void PrintIdentity(string name, IMiriDexHardware instrument)
        {
            Console.WriteLine("{0}: connected {1}, model {2}, serial {3}, firmware {4}, options {5}", name,
                instrument.IsConnected, instrument.Model, instrument.SerialNumber,
                instrument.FirmwareRevision, instrument.Options);
        }

        /// <summary>
        /// The name is left-aligned and padded to 22 characters, so the values line up in one
        /// column. A failed read prints the measurement's MeasureError in place of the value and
        /// unit.
        /// </summary>
        static void Print(IMiriDexMeasurement measurement, string name, double value, string unit)
        {
            // Read returns -999999999 when the measurement fails.
            if (value == -999999999)
                Console.WriteLine("{0,-22} failed: {1}", name, measurement.Status.MeasureError);
            else
                Console.WriteLine("{0,-22} {1} {2}", name, value, unit);
        }
    }
}
