/*
 * Exposes the engine's current calibration table to COM. Its only state is the engine reference,
 * and every property goes to meas.CalTable on each access rather than keeping a copy.
 * LoadCalibrationFile parses a file into a new CCalTable and swaps it into the engine, so later
 * property reads see the loaded values. SaveCalibrationFile writes the current engine table to a
 * file.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
  [Guid("7CC0F0D7-D5B6-4f51-A572-AC9E052B3E95"),
  ClassInterface(ClassInterfaceType.None)]

  public class MiriDexCalibrationTable : IMiriDexCalibrationTable
  {
    private MeasurementEngine meas;
        
    /////////////////////////////////////////////
    // constructor
    /////////////////////////////////////////////
    internal MiriDexCalibrationTable(MeasurementEngine measEng)
    {
      meas = measEng;
    }

    /////////////////////////////////////////////
    // public properties
    /////////////////////////////////////////////
    public string Model
    {
      get
      {
        return meas.CalTable.Model;
      }

      set
      {
        meas.CalTable.Model = value;
      }
    }

    public string SerialNumber
    {
      get
      {
        return meas.CalTable.SerialNumber;
      }

      set
      {
        meas.CalTable.SerialNumber = value;
      }
    }

    public string Option
    {
      get
      {
        return meas.CalTable.Option;
      }

      set
      {
        meas.CalTable.Option = value;
      }
    }

    public string CalibrationDate
    {
      get
      {
        // The published CalibrationDate is stored in the engine table's DateString.
        return meas.CalTable.DateString;
      }

      set
      {
        meas.CalTable.DateString = value;
      }
    }
    public double ReferenceCalFactor
    {
      get
      {
        return meas.CalTable.ReferenceCalFactor;
      }

      set
      {
        meas.CalTable.ReferenceCalFactor = value;
      }
    }

    public void LoadCalibrationFile(string filename)
    {
      CCalTable newCaltable = new CCalTable();
      // FileMode.Open throws if the file is missing, and FileShare.None fails if another handle
      // has it open. Either exception propagates before the engine table is touched. The using
      // block closes the stream on every path, including the thrown invalid-table exception.
      using (System.IO.FileStream fs = new System.IO.FileStream(filename, 
        System.IO.FileMode.Open, System.IO.FileAccess.Read,
        System.IO.FileShare.None))
      {
        if (newCaltable.FileLoad(fs))
        {
          // The engine's table is replaced only when FileLoad returns true; a failed parse throws.
          meas.CalTable = newCaltable;
        }
        else
          throw(new Exception("File does not contain a valid calibration table"));
      }
    }

    public void SaveCalibrationFile(string filename)
    {
      // FileMode.Create makes a new file or truncates an existing one, so a failure inside
      // FileWrite can leave a partly written file.
      using (System.IO.FileStream fs = new System.IO.FileStream(filename, 
        System.IO.FileMode.Create, System.IO.FileAccess.Write, 
        System.IO.FileShare.None))
      {
        meas.CalTable.FileWrite(fs);
      }
    }

    public double[,] CalibrationFactors
    {
      get
      {
        // Returns whatever array the engine table builds. The setter hands the caller's array to
        // SetCalibrationFactors.
        return meas.CalTable.GetCalibrationFactors();
      }

      set
      {
        meas.CalTable.SetCalibrationFactors(value);
      }
    }

  } 
}
