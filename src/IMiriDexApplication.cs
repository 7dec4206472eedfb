using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
  /// <summary>
  /// The DispIds reuse the same base as other interfaces; uniqueness is needed only within one
  /// interface.
  /// </summary>
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
  Guid("45615274-8B1D-4ca1-AB99-080F8FBC34F0")]
  public interface IMiriDexApplication
  {
    [DispId(1627521024)]
    IMiriDexHardware SpectrumAnalyzer { get; }
    [DispId(1627521025)]
    IMiriDexHardware PowerMeter { get; }
    [DispId(1627521026)]
    IMiriDexMeasurement Measurement { get; }
    [DispId(1627521028)]
    string Revision { get; }
    [DispId(1627521030)]
    void SetDefault();
    [DispId(1627521032)]
    void Close();

  }
}
