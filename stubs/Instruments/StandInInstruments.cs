// Stand-in for the two devices the driver reaches: a spectrum analyzer and a power meter. It is
// not a device: it listens on two loopback ports, answers the engine's text commands, and computes
// every reading from the signal set below and the settings the engine sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Instruments
{
    public class StandInInstruments : IDisposable
    {
        // The signal at both inputs.
        public double Carrier = 100e6;      // Hz
        public double Power = -10;          // dBm
        public string Modulation = "NONE";  // NONE, AM, FM or PM
        public double Depth;                // AM depth, %
        public double Deviation;            // FM deviation in Hz, PM deviation in rad
        public double Rate = 1e3;           // modulation rate, Hz
        public double Distortion;           // modulation distortion, %
        public double ExternalReference;    // the reference wired to the analyzer, Hz; 0 for none

        // The analyzer finds the carrier within this distance of a manually tuned frequency.
        const double CaptureHz = 10e3;

        private readonly Dictionary<string, string> analyzer = new Dictionary<string, string>();
        private readonly Dictionary<string, string> powerMeter = new Dictionary<string, string>();
        private readonly List<TcpListener> listeners = new List<TcpListener>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private bool aligned, powerCalibrated, zeroed;

        public int AnalyzerPort { get; private set; }
        public int PowerMeterPort { get; private set; }

        /// <summary>
        /// The power meter's channel, as the engine last sent it.
        /// </summary>
        public int Channel
        {
            get { return (int)Setting(powerMeter, "CHAN", 1); }
        }

        /// <summary>
        /// Listens on the two loopback ports; 0 takes a free one.
        /// </summary>
        public void Start(int analyzerPort, int powerMeterPort)
        {
            AnalyzerPort = Listen(analyzerPort, analyzer, AnswerAnalyzer);
            PowerMeterPort = Listen(powerMeterPort, powerMeter, AnswerPowerMeter);
        }

        public void Dispose()
        {
            lock (clients)
            {
                listeners.ForEach(listener => listener.Stop());
                clients.ForEach(client => client.Close());
            }
        }

        int Listen(int port, Dictionary<string, string> settings, Func<string, string> answer)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listeners.Add(listener);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        lock (clients)
                            clients.Add(client);
                        new Thread(() => Serve(client, settings, answer)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception e) when (e is SocketException || e is InvalidOperationException)
                {
                    // stopped
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// One command a line: a query, ending with '?', gets one line back; any other line is a
        /// setting, "HEADER value", kept until it is sent again.
        /// </summary>
        void Serve(TcpClient client, Dictionary<string, string> settings, Func<string, string> answer)
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream());
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    int space = line.IndexOf(' ');
                    if (line.EndsWith("?"))
                        writer.WriteLine(answer(line));
                    else if (space > 0)
                        lock (settings)
                            settings[line.Substring(0, space)] = line.Substring(space + 1);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // the connection was closed, or the stand-in stopped
            }
            client.Close();
        }

        string AnswerAnalyzer(string query)
        {
            switch (query)
            {
                case "*IDN?":
                    return "StandIn,SpectrumAnalyzer,SA000001,1.0";
                case "*OPT?":
                    return ExternalReference > 0 ? "DEMOD,EXTREF" : "DEMOD";
                case "STAT?":
                    return string.Join(",", AnalyzerStatus());
                case "ALIGN?":
                    Thread.Sleep(300);
                    aligned = true;
                    return "OK";
                case "FREQ?":
                    return Number(Tuned());
            }
            if (!SignalFound())
                return "ERR no signal at " + Number(Tuned()) + " Hz";
            switch (query)
            {
                case "MEAS:FREQ?":
                    if (Text(analyzer, "FC:GATE:AUTO") == "OFF")
                        Thread.Sleep((int)(Setting(analyzer, "FC:GATE", 0) * 1000));
                    return Number(Carrier);
                case "MEAS:AM?":
                    return Number(Demodulated("AM", Depth));
                case "MEAS:FM?":
                    return Number(Demodulated("FM", Deviation));
                case "MEAS:PM?":
                    return Number(Demodulated("PM", Deviation));
                case "MEAS:RATE?":
                    return Number(InBand(Text(analyzer, "DEM:MODE")) ? Rate : 0);
                case "MEAS:DIST?":
                    return Number(InBand(Text(analyzer, "DEM:MODE")) ? Distortion : 0);
                case "MEAS:LEV?":
                    return Number(Power);
            }
            return "ERR unknown query " + query;
        }

        List<string> AnalyzerStatus()
        {
            List<string> words = new List<string>();
            if (!aligned)
                words.Add("ALIGN");
            if (!SignalFound())
                words.Add("LOW");
            if (Text(analyzer, "POW:RANG:AUTO") == "OFF" && Power > Setting(analyzer, "POW:RANG", 0))
                words.Add("HIGH");
            if (Text(analyzer, "ROSC:SOUR") == "EXT" && Setting(analyzer, "ROSC:FREQ", 0) != ExternalReference)
                words.Add("UNLOCK");
            return words;
        }

        string AnswerPowerMeter(string query)
        {
            switch (query)
            {
                case "*IDN?":
                    return "StandIn,PowerMeter,PM000001,1.0";
                case "*OPT?":
                    return "DUAL";
                case "STAT?":
                    return (powerCalibrated ? "" : "CAL,") + (zeroed ? "" : "ZERO");
                case "CAL?":
                    powerCalibrated = true;
                    return "OK";
                case "ZERO?":
                    zeroed = true;
                    return "OK";
                case "MEAS:POW?":
                    return Number(Power);
            }
            return "ERR unknown query " + query;
        }

        double Tuned()
        {
            return Text(analyzer, "FREQ:MODE") == "MAN" ? Setting(analyzer, "FREQ", 0) : Carrier;
        }

        bool SignalFound()
        {
            return Math.Abs(Tuned() - Carrier) <= CaptureHz;
        }

        /// <summary>
        /// Whether the signal carries that modulation at a rate inside the high- and low-pass band.
        /// </summary>
        bool InBand(string modulation)
        {
            return Modulation == modulation && Rate >= Setting(analyzer, "DEM:HPF", 0)
                && Rate <= Setting(analyzer, "DEM:LPF", double.MaxValue);
        }

        /// <summary>
        /// The modulation's size as the demodulator reads it: peak, or RMS for a sine; FM through
        /// the de-emphasis network.
        /// </summary>
        double Demodulated(string modulation, double size)
        {
            if (!InBand(modulation))
                return 0;
            if (Text(analyzer, "DEM:DET") == "RMS")
                size /= Math.Sqrt(2);
            if (modulation == "FM")
                size /= Math.Sqrt(1 + Math.Pow(2 * Math.PI * Rate * Setting(analyzer, "DEM:DEEM", 0), 2));
            return size;
        }

        static string Text(Dictionary<string, string> settings, string header)
        {
            lock (settings)
                return settings.TryGetValue(header, out string value) ? value : "";
        }

        static double Setting(Dictionary<string, string> settings, string header, double unset)
        {
            string text = Text(settings, header);
            return text == "" ? unset : double.Parse(text, CultureInfo.InvariantCulture);
        }

        static string Number(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
