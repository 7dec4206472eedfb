/*
 * Declares the dual COM interfaces through which clients configure and read the instrument.
 * IMiriDexMeasurement is the root: it hands out one get-only object per measurement kind, plus
 * status and calibration objects, and holds the session-level tuning, ranging, abort and batch
 * members. Each measurement interface declared here follows one shape: an averaging count, a Unit,
 * a Read that returns a double, and SetDefault and Initialize. Every interface has a fixed Guid
 * and explicit DispIds. Early-bound clients depend on the member order, and late-bound clients
 * depend on the DispId values, so reordering members or changing either number breaks existing
 * callers.
 */
namespace Agilent.N5530S
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Only the two masks accept writes. Value and both event sums are read-only, so a client can
    /// set which bits count but never the results themselves.
    /// </summary>
    [Guid("30083542-2BD4-4fec-8FBE-379B749250CB"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexStatus
    {
        /// <summary>
        /// DispIds need to be unique only within one interface, so this value being reused by other
        /// interfaces for unrelated members is not a clash.
        /// </summary>
        [DispId(0x61020002)]
        string MeasureError { get; }

        [DispId(0x61020006)]
        MiriDexStatusBitsEnum Value { get; }

        /// <summary>
        /// A get/set property has one DispId for both accessors; COM tells a read from a write by
        /// the invoke kind, not by a second number.
        /// </summary>
        [DispId(0x61020008)]
        MiriDexStatusBitsEnum NegativeMask { get; set; }

        [DispId(0x6102000a)]
        MiriDexStatusBitsEnum NegativeEventSum { get; }

        [DispId(0x6102000c)]
        MiriDexStatusBitsEnum PositiveMask { get; set; }

        [DispId(0x6102000e)]
        MiriDexStatusBitsEnum PositiveEventSum { get; }
    }

    /// <summary>
    /// Detector carries the same DispId as in IMiriDexPMDeviation. The filter, de-emphasis,
    /// IFBandwidth and BandwidthMode members carry the same DispIds as in the modulation distortion
    /// and rate interfaces.
    /// </summary>
    [Guid("D06149FE-74C4-4399-94C6-F15586670484"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexFMDeviation
    {
        [DispId(0x61020000)]
        MiriDexAverageTypeEnum AverageType { get; set; }

        [DispId(0x61020002)]
        int AverageCount { get; set; }

        [DispId(0x61020004)]
        MiriDexFrequencyUnitsEnum Unit { get; set; }

        /// <summary>
        /// Read returns a bare double with no unit attached, so the caller must know the current
        /// Unit setting to interpret the number.
        /// </summary>
        [DispId(0x61020006)]
        double Read();

        [DispId(0x61020008)]
        void SetDefault();

        [DispId(0x6102000a)]
        void Initialize();

        [DispId(0x61020014)]
        MiriDexDetectorTypeEnum Detector { get; set; }

        [DispId(0x61020016)]
        MiriDexHighPassFilterEnum HighPassFilter { get; set; }

        [DispId(0x61020018)]
        MiriDexLowPassFilterEnum LowPassFilter { get; set; }

        [DispId(0x6102001a)]
        MiriDexDeemphasisTypeEnum Deemphasis { get; set; }

        [DispId(0x61020020)]
        double IFBandwidth { get; set; }

        [DispId(0x61020022)]
        MiriDexBandwidthModeEnum BandwidthMode { get; set; }
    }

    /// <summary>
    /// Address and Channel are the only writable members. The model, serial, firmware and option
    /// strings and IsConnected are read-only. Channel is a 16-bit short rather than an int.
    /// </summary>
    [Guid("9309B88F-7946-4728-9613-A691DED16A16"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexHardware
    {
        [DispId(0x61020000)]
        string Address { get; set; }

        [DispId(0x61020002)]
        string Model { get; }

        [DispId(0x61020004)]
        string SerialNumber { get; }

        [DispId(0x61020006)]
        string FirmwareRevision { get; }

        [DispId(0x61020008)]
        string Options { get; }

        [DispId(0x61020010)]
        short Channel { get; set; }

        [DispId(0x61020012)]
        bool IsConnected { get; }
    }

    /// <summary>
    /// Gate time is described by two independent properties, the GateTimeAuto flag and the
    /// GateTimeLength value, and nothing in the interface ties them together.
    /// </summary>
    [Guid("53349996-9692-4440-ABC4-06A76AA1EA83"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexFrequencyCounter
    {
        [DispId(0x61020000)]
        MiriDexAverageTypeEnum AverageType { get; set; }

        [DispId(0x61020002)]
        int AverageCount { get; set; }

        [DispId(0x61020004)]
        double ResolutionBandwidth { get; set; }

        [DispId(0x61020006)]
        bool GateTimeAuto { get; set; }

        [DispId(0x61020008)]
        double GateTimeLength { get; set; }

        [DispId(0x61020010)]
        MiriDexFrequencyUnitsEnum Unit { get; set; }

        [DispId(0x61020016)]
        double Read();

        [DispId(0x61020018)]
        void SetDefault();

        [DispId(0x6102001a)]
        void Initialize();
    }

    /// <summary>
    /// The sub-measurement objects are exposed only through getters, so clients can configure them
    /// but cannot replace them. Abort, Disconnect, SetDefault and Fetch sit at this level rather
    /// than on each sub-measurement.
    /// </summary>
    [Guid("C16DE931-C329-4f81-BC46-33E10FE70309"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexMeasurement
    {
        [DispId(0x61020000)]
        IMiriDexFrequencyCounter FrequencyCounter { get; }

        [DispId(0x61020001)]
        IMiriDexAMDepth AMDepth { get; }

        [DispId(0x61020002)]
        IMiriDexFMDeviation FMDeviation { get; }

        [DispId(0x61020003)]
        IMiriDexPMDeviation PMDeviation { get; }

        [DispId(0x61020004)]
        IMiriDexModulationRate ModulationRate { get; }

        [DispId(0x61020006)]
        IMiriDexModulationDistortion ModulationDistortion { get; }

        [DispId(0x61020008)]
        IMiriDexRFPower RFPower { get; }

        [DispId(0x6102000a)]
        IMiriDexTunedRFLevel TunedRFLevel { get; }

        [DispId(0x6102000c)]
        IMiriDexStatus Status { get; }

        [DispId(0x6102000e)]
        IMiriDexCalibration Calibration { get; }

        [DispId(0x61020012)]
        void Abort();

        [DispId(0x61020014)]
        void Disconnect();

        [DispId(0x61020016)]
        void SetDefault();

        /// <summary>
        /// Like the per-measurement Read methods, Fetch returns a plain double and takes no unit,
        /// so the meaning of its value rests on settings made elsewhere.
        /// </summary>
        [DispId(0x61020018)]
        double Fetch();

        /// <summary>
        /// ReferenceLockEnabled with ExternalFrequency, TuningAuto with TunedFrequency, and
        /// RangingAuto with PowerRange form adjacent flag-and-value pairs.
        /// </summary>
        [DispId(0x6102001a)]
        bool ReferenceLockEnabled { get; set; }

        [DispId(0x6102001c)]
        double ExternalFrequency { get; set; }

        [DispId(0x6102001e)]
        bool TuningAuto { get; set; }

        [DispId(0x61020020)]
        double TunedFrequency { get; set; }

        [DispId(0x61020022)]
        bool RangingAuto { get; set; }

        [DispId(0x61020023)]
        double PowerRange { get; set; }

        /// <summary>
        /// The batch members exchange data through file paths passed as strings: BatchMeasure takes
        /// a test file and BatchResult a result file.
        /// </summary>
        [DispId(0x61020032)]
        void BatchMeasure(string testfile);

        [DispId(0x61020034)]
        void BatchAbort();

        [DispId(0x61020036)]
        void BatchResult(string resfile);
    }

    /// <summary>
    /// Matches IMiriDexModulationRate in every member name and DispId; the two differ only in Unit,
    /// which here is MiriDexDistortionUnitsEnum instead of a frequency unit.
    /// </summary>
    [Guid("EF868DE7-F519-4488-A2AC-407EDE43A783"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexModulationDistortion
    {
        [DispId(0x61020000)]
        MiriDexAverageTypeEnum AverageType { get; set; }

        [DispId(0x61020002)]
        int AverageCount { get; set; }

        [DispId(0x61020004)]
        MiriDexDistortionUnitsEnum Unit { get; set; }

        [DispId(0x61020006)]
        double Read();

        [DispId(0x61020008)]
        void SetDefault();

        [DispId(0x6102000a)]
        void Initialize();

        [DispId(0x61020012)]
        MiriDexModulationTypeEnum ModulationType { get; set; }

        [DispId(0x61020016)]
        MiriDexHighPassFilterEnum HighPassFilter { get; set; }

        [DispId(0x61020018)]
        MiriDexLowPassFilterEnum LowPassFilter { get; set; }

        [DispId(0x6102001a)]
        MiriDexDeemphasisTypeEnum Deemphasis { get; set; }

        [DispId(0x61020020)]
        double IFBandwidth { get; set; }

        [DispId(0x61020022)]
        MiriDexBandwidthModeEnum BandwidthMode { get; set; }
    }

    [Guid("3BCE4886-5B32-4fcc-A7C7-907063EB3972"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexModulationRate
    {
        [DispId(0x61020000)]
        MiriDexAverageTypeEnum AverageType { get; set; }

        [DispId(0x61020002)]
        int AverageCount { get; set; }

        [DispId(0x61020004)]
        MiriDexFrequencyUnitsEnum Unit { get; set; }

        [DispId(0x61020006)]
        double Read();

        [DispId(0x61020008)]
        void SetDefault();

        [DispId(0x6102000a)]
        void Initialize();

        [DispId(0x61020012)]
        MiriDexModulationTypeEnum ModulationType { get; set; }

        [DispId(0x61020016)]
        MiriDexHighPassFilterEnum HighPassFilter { get; set; }

        [DispId(0x61020018)]
        MiriDexLowPassFilterEnum LowPassFilter { get; set; }

        [DispId(0x6102001a)]
        MiriDexDeemphasisTypeEnum Deemphasis { get; set; }

        [DispId(0x61020020)]
        double IFBandwidth { get; set; }

        [DispId(0x61020022)]
        MiriDexBandwidthModeEnum BandwidthMode { get; set; }
    }

    /// <summary>
    /// Uses MiriDexPMUnitsEnum for Unit and has no Deemphasis member, so the DispId the FM and
    /// modulation interfaces give Deemphasis is not assigned here.
    /// </summary>
    [Guid("F3A9137A-51AC-4667-8F48-0E451637D33B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexPMDeviation
    {
        [DispId(0x61020000)]
        MiriDexAverageTypeEnum AverageType { get; set; }

        [DispId(0x61020002)]
        int AverageCount { get; set; }

        [DispId(0x61020004)]
        MiriDexPMUnitsEnum Unit { get; set; }

        [DispId(0x61020006)]
        double Read();

        [DispId(0x61020008)]
        void SetDefault();

        [DispId(0x6102000a)]
        void Initialize();

        [DispId(0x61020014)]
        MiriDexDetectorTypeEnum Detector { get; set; }

        [DispId(0x61020016)]
        MiriDexHighPassFilterEnum HighPassFilter { get; set; }

        [DispId(0x61020018)]
        MiriDexLowPassFilterEnum LowPassFilter { get; set; }

        [DispId(0x61020020)]
        double IFBandwidth { get; set; }

        [DispId(0x61020022)]
        MiriDexBandwidthModeEnum BandwidthMode { get; set; }
    }

    /// <summary>
    /// Replaces the AverageType selector used elsewhere with an AverageAuto flag. It shares
    /// MiriDexPowerUnitsEnum with IMiriDexTunedRFLevel rather than a frequency or modulation unit.
    /// </summary>
    [Guid("F07A326B-9AEE-4092-A78A-5D659F6B12A5"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexRFPower
    {
        [DispId(0x61020000)]
        bool AverageAuto { get; set; }

        [DispId(0x61020002)]
        int AverageCount { get; set; }

        [DispId(0x61020004)]
        MiriDexPowerUnitsEnum Unit { get; set; }

        [DispId(0x61020006)]
        double Read();

        [DispId(0x61020008)]
        void SetDefault();

        [DispId(0x6102000a)]
        void Initialize();
    }

    /// <summary>
    /// Has no AverageType member; averaging is set through AverageCount together with
    /// AverageAccuracy. RangeHoldEnabled is a separate flag alongside them.
    /// </summary>
    [Guid("A0E40CA6-8AA6-4e50-9C1E-D7A16F49D845"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexTunedRFLevel
    {
        [DispId(0x61020000)]
        double ResolutionBandwidth { get; set; }

        [DispId(0x61020002)]
        int AverageCount { get; set; }

        [DispId(0x61020004)]
        MiriDexPowerUnitsEnum Unit { get; set; }

        [DispId(0x61020006)]
        double Read();

        [DispId(0x61020008)]
        void SetDefault();

        [DispId(0x6102000a)]
        void Initialize();

        [DispId(0x61020010)]
        MiriDexAverageAccuracyEnum AverageAccuracy { get; set; }

        [DispId(0x61020012)]
        bool RangeHoldEnabled { get; set; }
    }

    /// <summary>
    /// Both methods receive the status as a plain int rather than MiriDexStatusBitsEnum, so a
    /// handler must cast it to test the enum's named bits.
    /// </summary>
    [Guid("5345000A-2596-48c3-8D08-D9E33BB54259"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMiriDexStatusEvent
    {
        [DispId(0x61020000)]
        void NegativeEvent(int status);

        [DispId(0x61020002)]
        void PositiveEvent(int status);
    }
}
