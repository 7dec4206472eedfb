/*
 * COM object for a tuned RF level measurement. Measurement settings live in a private
 * CRFLevelSetup, while the output unit is kept on this object and applied only when a result is
 * converted. Read aborts any running measurement, runs MeasureTunedLevel with the setup, and
 * converts the engine's result into the chosen unit. Initialize performs the same
 * abort-and-measure without reading a value.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
  /// <summary>
  /// COM clients reach this class only through IMiriDexTunedRFLevel; no class interface is
  /// generated.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("BB25500D-3B16-4224-815A-D02536A9C70A")]
  public class MiriDexTunedRFLevel : IMiriDexTunedRFLevel
  {
    private CRFLevelSetup setup;
    private MeasurementEngine meas;
    /// <summary>
    /// Starts as dBm. It is used only in Read's final conversion and is not part of the setup
    /// passed to the engine.
    /// </summary>
    private MiriDexPowerUnitsEnum unit;
    
    /////////////////////////////////////////////
    // constructor
    /////////////////////////////////////////////
    internal MiriDexTunedRFLevel(MeasurementEngine measEng)
    {
      meas = measEng;
      setup = new CRFLevelSetup();
      unit = MiriDexPowerUnitsEnum.MiriDexPowerUnitsDBM;
    }
    
    /////////////////////////////////////////////
    // public properties
    /////////////////////////////////////////////
    public double ResolutionBandwidth
    {
      get
      {
        return setup.Rbw;
      }

      set
      {
        setup.Rbw = value;
      }
    }
    public int AverageCount
    {
      get
      {
        return setup.Averages;
      }

      set
      {
        setup.Averages = value;
      }
    }

    public MiriDexAverageAccuracyEnum AverageAccuracy
    {
      get
      {
        return CEnumConvert.ToOut(setup.Accuracy);
      }

      set
      {
        // CEnumConvert maps any unknown published accuracy to AccuracyMode.Manual.
        setup.Accuracy = CEnumConvert.ToIn(value);
      }
    }

    public bool RangeHoldEnabled
    {
      get
      {
        return setup.RangeHold;
      }

      set
      {
        setup.RangeHold = value;
      }
    }
    public MiriDexPowerUnitsEnum Unit
    {
      get
      {
        return unit;
      }

      set
      {
        unit = value;
      }
    }
    /////////////////////////////////////////////
    // public functions
    /////////////////////////////////////////////
    public double Read()
    {
      // Abort runs before every new measurement, so Read and Initialize start from a stopped
      // engine.
      meas.Abort();
      meas.MeasureTunedLevel(setup);
      // The result is read from the engine after MeasureTunedLevel returns.
      Result result = meas.MeasurementResult;
      if (result.ResultError)
      {
        // On error the message is recorded and the caller gets the INVALIDRESULT sentinel instead
        // of an exception; check for it before using the value.
        CEnumConvert.SetMeasError(result.Exception.Message);
        return CEnumConvert.INVALIDRESULT;
      }
      // The unit becomes a MyConstString power-unit string, which Result.DerivedValue uses to
      // produce the returned number.
      return result.DerivedValue(CEnumConvert.ToIn(unit));
    }

    public void SetDefault()
    {
      // Resets only the setup. The chosen output unit stays as it was set.
      setup.Default();
    }

    public void Initialize()
    {
      meas.Abort();
      meas.MeasureTunedLevel(setup);
    }
  }
}
