using System;
using System.Runtime.InteropServices;


namespace Agilent.N5530S
{  
  /// <summary>
  /// IDispatch-only, so scripting clients bind by these DispIds; changing one breaks compiled
  /// clients.
  /// </summary>
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
  Guid("9C3B832F-B76D-40b8-8BCE-C4C87F3B9A42")]

  public interface IMiriDexAMDepth
  {
    /// <summary>
    /// The ids step by 2 from a common base; each value must stay unique within this interface.
    /// </summary>
    [DispId(1627521024)]
    MiriDexAverageTypeEnum AverageType { get; set; }
    [DispId(1627521026)]
    int AverageCount { get; set; }
    [DispId(1627521028)]
    MiriDexAMUnitsEnum Unit { get; set; }
    [DispId(1627521030)]
    double Read();
    [DispId(1627521032)]
    void SetDefault();
    [DispId(1627521034)]
    void Initialize();

    //Advanced properties
    [DispId(1627521044)]
    MiriDexDetectorTypeEnum Detector { get; set; }
    [DispId(1627521046)]
    MiriDexHighPassFilterEnum HighPassFilter { get; set; }
    [DispId(1627521048)]
    MiriDexLowPassFilterEnum LowPassFilter { get; set; }
    [DispId(1627521056)]
    double IFBandwidth { get; set; }
    [DispId(1627521058)]
    MiriDexBandwidthModeEnum BandwidthMode { get; set; }
  }
}
