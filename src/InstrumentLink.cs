using System;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Agilent.N5530S
{
    /// <summary>
    /// A text connection to one instrument at a socket resource, TCPIP0::host::port::SOCKET: one
    /// command a line; a query ends with '?' and is answered by one line, and an answer that starts
    /// with "ERR" is the instrument's error.
    /// </summary>
    internal class InstrumentLink
    {
        static readonly Regex SocketResource = new Regex(@"^TCPIP\d*::([^:]+)::(\d+)::SOCKET$", RegexOptions.IgnoreCase);

        private readonly object exchange = new object();
        private TcpClient client;
        private StreamReader reader;
        private StreamWriter writer;
        private Task<string> pending;

        internal string Model = "";
        internal string SerialNumber = "";
        internal string Version = "";
        internal string Options = "";

        internal InstrumentLink(string address)
        {
            Match resource = SocketResource.Match(address ?? "");
            if (!resource.Success)
                throw new ArgumentException("Not a socket resource: " + address);
            client = new TcpClient(resource.Groups[1].Value, int.Parse(resource.Groups[2].Value));
            reader = new StreamReader(client.GetStream());
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
        }

        /// <summary>
        /// Reads the identity: "*IDN?" answers maker, model, serial number and firmware.
        /// </summary>
        internal void Identify()
        {
            string[] identity = Query("*IDN?").Split(',');
            Model = identity[1];
            SerialNumber = identity[2];
            Version = identity[3];
            Options = Query("*OPT?");
        }

        internal void Send(string command)
        {
            lock (exchange)
                writer.WriteLine(command);
        }

        /// <summary>
        /// Sends a query and waits for its answer, or until abort is cancelled; the answer of an
        /// aborted query is read and dropped before the next one.
        /// </summary>
        internal string Query(string command, CancellationToken abort = default(CancellationToken))
        {
            lock (exchange)
            {
                if (pending != null)
                    pending.Wait();
                pending = null;
                writer.WriteLine(command);
                Task<string> answer = reader.ReadLineAsync();
                try
                {
                    Task.WaitAny(new Task[] { answer }, abort);
                }
                catch (OperationCanceledException)
                {
                    pending = answer;
                    throw new OperationCanceledException("Measurement aborted");
                }
                string line = answer.GetAwaiter().GetResult();
                if (line == null)
                    throw new IOException("The instrument closed the connection");
                if (line.StartsWith("ERR"))
                    throw new InvalidOperationException(line);
                return line;
            }
        }

        internal void Close()
        {
            client.Close();
        }
    }
}
