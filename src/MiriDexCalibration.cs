/*
 * COM-facing calibration object. It converts the published calibration type with CEnumConvert.ToIn
 * and hands the result to the shared MeasurementEngine. Calibrate and StartCalibrate differ only
 * in the boolean they pass to meas.Calibrate. The constructor builds one MiriDexCalibrationTable
 * over the same engine, and CalibrationTable returns that same instance on every call.
 */
using System;
using System.Runtime.InteropServices;

/////////////////////////////////////////////
// name space
/////////////////////////////////////////////
namespace Agilent.N5530S
{
  /// <summary>
  /// COM clients see only IMiriDexCalibration for this class.
  /// </summary>
  [Guid("473E38D3-6A37-4c1e-A336-229550076523"),
  ClassInterface(ClassInterfaceType.None)]
  public class MiriDexCalibration : IMiriDexCalibration
  {
    private MiriDexCalibrationTable table; 
    private MeasurementEngine meas;

    /////////////////////////////////////////////
    // constructor
    /////////////////////////////////////////////
    internal MiriDexCalibration(MeasurementEngine measEng)
    {
      meas = measEng;
      // The table wraps the same engine object, so edits made through CalibrationTable act on
      // meas.CalTable.
      table = new MiriDexCalibrationTable(meas);   
    }

    /////////////////////////////////////////////
    // IMiriDexCalibration interface functions
    /////////////////////////////////////////////
    public void Calibrate(MiriDexCalibrationTypeEnum type)
    {
      meas.Calibrate(CEnumConvert.ToIn(type), true);
    }
    public void StartCalibrate(MiriDexCalibrationTypeEnum type)
    {
      // Same conversion as Calibrate, but passes false as the second argument.
      meas.Calibrate(CEnumConvert.ToIn(type), false);
    }

    /////////////////////////////////////////////
    // public properties
    /////////////////////////////////////////////
    public IMiriDexCalibrationTable CalibrationTable
    {
      get
      {
        return table;
      }
    }
  }
}
