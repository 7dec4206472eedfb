namespace Agilent.N5530S
{
    /// <summary>
    /// The settings each measurement sends with its query. A new setup holds the values Default()
    /// puts back. Batch files hold them through DataContractSerializer, by their public properties.
    /// </summary>
    public class CAverageSetup
    {
        public AvgStyle Style { get; set; } = AvgStyle.AverageOFF;
        public int Count { get; set; } = 10;
    }

    public class CFilterSetup
    {
        public HPFilterType HighPassFilter { get; set; } = HPFilterType.HPFilter20Hz;
        public LPFilterType LowPassFilter { get; set; } = LPFilterType.LPFilter15Khz;
        public double IFBandwidth { get; set; } = 100e3;
        public BwMode BandwidthMode { get; set; } = BwMode.Auto;
        public CAverageSetup Average { get; set; } = new CAverageSetup();
    }

    /// <summary>
    /// AM depth and PM deviation.
    /// </summary>
    public class CDemodLevelSetup
    {
        public DetectorType Detector { get; set; }
        public CFilterSetup FilterSetup { get; set; }

        public CDemodLevelSetup()
        {
            Default();
        }

        public void Default()
        {
            Detector = DetectorType.Positive;
            FilterSetup = new CFilterSetup();
        }
    }

    public class CFMDemodSetup
    {
        public CDemodLevelSetup DetectorSetup { get; set; }
        public DeemphasisType Deemphasis { get; set; }

        public CFMDemodSetup()
        {
            Default();
        }

        public void Default()
        {
            DetectorSetup = new CDemodLevelSetup();
            Deemphasis = DeemphasisType.DeemphasisOff;
        }
    }

    /// <summary>
    /// Modulation rate and distortion; Mode chooses the demodulation they are taken from.
    /// </summary>
    public class CDemodMeasSetup
    {
        public DemodMode Mode { get; set; }
        public CFMDemodSetup DetectorFilterSetup { get; set; }

        public CDemodMeasSetup()
        {
            Default();
        }

        public void Default()
        {
            Mode = DemodMode.AmplitudeMod;
            DetectorFilterSetup = new CFMDemodSetup();
        }
    }

    /// <summary>
    /// Frequency counter: with Auto off the gate stays open for Time seconds.
    /// </summary>
    public class CDirectFreqSetup
    {
        public CAverageSetup Average { get; set; }
        public OnOff Auto { get; set; }
        public double Time { get; set; }
        public double Rbw { get; set; }

        public CDirectFreqSetup()
        {
            Default();
        }

        public void Default()
        {
            Average = new CAverageSetup();
            Auto = OnOff.OnOffON;
            Time = 0.1;
            Rbw = 1e3;
        }
    }

    public class CRFPowerSetup
    {
        public OnOff Auto { get; set; }
        public int Count { get; set; }

        public CRFPowerSetup()
        {
            Default();
        }

        public void Default()
        {
            Auto = OnOff.OnOffON;
            Count = 4;
        }
    }

    public class CRFLevelSetup
    {
        public double Rbw { get; set; }
        public int Averages { get; set; }
        public AccuracyMode Accuracy { get; set; }
        public bool RangeHold { get; set; }

        public CRFLevelSetup()
        {
            Default();
        }

        public void Default()
        {
            Rbw = 1e3;
            Averages = 10;
            Accuracy = AccuracyMode.High;
            RangeHold = false;
        }
    }
}
