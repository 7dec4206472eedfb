using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
                Exception refused = Assert.Throws<Exception>(() => rig.Measurement.BatchMeasure(file));
                Assert.Equal("File does not contain valid setup information", refused.Message);
            }
            File.Delete(file);
        }

        [Fact]
        public void BatchAbortEndsTheRunAndKeepsWhatWasMeasured()
        {
            string batch = Path.GetTempFileName(), results = Path.GetTempFileName();
            File.WriteAllText(batch, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "batch.xml"))
                .Replace("<Setup i:type=\"CDirectFreqSetup\" />",
                    "<Setup i:type=\"CDirectFreqSetup\"><Auto>OnOffOFF</Auto><Time>5</Time></Setup>"));
            using (Rig rig = new Rig())
            {
                Stopwatch watch = Stopwatch.StartNew();
                rig.Measurement.BatchMeasure(batch);
                System.Threading.Thread.Sleep(300);
                rig.Measurement.BatchAbort();
                rig.Measurement.BatchResult(results);
                Assert.True(watch.ElapsedMilliseconds < 3000);
            }
            Assert.Equal(new[] { "" }, Lines(results));
            File.Delete(batch);
        }

        static string[] Lines(string file)
        {
            string text = XElement.Load(file).Value;
            File.Delete(file);
            return text.Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line != "").DefaultIfEmpty("").ToArray();
        }
    }
}
