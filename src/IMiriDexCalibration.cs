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
    [DispId(1627521024)]
    void Calibrate(MiriDexCalibrationTypeEnum type);
    [DispId(1627521026)]
    void StartCalibrate(MiriDexCalibrationTypeEnum type);
    /// <summary>
    /// The id skips 1627521028, so ids need not be continuous.
    /// </summary>
    [DispId(1627521030)]
    IMiriDexCalibrationTable CalibrationTable { get; }
  }
}
