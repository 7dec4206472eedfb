/*
 * Drives batch files through the measurement against the rig's two instruments and checks the
 * report that BatchResult writes. Lines reads each report back and deletes it; the refusal test
 * checks the error and writes no report.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace MiriDex.Tests
{
    public class BatchTests
    {
        [Fact]
        public void TheSampleBatchSavesOneLineForEachMeasurement()
        {
            string results = Path.GetTempFileName();
            using (Rig rig = new Rig(signal => { signal.Modulation = "AM"; signal.Depth = 40; signal.Rate = 400; signal.Distortion = 2; signal.Power = -3; }))
            {
                rig.Measurement.BatchMeasure(Path.Combine(AppContext.BaseDirectory, "batch.xml"));
                rig.Measurement.BatchResult(results);
            }
            // Each line is the name padded to 35 columns, then value and unit. The depth is 40/√2
            // because the analyzer divides the depth by √2 only when its RMS detector is set, so
            // the sample batch's AM step has to select that detector.
            Assert.Equal(new[]
            {
                "Frequency Counter".PadRight(35) + "100000000 Hz",
                "AM Depth".PadRight(35) + (40 / Math.Sqrt(2)) + " %",
                "Modulation Rate".PadRight(35) + "400 Hz",
                "Modulation Distortion".PadRight(35) + "2 %",
                "RF Power".PadRight(35) + "-3 dBm",
            }, Lines(results));
        }

        [Fact]
        public void AFileWithNoValidSetupIsRefused()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Results>no setup</Results>");
            using (Rig rig = new Rig())
            {
                // Assert.Throws matches the exact type, so a subclass such as
                // SerializationException would fail the test; BatchMeasure must raise a plain
                // Exception with this message.
                Exception refused = Assert.Throws<Exception>(() => rig.Measurement.BatchMeasure(file));
                Assert.Equal("File does not contain valid setup information", refused.Message);
            }
            File.Delete(file);
        }

        [Fact]
        public void BatchAbortEndsTheRunAndKeepsWhatWasMeasured()
        {
            string batch = Path.GetTempFileName(), results = Path.GetTempFileName();
            string am = "<BatchStep><Setup i:type='CDemodLevelSetup' /><Type>AMDepth</Type></BatchStep>";
            // Three steps: AM depth with default settings, then a count with the automatic gate
            // off and a 5 s gate, then AM depth again. The analyzer waits out a manual gate before
            // it answers, so the middle step keeps the run busy.
            File.WriteAllText(batch, "<ArrayOfBatchStep xmlns='http://schemas.datacontract.org/2004/07/Agilent.N5530S'"
                + " xmlns:i='http://www.w3.org/2001/XMLSchema-instance'>" + am
                + "<BatchStep><Setup i:type='CDirectFreqSetup'><Auto>OnOffOFF</Auto><Time>5</Time></Setup>"
                + "<Type>FrequencyCounter</Type></BatchStep>" + am + "</ArrayOfBatchStep>");
            using (Rig rig = new Rig(signal => { signal.Modulation = "AM"; signal.Depth = 30; }))
            {
                ManualResetEventSlim counting = rig.Measuring(2);
                Stopwatch watch = Stopwatch.StartNew();
                rig.Measurement.BatchMeasure(batch);
                Assert.True(counting.Wait(5000));
                rig.Measurement.BatchAbort();
                rig.Measurement.BatchResult(results);
                // The time runs from before BatchMeasure and must stay under 3 s, less than the 5
                // s gate, so BatchAbort has to end the run without waiting for the count to
                // answer.
                Assert.True(watch.ElapsedMilliseconds < 3000);
            }
            // Only the first step's line is kept. It reads 30 % because the default Positive
            // detector gives the depth unscaled; the count and the third step leave no line.
            Assert.Equal(new[] { "AM Depth".PadRight(35) + "30 %" }, Lines(results));
            File.Delete(batch);
        }

        static string[] Lines(string file)
        {
            string text = XElement.Load(file).Value;
            File.Delete(file);
            // Trailing '\r' is removed and blank lines are dropped, so the line-ending style and a
            // final newline do not affect the comparison.
            return text.Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line != "").ToArray();
        }
    }
}
