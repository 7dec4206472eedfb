/*
 * Reports identity and connection details for one instrument, either the power meter or the
 * spectrum analyzer. Each property is routed to the matching members of the shared
 * MeasurementEngine. The type given to the constructor fixes which instrument an instance stands
 * for. Two instances over one engine are therefore separate views of the same session, with every
 * property branching on that type.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
	/// <summary>
	/// Summary description for MiriDexHardware.
	/// </summary>
    [GuidAttribute("E040CEA4-E88D-45ea-910F-7577FE17E520")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class MiriDexHardware: IMiriDexHardware
    {
        private MeasurementEngine hw;
        /// <summary>
        /// The initializer is always overwritten by the constructor argument.
        /// </summary>
        private TallalorHardwareType hwType = TallalorHardwareType.SpectrumAnalyzer;
        
		internal MiriDexHardware(MeasurementEngine measEng, TallalorHardwareType type)
		{
            hw = measEng;
            hwType = type;
		}
        public string Address
        {
            // A failed address assignment does not reach the caller. The exception is swallowed
            // and the matching instrument is disconnected instead, so IsConnected is the way to
            // tell whether the new address worked.
            set 
            {
                if (hwType == TallalorHardwareType.PowerMeter)
                {
                    try
                    {
                        hw.PowerMeterAddress = value;
                    }
                    catch (Exception)
                    {
                            hw.DisconnectPM();
                    }
                }
                else
                {
                    try
                    {
                        hw.SpectrumAnalyzerAddress = value;
                    }
                    catch (Exception)
                    {
                            hw.DisconnectPSA();
                    }
                }
            }
            get
            {
                if (hwType == TallalorHardwareType.PowerMeter)
                    return hw.PowerMeterAddress;
                else
                    return hw.SpectrumAnalyzerAddress;
            }
        }
        public string Model
        {
            get
            {
                if (hwType == TallalorHardwareType.PowerMeter)
                    return hw.PowerMeterModel;
                else
                    return hw.SpectrumAnalyzerModel;
            }
        }
        public string SerialNumber
        {
            get
            {
                if (hwType == TallalorHardwareType.PowerMeter)
                    return hw.PowerMeterSerialNumber;
                else
                    return hw.SpectrumAnalyzerSerialNumber;
            }
        }
        public string FirmwareRevision
        {
            get
            {
                if (hwType == TallalorHardwareType.PowerMeter)
                    return hw.PowerMeterVersion;
                else
                    return hw.SpectrumAnalyzerVersion;
            }
        }
        public string Options
        {
            get
            {
                if (hwType == TallalorHardwareType.PowerMeter)
                    return hw.PowerMeterOptions;
                else
                    return hw.SpectrumAnalyzerOptions;
            }
        }
        public short Channel
        {
            // Only the power meter has a channel. The short is cast straight to
            // PowerMeterChannelEnum, and for the spectrum analyzer the write is silently ignored.
            set
            {
                if (hwType == TallalorHardwareType.PowerMeter)
                    hw.PowerMeterChannel = (PowerMeterChannelEnum)value;
            }
            get
            {
                // For the spectrum analyzer this always reports 1, whatever was written.
                if (hwType == TallalorHardwareType.PowerMeter)
                    return (short)hw.PowerMeterChannel;
                else
                    return 1;
            }
        }
        /// <summary>
        /// The type chosen at construction decides which engine connection check is asked.
        /// </summary>
        public Boolean IsConnected
        {
            get
            {
                if (hwType == TallalorHardwareType.PowerMeter)
                    return hw.IsPowerMeterConnected();
                else
                    return hw.IsSpectrumAnalyzerConnected();
            }
        }
	}
}
