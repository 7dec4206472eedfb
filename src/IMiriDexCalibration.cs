using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
  Guid("8A1E2999-844E-44b4-BF8D-B30814BD46D1")]
  public interface IMiriDexCalibration
  {
    /// <summary>
    /// Calibrate waits for completion while StartCalibrate returns at once; both share the type
    /// argument.
    /// </summary>
    [DispId(0x61020000)]
    void Calibrate(MiriDexCalibrationTypeEnum type);
    [DispId(0x61020002)]
    void StartCalibrate(MiriDexCalibrationTypeEnum type);
    /// <summary>
    /// The id skips 0x61020004, so ids need not be continuous.
    /// </summary>
    [DispId(0x61020006)]
    IMiriDexCalibrationTable CalibrationTable { get; }
  }
}
