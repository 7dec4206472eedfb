// Starts the stand-in spectrum analyzer and power meter (see StandInInstruments.cs) on two
// loopback ports, with the signal given by the options, until the process is stopped.
using System;
using System.Globalization;
using System.Threading;

namespace Instruments
{
    static class Program
    {
        const string Usage = "options: --analyzer-port 5025 --power-meter-port 5026 --carrier Hz --power dBm"
            + " --modulation NONE|AM|FM|PM --depth % --deviation Hz|rad --rate Hz --distortion % --reference Hz";

        static int Main(string[] args)
        {
            StandInInstruments instruments = new StandInInstruments();
            int analyzerPort = 5025, powerMeterPort = 5026;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--analyzer-port": analyzerPort = int.Parse(value); break;
                    case "--power-meter-port": powerMeterPort = int.Parse(value); break;
                    case "--carrier": instruments.Carrier = Number(value); break;
                    case "--power": instruments.Power = Number(value); break;
                    case "--modulation": instruments.Modulation = value.ToUpperInvariant(); break;
                    case "--depth": instruments.Depth = Number(value); break;
                    case "--deviation": instruments.Deviation = Number(value); break;
                    case "--rate": instruments.Rate = Number(value); break;
                    case "--distortion": instruments.Distortion = Number(value); break;
                    case "--reference": instruments.ExternalReference = Number(value); break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i] + "\n" + Usage);
                        return 1;
                }
            }
            instruments.Start(analyzerPort, powerMeterPort);
            Console.WriteLine("Stand-in spectrum analyzer at TCPIP0::127.0.0.1::" + instruments.AnalyzerPort + "::SOCKET");
            Console.WriteLine("Stand-in power meter at TCPIP0::127.0.0.1::" + instruments.PowerMeterPort + "::SOCKET");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
