/*
 * Checks connecting to each instrument, what is read from it, closing and reconnecting, the
 * channel setting and tuning, against the rig's analyzer and power meter. Addresses are loopback
 * socket addresses built from the rig's ports.
 */
using System.Net;
using System.Net.Sockets;
using Agilent.N5530S;
using Xunit;

namespace MiriDex.Tests
{
    public class InstrumentTests
    {
        [Fact]
        public void ANewApplicationAfterCloseWorksAgain()
        {
            // This rig is not disposed by using. Both applications are closed before its
            // instruments are stopped at the end.
            Rig rig = new Rig();
            Assert.Equal("01.01", rig.App.Revision);
            rig.App.Close();
            MiriDexApplication again = new MiriDexApplication();
            again.SpectrumAnalyzer.Address = Rig.Address(rig.Instruments.AnalyzerPort);
            // 100 MHz is the analyzer's default carrier, read through a second application after
            // the first one closed.
            Assert.Equal(100e6, again.Measurement.FrequencyCounter.Read());
            again.Close();
            rig.Instruments.Dispose();
        }

        [Fact]
        public void ConnectingReadsEachInstrumentsIdentity()
        {
            using (Rig rig = new Rig())
            {
                IMiriDexHardware sa = rig.App.SpectrumAnalyzer, pm = rig.App.PowerMeter;
                Assert.True(sa.IsConnected && pm.IsConnected);
                Assert.Equal(Rig.Address(rig.Instruments.AnalyzerPort), sa.Address);
                // The identity replies have four comma-separated fields; the first is dropped and
                // the rest give model, serial number and firmware. Options come from *OPT?, which
                // is DEMOD alone when no external reference is set.
                Assert.Equal(new[] { "SpectrumAnalyzer", "SA000001", "1.0", "DEMOD" },
                    new[] { sa.Model, sa.SerialNumber, sa.FirmwareRevision, sa.Options });
                Assert.Equal(new[] { "PowerMeter", "PM000001", "1.0", "DUAL" },
                    new[] { pm.Model, pm.SerialNumber, pm.FirmwareRevision, pm.Options });
            }
        }

        [Fact]
        public void AnAddressThatIsNoSocketOrWhereNothingListensLeavesItUnconnected()
        {
            using (Rig rig = new Rig())
            {
                rig.App.SpectrumAnalyzer.Address = "GPIB0::18::INSTR";
                Assert.False(rig.App.SpectrumAnalyzer.IsConnected);
                Assert.Equal("", rig.App.SpectrumAnalyzer.Model);

                TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
                closed.Start();
                int port = ((IPEndPoint)closed.LocalEndpoint).Port;
                // Starting and stopping a listener on port 0 yields a loopback port where nothing
                // listens.
                closed.Stop();
                rig.App.PowerMeter.Address = Rig.Address(port);
                Assert.False(rig.App.PowerMeter.IsConnected);
            }
        }

        [Fact]
        public void ChannelIsSentToThePowerMeter()
        {
            using (Rig rig = new Rig())
            {
                rig.App.PowerMeter.Channel = 2;
                rig.App.SpectrumAnalyzer.Channel = 2;
                Assert.Equal(2, rig.App.PowerMeter.Channel);
                // Only the power meter keeps the channel; the analyzer's stays 1. The rig's
                // Channel reads the CHAN setting last sent to the meter, so the 2 after the read
                // shows it was sent.
                Assert.Equal(1, rig.App.SpectrumAnalyzer.Channel);
                rig.Measurement.RFPower.Read();
                Assert.Equal(2, rig.Instruments.Channel);
            }
        }

        [Fact]
        public void DisconnectDisconnectsBoth()
        {
            using (Rig rig = new Rig())
            {
                rig.Measurement.Disconnect();
                Assert.False(rig.App.SpectrumAnalyzer.IsConnected);
                Assert.False(rig.App.PowerMeter.IsConnected);
                Assert.Equal("", rig.App.PowerMeter.SerialNumber);
            }
        }

        [Fact]
        public void AutoTuningFindsTheCarrierAndManualTuningMeasuresWhereItIsSet()
        {
            using (Rig rig = new Rig(signal => signal.Carrier = 123.4e6))
            {
                IMiriDexMeasurement measurement = rig.Measurement;
                Assert.True(measurement.TuningAuto);
                measurement.TunedFrequency = 50e6;
                measurement.FrequencyCounter.Read();
                // With auto tuning, the read replaces the 50 MHz setting with the carrier the
                // analyzer finds.
                Assert.Equal(123.4e6, measurement.TunedFrequency);

                measurement.TuningAuto = false;
                // 5 kHz off the carrier lies within the analyzer's 10 kHz capture, so the carrier
                // is still found.
                measurement.TunedFrequency = 123.405e6;
                Assert.Equal(123.4e6, measurement.FrequencyCounter.Read());
                measurement.TunedFrequency = 50e6;
                // 73.4 MHz off is outside capture. The read gives Rig.Invalid, MeasureError holds
                // the analyzer's reply, and the manual setting stays.
                Assert.Equal(Rig.Invalid, measurement.FrequencyCounter.Read());
                Assert.Equal("ERR no signal at 50000000 Hz", measurement.Status.MeasureError);
                Assert.Equal(50e6, measurement.TunedFrequency);
            }
        }
    }
}
