/*
 * COM dispatch interface over a calibration table. It offers identity strings, a reference cal
 * factor, a two-dimensional array of calibration factors, and load and save by file name.
 * MiriDexCalibrationTable implements it by forwarding each member to the engine's CalTable.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
  Guid("7A4A3E4E-1378-4970-834E-03CF95CCD6B7")]

  public interface IMiriDexCalibrationTable
  {
    [DispId(0x61020000)]
    string Model { get; set; }
    [DispId(0x61020002)]
    string SerialNumber { get; set; }
    [DispId(0x61020004)]
    string Option { get; set; }
    [DispId(0x61020006)]
    string CalibrationDate { get; set; }
    [DispId(0x61020008)]
    double ReferenceCalFactor { get; set; }

    [DispId(0x6102000a)]
    void LoadCalibrationFile(string filename);
    [DispId(0x6102000c)]
    void SaveCalibrationFile(string filename);
    [DispId(0x6102000e)]
    double[,] CalibrationFactors { get; set; }
  }
}
