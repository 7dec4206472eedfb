/*
 * Declares the late-bound COM interface for an AM depth measurement: averaging, unit, detector,
 * filter and IF bandwidth settings, plus Read, SetDefault and Initialize. InterfaceIsIDispatch
 * means clients reach each member through IDispatch by the DispId it carries, so those ids must
 * stay stable for existing callers.
 */
using System;
using System.Runtime.InteropServices;


namespace Agilent.N5530S
{  
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
  Guid("9C3B832F-B76D-40b8-8BCE-C4C87F3B9A42")]

  public interface IMiriDexAMDepth
  {
    [DispId(0x61020000)]
    MiriDexAverageTypeEnum AverageType { get; set; }
    [DispId(0x61020002)]
    int AverageCount { get; set; }
    [DispId(0x61020004)]
    MiriDexAMUnitsEnum Unit { get; set; }
    [DispId(0x61020006)]
    double Read();
    [DispId(0x61020008)]
    void SetDefault();
    [DispId(0x6102000a)]
    void Initialize();

    //Advanced properties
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
}
