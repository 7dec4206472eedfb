/*
 * Top-level COM dispatch interface. It hands out the spectrum analyzer and power meter hardware
 * objects and the measurement object, and it also reports a revision string and exposes SetDefault
 * and Close.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
  Guid("45615274-8B1D-4ca1-AB99-080F8FBC34F0")]
  public interface IMiriDexApplication
  {
    [DispId(0x61020000)]
    IMiriDexHardware SpectrumAnalyzer { get; }
    [DispId(0x61020001)]
    IMiriDexHardware PowerMeter { get; }
    [DispId(0x61020002)]
    IMiriDexMeasurement Measurement { get; }
    [DispId(0x61020004)]
    string Revision { get; }
    [DispId(0x61020006)]
    void SetDefault();
    [DispId(0x61020008)]
    void Close();

  }
}
