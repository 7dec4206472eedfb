using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
  /// <summary>
  /// Late-bound only; clients address members by the DispIds below.
  /// </summary>
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
  Guid("7A4A3E4E-1378-4970-834E-03CF95CCD6B7")]

  public interface IMiriDexCalibrationTable
  {
    [DispId(1627521024)]
    string Model { get; set; }
    [DispId(1627521026)]
    string SerialNumber { get; set; }
    [DispId(1627521028)]
    string Option { get; set; }
    [DispId(1627521030)]
    string CalibrationDate { get; set; }
    [DispId(1627521032)]
    double ReferenceCalFactor { get; set; }

    [DispId(1627521034)]
    void LoadCalibrationFile(string filename);
    [DispId(1627521036)]
    void SaveCalibrationFile(string filename);
    /// <summary>
    /// Exposed as a two-dimensional double array, which COM marshals as a SAFEARRAY.
    /// </summary>
    [DispId(1627521038)]
    double[,] CalibrationFactors { get; set; }
  }
}
