using System;
using System.Threading;
using Agilent.N5530S;
using Instruments;
using Xunit;

// The driver sits on one shared engine, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriDex.Tests
{
    /// <summary>
    /// The stand-in instruments on free loopback ports, with the signal a test sets, and a
    /// MiriDexApplication connected to both.
    /// </summary>
    sealed class Rig : IDisposable
    {
        public const double Invalid = -999999999;

        public readonly StandInInstruments Instruments = new StandInInstruments();
        public readonly MiriDexApplication App;

        public Rig(Action<StandInInstruments> signal = null, bool connect = true)
        {
            signal?.Invoke(Instruments);
            Instruments.Start(0, 0);
            App = new MiriDexApplication();
            if (connect)
            {
                App.SpectrumAnalyzer.Address = Address(Instruments.AnalyzerPort);
                App.PowerMeter.Address = Address(Instruments.PowerMeterPort);
            }
        }

        public IMiriDexMeasurement Measurement
        {
            get { return App.Measurement; }
        }

        /// <summary>
        /// Set once the count-th measurement from now has started.
        /// </summary>
        public ManualResetEventSlim Measuring(int count)
        {
            ManualResetEventSlim started = new ManualResetEventSlim();
            App.Measurement.Status.PositiveMask = MiriDexStatusBitsEnum.MiriDexStatusBitsMeasuring;
            ((MiriDexStatus)App.Measurement.Status).PositiveEvent += status =>
            {
                if (--count == 0)
                    started.Set();
            };
            return started;
        }

        public static string Address(int port)
        {
            return "TCPIP0::127.0.0.1::" + port + "::SOCKET";
        }

        public void Dispose()
        {
            App.Close();
            Instruments.Dispose();
        }
    }
}
