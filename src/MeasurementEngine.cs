/*
 * A process-wide single engine that holds text links to a spectrum analyzer and a power meter,
 * runs measurements and calibrations on them, and tracks a set of EngineStatus flags. Setting an
 * address property opens a link, identifies the instrument and polls its status. Each measurement
 * holds measureLock, replaces the cancellation source, sends its commands, polls status, sends one
 * query, stores a Result and raises events. Status changes go through ChangeStatus under
 * statusLock and raise StatusChange only when bits change. Close disconnects both instruments and
 * drops the shared instance, so the next GetInstance builds a new engine.
 */
using System;
using System.Globalization;
using System.Threading;

namespace Agilent.N5530S
{
    /// <summary>
    /// The engine under the driver: one shared instance that reaches the spectrum analyzer and the
    /// power meter, runs one measurement a call and keeps the status flags. Results are in base
    /// units: Hz, %, rad and dBm.
    /// </summary>
    public class MeasurementEngine
    {
        /// <summary>
        /// Raised on the thread that changed status or ran the measurement, which includes the
        /// background threads of a non-waiting Calibrate and of BatchMeasure. When raised from
        /// Measure or Calibrate, measureLock is still held.
        /// </summary>
        public delegate void MeasureEventHandler(MeasureEventArgs e);
        public event MeasureEventHandler OnMeasureEvent;

        /// <summary>
        /// The flags an analyzer poll may change. A poll or a disconnect clears only these, so
        /// power meter and activity flags are left alone.
        /// </summary>
        const EngineStatus AnalyzerReported = EngineStatus.SACalNeeded | EngineStatus.SignalLevelLow
            | EngineStatus.SignalLevelHigh | EngineStatus.FreqRefUnlocked;
        /// <summary>
        /// The Failed flags are not listed here; only calibration sets or clears them.
        /// </summary>
        const EngineStatus PowerMeterReported = EngineStatus.PMCalNeeded | EngineStatus.PMZeroNeeded;

        // The words an instrument's "STAT?" answer may list, and the flags they stand for.
        static readonly string[] StatusWords = { "ALIGN", "LOW", "HIGH", "UNLOCK", "CAL", "ZERO" };
        /// <summary>
        /// Parallel to StatusWords: the word at index i sets the flag at index i, so both arrays
        /// must keep the same order and length. An answer of "LOW,ZERO" yields SignalLevelLow and
        /// PMZeroNeeded before masking.
        /// </summary>
        static readonly EngineStatus[] StatusFlags =
        {
            EngineStatus.SACalNeeded, EngineStatus.SignalLevelLow, EngineStatus.SignalLevelHigh,
            EngineStatus.FreqRefUnlocked, EngineStatus.PMCalNeeded, EngineStatus.PMZeroNeeded,
        };

        // What the analyzer is sent for each setup enum, indexed by the enum's value.
        static readonly string[] Detectors = { "POS", "NEG", "AVER", "RMS" };
        /// <summary>
        /// Indexed by HPFilterType: HPFilter50Hz (1) sends 50.
        /// </summary>
        static readonly double[] HighPassHz = { 20, 50, 300 };
        static readonly double[] LowPassHz = { 3e3, 15e3, 30e3, 300e3 };
        /// <summary>
        /// Indexed by DeemphasisType: DeemphasisOff sends 0, and Deemphasis75us sends 7.5E-05 in
        /// round-trip form.
        /// </summary>
        static readonly double[] DeemphasisSeconds = { 0, 25e-6, 50e-6, 75e-6, 750e-6 };
        /// <summary>
        /// Indexed by DemodMode.
        /// </summary>
        static readonly string[] Modes = { "AM", "FM", "PM" };

        /// <summary>
        /// Read and written only under instanceLock.
        /// </summary>
        static MeasurementEngine instance;
        static readonly object instanceLock = new object();

        /// <summary>
        /// measureLock serializes measurements and calibrations on the links. statusLock guards
        /// only the status bits, so ChangeStatus can run while a measurement holds measureLock.
        /// </summary>
        private readonly object measureLock = new object();
        private readonly object statusLock = new object();
        private EngineStatus status;
        /// <summary>
        /// Replaced each time Measure starts, so a cancel issued before that start does not reach
        /// the new measurement. Calibration queries do not take this token.
        /// </summary>
        private CancellationTokenSource abort = new CancellationTokenSource();
        private InstrumentLink sa;
        private InstrumentLink pm;
        private string saAddress = "";
        private string pmAddress = "";
        /// <summary>
        /// Kept even with no power meter connected. Assigning PowerMeterAddress later does not
        /// resend it.
        /// </summary>
        private PowerMeterChannelEnum channel = PowerMeterChannelEnum.Channel1;

        /// <summary>
        /// The shared engine; a new one after Close.
        /// </summary>
        public static MeasurementEngine GetInstance()
        {
            // The lock makes concurrent first calls share one instance.
            lock (instanceLock)
            {
                if (instance == null)
                    instance = new MeasurementEngine();
                return instance;
            }
        }

        /// <summary>
        /// Set only by Start and cleared by Close. The measure methods do not check it.
        /// </summary>
        public bool MeasurementEngineReady { get; private set; }
        public bool IsContinuous { get; set; }
        /// <summary>
        /// Read without statusLock, so a reader may see the value from just before a concurrent
        /// change.
        /// </summary>
        public EngineStatus Status { get { return status; } }
        /// <summary>
        /// Until the first measurement this holds an error, so an early reader sees ResultError
        /// set.
        /// </summary>
        public Result MeasurementResult { get; private set; } =
            new Result(MeasurementType.FrequencyCounter, new InvalidOperationException("No measurement has been made"));
        public CCalTable CalTable { get; set; } = new CCalTable();

        // Sent to the spectrum analyzer before each of its measurements.
        public ReferenceType Reference { get; set; } = ReferenceType.Internal;
        /// <summary>
        /// ReferenceFrequency defaults to 10 MHz. Frequency defaults to 1 GHz, and each auto-tuned
        /// analyzer measurement rewrites it.
        /// </summary>
        public double ReferenceFrequency { get; set; } = 10e6;
        public TuneMode TuneMode { get; set; } = TuneMode.Auto;
        public double Frequency { get; set; } = 1e9;
        public bool IsAutoRange { get; set; } = true;
        /// <summary>
        /// Defaults to 0, and it is sent even when IsAutoRange is true.
        /// </summary>
        public double PowerRange { get; set; }

        public void Start()
        {
            MeasurementEngineReady = true;
        }

        /// <summary>
        /// Disconnecting first clears both instruments' reported flags. The shared instance is
        /// cleared only if it is still this engine, so closing an old engine leaves a newer one in
        /// place.
        /// </summary>
        public void Close()
        {
            RemoveInstruments();
            MeasurementEngineReady = false;
            lock (instanceLock)
            {
                if (instance == this)
                    instance = null;
            }
        }

        #region instruments
        public string SpectrumAnalyzerAddress
        {
            get { return saAddress; }
            // Closes any existing link, then opens, identifies and polls the new one. If any of
            // those throws, the exception reaches the caller with saAddress already holding the
            // new value.
            set
            {
                DisconnectPSA();
                saAddress = value;
                sa = new InstrumentLink(value);
                sa.Identify();
                SAPoll();
            }
        }

        public string PowerMeterAddress
        {
            get { return pmAddress; }
            set
            {
                DisconnectPM();
                pmAddress = value;
                pm = new InstrumentLink(value);
                pm.Identify();
                PMPoll();
            }
        }

        public string SpectrumAnalyzerModel { get { return sa == null ? "" : sa.Model; } }
        public string SpectrumAnalyzerSerialNumber { get { return sa == null ? "" : sa.SerialNumber; } }
        public string SpectrumAnalyzerVersion { get { return sa == null ? "" : sa.Version; } }
        public string SpectrumAnalyzerOptions { get { return sa == null ? "" : sa.Options; } }
        public string PowerMeterModel { get { return pm == null ? "" : pm.Model; } }
        public string PowerMeterSerialNumber { get { return pm == null ? "" : pm.SerialNumber; } }
        public string PowerMeterVersion { get { return pm == null ? "" : pm.Version; } }
        public string PowerMeterOptions { get { return pm == null ? "" : pm.Options; } }

        /// <summary>
        /// The enum values are the channel numbers, so Channel2 sends "CHAN 2".
        /// </summary>
        public PowerMeterChannelEnum PowerMeterChannel
        {
            get { return channel; }
            set
            {
                channel = value;
                if (pm != null)
                    pm.Send("CHAN " + (int)value);
            }
        }

        public bool IsSpectrumAnalyzerConnected()
        {
            return sa != null;
        }

        public bool IsPowerMeterConnected()
        {
            return pm != null;
        }

        /// <summary>
        /// The analyzer flags are cleared even when nothing was connected. StatusChange is raised
        /// only if one of them was set.
        /// </summary>
        public void DisconnectPSA()
        {
            if (sa != null)
                sa.Close();
            sa = null;
            ChangeStatus(AnalyzerReported, 0);
        }

        public void DisconnectPM()
        {
            if (pm != null)
                pm.Close();
            pm = null;
            ChangeStatus(PowerMeterReported, 0);
        }

        public void RemoveInstruments()
        {
            DisconnectPSA();
            DisconnectPM();
        }
        #endregion

        #region status
        /// <summary>
        /// With no link, the poll returns without touching status.
        /// </summary>
        public void SAPoll()
        {
            Poll(sa, AnalyzerReported);
        }

        public void PMPoll()
        {
            Poll(pm, PowerMeterReported);
        }

        /// <summary>
        /// Takes the flags among reported from the instrument's "STAT?" answer; a measurement's poll
        /// ends when that measurement is aborted.
        /// </summary>
        void Poll(InstrumentLink link, EngineStatus reported, CancellationToken aborted = default(CancellationToken))
        {
            if (link == null)
                return;
            // The answer is split on commas, and each word must match exactly, case included:
            // "LOW" matches, but "low" or "LOW " does not.
            string[] words = link.Query("STAT?", aborted).Split(',');
            EngineStatus now = 0;
            for (int i = 0; i < StatusWords.Length; i++)
            {
                if (Array.IndexOf(words, StatusWords[i]) >= 0)
                    now |= StatusFlags[i];
            }
            // Masking with reported keeps a word outside this instrument's group from touching
            // other flags. ChangeStatus also clears each reported flag absent from the answer:
            // with SignalLevelLow set, an analyzer answer of "ALIGN" sets SACalNeeded and clears
            // SignalLevelLow.
            ChangeStatus(reported, now & reported);
        }

        /// <summary>
        /// Clears, then sets, flags, and raises StatusChange when that changes the status.
        /// </summary>
        void ChangeStatus(EngineStatus clear, EngineStatus set)
        {
            EngineStatus before, after;
            lock (statusLock)
            {
                before = status;
                // Clear runs before set, so a flag in both masks ends up set.
                status = (status & ~clear) | set;
                after = status;
            }
            // The event is raised outside statusLock, so a handler can read Status or change it
            // again without waiting on that lock.
            if (after != before)
                Raise(MeasureEventArgs.StatusChange);
        }

        void Raise(MeasureEventArgs e)
        {
            // Copied to a local so an unsubscribe on another thread cannot null it between the
            // check and the call.
            MeasureEventHandler handler = OnMeasureEvent;
            if (handler != null)
                handler(e);
        }
        #endregion

        #region calibration
        /// <summary>
        /// Amplitude aligns the analyzer, Power calibrates the power meter with the table's
        /// reference cal factor, Zero zeroes it, CalibrateAll does all three. Without wait it runs
        /// on a background thread.
        /// </summary>
        public void Calibrate(CalibrateEnum type, bool wait)
        {
            // Without wait, the call returns at once and repeats itself with wait true on a
            // background thread. Errors there reach no caller and show only in the Failed flags.
            if (!wait)
            {
                new Thread(() => Calibrate(type, true)) { IsBackground = true }.Start();
                return;
            }
            lock (measureLock)
            {
                // Calibrating stays set across every requested step. Each step catches its own
                // errors, so a failing step does not stop the ones after it.
                ChangeStatus(0, EngineStatus.Calibrating);
                bool all = type == CalibrateEnum.CalibrateAll;
                if (all || type == CalibrateEnum.Amplitude)
                    Calibrate(sa, null, "ALIGN?", EngineStatus.SACalNeeded, EngineStatus.SACalFailed);
                // The reference cal factor is sent before "CAL?", and only for Power or
                // CalibrateAll.
                if (all || type == CalibrateEnum.Power)
                    Calibrate(pm, "CAL:RCF " + Number(CalTable.ReferenceCalFactor), "CAL?",
                        EngineStatus.PMCalNeeded, EngineStatus.PMCalFailed);
                if (all || type == CalibrateEnum.Zero)
                    Calibrate(pm, null, "ZERO?", EngineStatus.PMZeroNeeded, EngineStatus.PMZeroFailed);
                ChangeStatus(EngineStatus.Calibrating, 0);
            }
        }

        /// <summary>
        /// Success clears both the needed and the failed flag, and the answer text is not examined.
        /// Any exception, such as no link, a closed connection or an "ERR" answer, sets the failed
        /// flag and leaves the needed flag as it was.
        /// </summary>
        void Calibrate(InstrumentLink link, string setting, string query, EngineStatus needed, EngineStatus failed)
        {
            try
            {
                if (link == null)
                    throw new InvalidOperationException("Instrument is not connected");
                if (setting != null)
                    link.Send(setting);
                link.Query(query);
                ChangeStatus(needed | failed, 0);
            }
            catch (Exception)
            {
                ChangeStatus(0, failed);
            }
        }
        #endregion

        #region measurements
        /// <summary>
        /// Ends, with an error, a measurement that runs on another thread.
        /// </summary>
        public void Abort()
        {
            // A query waiting on the current token throws OperationCanceledException, and Measure
            // stores that as an error Result with MeasureError. Only the status poll and the main
            // query watch the token; sends and the later FREQ? query do not.
            abort.Cancel();
        }

        public void MeasureFrequency(CDirectFreqSetup setup)
        {
            // Time is sent even when setup.Auto turns automatic gating on.
            MeasureOnAnalyzer(MeasurementType.FrequencyCounter, "MEAS:FREQ?", link =>
            {
                Send(link, setup.Average);
                link.Send("FC:GATE:AUTO " + OnOffText(setup.Auto == OnOff.OnOffON));
                link.Send("FC:GATE " + Number(setup.Time));
                link.Send("FC:RBW " + Number(setup.Rbw));
            });
        }

        public void MeasureAM(CDemodLevelSetup setup)
        {
            MeasureOnAnalyzer(MeasurementType.AMDepth, "MEAS:AM?", link => Send(link, setup));
        }

        public void MeasureFM(CFMDemodSetup setup)
        {
            MeasureOnAnalyzer(MeasurementType.FMDeviation, "MEAS:FM?", link => Send(link, setup));
        }

        public void MeasurePM(CDemodLevelSetup setup)
        {
            MeasureOnAnalyzer(MeasurementType.PMDeviation, "MEAS:PM?", link => Send(link, setup));
        }

        public void MeasureModulationRate(CDemodMeasSetup setup)
        {
            MeasureOnAnalyzer(MeasurementType.ModulationRate, "MEAS:RATE?", link => Send(link, setup));
        }

        public void MeasureModulationDistortion(CDemodMeasSetup setup)
        {
            MeasureOnAnalyzer(MeasurementType.ModulationDistortion, "MEAS:DIST?", link => Send(link, setup));
        }

        public void MeasureTunedLevel(CRFLevelSetup setup)
        {
            MeasureOnAnalyzer(MeasurementType.TunedRFLevel, "MEAS:LEV?", link =>
            {
                link.Send("LEV:RBW " + Number(setup.Rbw));
                link.Send("AVER:COUN " + setup.Averages);
                // The Accuracy name is uppercased, so High sends "LEV:ACC HIGH".
                link.Send("LEV:ACC " + setup.Accuracy.ToString().ToUpperInvariant());
                link.Send("LEV:RHOL " + OnOffText(setup.RangeHold));
            });
        }

        /// <summary>
        /// RF power from the power meter, corrected by the table's cal factor at the tuned
        /// frequency; its status is read before the query, as on the analyzer.
        /// </summary>
        public void MeasurePower(CRFPowerSetup setup)
        {
            Measure(MeasurementType.PowerMeter, pm, "Power meter", link =>
            {
                link.Send("AVER:AUTO " + OnOffText(setup.Auto == OnOff.OnOffON));
                link.Send("AVER:COUN " + setup.Count);
                // The poll takes the abort token, so an abort during it ends the measurement
                // before MEAS:POW? is sent.
                Poll(link, PowerMeterReported, abort.Token);
                double dBm = Number(link.Query("MEAS:POW?", abort.Token));
                // The correction subtracts 10·log10(factor/100) dB. At 95 % that is +0.223 dB, so
                // −10.000 dBm reads −9.777 dBm, and 100 % changes nothing. Frequency may have been
                // moved by the last auto-tuned analyzer measurement.
                return dBm - 10 * Math.Log10(CalTable.FactorAt(Frequency) / 100);
            });
        }

        /// <summary>
        /// Sends the reference, tuning and range, then the setup, reads the analyzer's status before
        /// MeasureError can be raised, then the query; with auto tuning Frequency takes the carrier
        /// the analyzer found.
        /// </summary>
        void MeasureOnAnalyzer(MeasurementType type, string query, Action<InstrumentLink> sendSetup)
        {
            Measure(type, sa, "Spectrum analyzer", link =>
            {
                // The reference, tuning and range are sent before every analyzer measurement,
                // ahead of the setup's own commands.
                link.Send("ROSC:SOUR " + (Reference == ReferenceType.External ? "EXT" : "INT"));
                link.Send("ROSC:FREQ " + Number(ReferenceFrequency));
                link.Send("FREQ:MODE " + (TuneMode == TuneMode.Auto ? "AUTO" : "MAN"));
                link.Send("FREQ " + Number(Frequency));
                link.Send("POW:RANG:AUTO " + OnOffText(IsAutoRange));
                link.Send("POW:RANG " + Number(PowerRange));
                sendSetup(link);
                // The poll runs after the setup and before the query, so the flags describe the
                // configured state by the time MeasureError or DataComplete is raised.
                Poll(link, AnalyzerReported, abort.Token);
                double value = Number(link.Query(query, abort.Token));
                // With auto tuning, Frequency is replaced after each successful analyzer
                // measurement, and the next measurement sends that found carrier back as FREQ.
                if (TuneMode == TuneMode.Auto)
                    Frequency = Number(link.Query("FREQ?"));
                return value;
            });
        }

        /// <summary>
        /// Runs one measurement with Measuring set, stores its Result, then raises DataComplete
        /// and MeasureEnd, or MeasureError.
        /// </summary>
        void Measure(MeasurementType type, InstrumentLink link, string instrument, Func<InstrumentLink, double> run)
        {
            lock (measureLock)
            {
                // A fresh source means an earlier Abort does not cancel this measurement.
                abort = new CancellationTokenSource();
                ChangeStatus(0, EngineStatus.Measuring);
                try
                {
                    if (link == null)
                        throw new InvalidOperationException(instrument + " is not connected");
                    // Any exception from run becomes an error Result instead of leaving this
                    // method. That covers a missing link, an unparsable answer, "ERR", a closed
                    // connection and an abort.
                    MeasurementResult = new Result(type, run(link));
                }
                catch (Exception e)
                {
                    MeasurementResult = new Result(type, e);
                }
                // Measuring is cleared before the result events, so their handlers see it off.
                ChangeStatus(EngineStatus.Measuring, 0);
                if (MeasurementResult.ResultError)
                    Raise(MeasureEventArgs.MeasureError);
                else
                {
                    Raise(MeasureEventArgs.DataComplete);
                    Raise(MeasureEventArgs.MeasureEnd);
                }
            }
        }

        /// <summary>
        /// The style name is uppercased, so PeakHold sends "AVER:TYPE PEAKHOLD".
        /// </summary>
        static void Send(InstrumentLink link, CAverageSetup average)
        {
            link.Send("AVER:TYPE " + average.Style.ToString().ToUpperInvariant());
            link.Send("AVER:COUN " + average.Count);
        }

        static void Send(InstrumentLink link, CDemodLevelSetup setup)
        {
            CFilterSetup filter = setup.FilterSetup;
            // Enum values index the tables. A value outside a table throws inside the measurement
            // and becomes an error Result.
            link.Send("DEM:DET " + Detectors[(int)setup.Detector]);
            link.Send("DEM:HPF " + Number(HighPassHz[(int)filter.HighPassFilter]));
            link.Send("DEM:LPF " + Number(LowPassHz[(int)filter.LowPassFilter]));
            link.Send("DEM:IFBW " + Number(filter.IFBandwidth));
            link.Send("DEM:BWM " + filter.BandwidthMode.ToString().ToUpperInvariant());
            Send(link, filter.Average);
        }

        static void Send(InstrumentLink link, CFMDemodSetup setup)
        {
            // All detector and filter commands go out before the deemphasis.
            Send(link, setup.DetectorSetup);
            link.Send("DEM:DEEM " + Number(DeemphasisSeconds[(int)setup.Deemphasis]));
        }

        static void Send(InstrumentLink link, CDemodMeasSetup setup)
        {
            // The demodulation mode is sent before the detector and filter settings.
            link.Send("DEM:MODE " + Modes[(int)setup.Mode]);
            Send(link, setup.DetectorFilterSetup);
        }
        #endregion

        static string OnOffText(bool on)
        {
            return on ? "ON" : "OFF";
        }

        /// <summary>
        /// Round-trip format with the invariant culture always uses '.', so 0.5 goes out as "0.5"
        /// and 1e9 as "1000000000".
        /// </summary>
        static string Number(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        static double Number(string text)
        {
            // An answer that is not a number throws FormatException here, and Measure turns it
            // into an error Result.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
