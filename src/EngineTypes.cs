/*
 * Declares the enums shared by the engine, its setups and its results, plus the unit strings and
 * the Result type that carries one measurement's outcome. Several enums serve as array indexes, so
 * their member order must stay in step with the arrays that read them. These are MyConstString's
 * unit arrays here and the engine's detector, filter, deemphasis and mode tables. Result converts
 * its base-unit value to a display unit by matching the unit string.
 */
using System;

namespace Agilent.N5530S
{
    public enum TallalorHardwareType { SpectrumAnalyzer, PowerMeter }

    /// <summary>
    /// Cast to and from the driver's short channel number, so the values are the channel numbers.
    /// </summary>
    public enum PowerMeterChannelEnum { Channel1 = 1, Channel2 = 2 }

    public enum ReferenceType { Internal, External }

    public enum TuneMode { Auto, Manual }

    /// <summary>
    /// Each flag is its own bit, so one status value can hold any combination. The engine clears
    /// and sets groups of them with masks.
    /// </summary>
    [Flags]
    public enum EngineStatus
    {
        Measuring = 0x001,
        Calibrating = 0x002,
        SACalNeeded = 0x004,
        SACalFailed = 0x008,
        PMCalNeeded = 0x010,
        PMCalFailed = 0x020,
        PMZeroNeeded = 0x040,
        PMZeroFailed = 0x080,
        SignalLevelLow = 0x100,
        SignalLevelHigh = 0x200,
        FreqRefUnlocked = 0x400,
    }

    /// <summary>
    /// These are event kinds, not EventArgs classes. A successful measurement raises DataComplete,
    /// then MeasureEnd.
    /// </summary>
    public enum MeasureEventArgs { DataComplete, MeasureEnd, MeasureError, StatusChange }

    public enum MeasurementType
    {
        FrequencyCounter, AMDepth, FMDeviation, PMDeviation, ModulationRate, ModulationDistortion,
        PowerMeter, TunedRFLevel,
    }

    public enum AvgStyle { AverageOFF, Normal, Exponential, PeakHold }

    public enum OnOff { OnOffOFF, OnOffON }

    public enum DemodMode { AmplitudeMod, FreqMod, PhaseMod }

    public enum DetectorType { Positive, Negative, Average, RMS }

    public enum HPFilterType { HPFilter20Hz, HPFilter50Hz, HPFilter300Hz }

    public enum LPFilterType { LPFilter3Khz, LPFilter15Khz, LPFilter30Khz, LPFilter300Khz }

    public enum DeemphasisType { DeemphasisOff, Deemphasis25us, Deemphasis50us, Deemphasis75us, Deemphasis750us }

    public enum AccuracyMode { Low, High, Manual }

    public enum BwMode { Minimum, Auto, Manual }

    public enum CalibrateEnum { Amplitude, Power, Zero, CalibrateAll }

    public enum FrequencyUnit { Hz, Khz, Mhz, Ghz }

    public enum ModulationUnit { Percent, DB }

    public enum PhaseUnit { Rad, Degrees }

    public enum PowerUnit { DBM, Watt, UV, MV, Volt }

    public enum RelativeUnit { Percent, DB }

    /// <summary>
    /// Unit strings, indexed by the unit enums above; Result.DerivedValue takes them.
    /// </summary>
    public static class MyConstString
    {
        /// <summary>
        /// Index i is the power of 1000 that DerivedValue divides by: "MHz" at index 2 turns 2.5e6
        /// Hz into 2.5.
        /// </summary>
        public static readonly string[] FreqUnit = { "Hz", "kHz", "MHz", "GHz" };
        public static readonly string[] AMUnit = { "%", "dB" };
        public static readonly string[] PMUnit = { "rad", "deg" };
        public static readonly string[] PowerUnit = { "dBm", "W", "uV", "mV", "V" };
        public static readonly string[] RelativeUnit = { "%", "dB" };
    }

    /// <summary>
    /// One measurement's outcome: the value in its base unit (Hz, %, rad or dBm), or the error.
    /// </summary>
    public class Result
    {
        public MeasurementType Type { get; }
        public double Value { get; }
        public bool ResultError { get; }
        public Exception Exception { get; }

        /// <summary>
        /// A success: ResultError stays false and Exception stays null.
        /// </summary>
        public Result(MeasurementType type, double value)
        {
            Type = type;
            Value = value;
        }

        public Result(MeasurementType type, Exception error)
        {
            Type = type;
            ResultError = true;
            Exception = error;
        }

        /// <summary>
        /// The value in one of MyConstString's units; power in volts is across 50 ohm.
        /// </summary>
        public double DerivedValue(string unit)
        {
            // Frequency units are checked first, so a frequency unit string never reaches the
            // power branch.
            int frequency = Array.IndexOf(MyConstString.FreqUnit, unit);
            if (frequency >= 0)
                return Value / Math.Pow(1000, frequency);
            // Depth in dB is 20·log10 of the depth as a fraction: 50 % gives 20·log10(0.5) ≈ −6.02
            // dB.
            if (unit == MyConstString.AMUnit[(int)ModulationUnit.DB])
                return 20 * Math.Log10(Value / 100);
            if (unit == MyConstString.PMUnit[(int)PhaseUnit.Degrees])
                return Value * 180 / Math.PI;
            // dBm to watts: 30 dBm gives 10^0 = 1 W, and 0 dBm gives 1 mW.
            double watt = Math.Pow(10, (Value - 30) / 10);
            switch ((PowerUnit)Array.IndexOf(MyConstString.PowerUnit, unit))
            {
                case PowerUnit.Watt: return watt;
                // Voltage is sqrt(P·50): 0 dBm gives sqrt(1e-3·50) ≈ 0.2236 V, which is 223.6 mV
                // or 223607 uV.
                case PowerUnit.Volt: return Math.Sqrt(watt * 50);
                case PowerUnit.MV: return Math.Sqrt(watt * 50) * 1e3;
                case PowerUnit.UV: return Math.Sqrt(watt * 50) * 1e6;
            }
            // Base units ("%", "rad", "dBm") and unknown strings land here, because IndexOf gives
            // DBM or −1 and no case matches, so Value comes back unchanged.
            return Value;
        }
    }
}
