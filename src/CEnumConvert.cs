/*
 * Translates between the engine's internal enums and the published MiriDex enums that COM clients
 * see, and holds one shared slot for the latest measurement error text. ToOut overloads go from
 * engine values to published values, and ToIn overloads go the other way; the compiler picks each
 * overload by its argument type. Every converter compares names explicitly rather than casting
 * numbers, and ends in a fixed fallback, so an unlisted or out-of-range input still yields a
 * defined value. The unit overloads of ToIn return display strings looked up in MyConstString
 * tables by an internal unit enum cast to int. MiriDexTunedRFLevel.Read stores errors through
 * SetMeasError, and MiriDexStatus.MeasureError reads them back.
 */
namespace Agilent.N5530S
{
  class CEnumConvert
  {
    /// <summary>
    /// Sentinel that MiriDexTunedRFLevel.Read returns instead of a reading when the engine result
    /// reports an error. Callers must compare against it before using a value. It is a mutable
    /// public static, so every reader sees the same number.
    /// </summary>
    public static double INVALIDRESULT = -999999999;
    /// <summary>
    /// One process-wide slot shared by every caller. It starts as null, because static strings
    /// default to null, until SetMeasError or an instance constructor assigns it.
    /// </summary>
    private static string measError;

    /// <summary>
    /// Although this is an instance constructor, it resets the static slot, so creating any
    /// instance clears the stored error for all readers.
    /// </summary>
    internal CEnumConvert() 
    {
      measError = "";
    }

    #region measurement error storage

    /// <summary>
    /// Last write wins: each call overwrites the previous text and no history is kept.
    /// </summary>
    internal static void SetMeasError(string err) 
    {
      measError = err;
    }

    /// <summary>
    /// Returns null if nothing has assigned the slot yet.
    /// </summary>
    internal static string GetMeasError()
    {
      return measError; 
    }
    #endregion

    #region convertion between internal enum and external enum
    /// <summary>
    /// A value outside the four named cases, such as an int cast to AvgStyle, skips the switch and
    /// comes back as MiriDexAverageTypeOff.
    /// </summary>
    internal static MiriDexAverageTypeEnum ToOut(AvgStyle style)
    {
      switch (style)
      {
        case AvgStyle.AverageOFF:   return MiriDexAverageTypeEnum.MiriDexAverageTypeOff;
        case AvgStyle.Exponential:  return MiriDexAverageTypeEnum.MiriDexAverageTypeExponential;
        case AvgStyle.Normal:       return MiriDexAverageTypeEnum.MiriDexAverageTypeNormal;
        case AvgStyle.PeakHold:     return MiriDexAverageTypeEnum.MiriDexAverageTypePeakHold;
      }
      return MiriDexAverageTypeEnum.MiriDexAverageTypeOff;
    }

    /// <summary>
    /// Inverse of ToOut(AvgStyle). Any published value not matched in the switch becomes
    /// AvgStyle.AverageOFF.
    /// </summary>
    internal static AvgStyle ToIn(MiriDexAverageTypeEnum style)
    {
      switch (style)
      {
        case MiriDexAverageTypeEnum.MiriDexAverageTypeOff: return AvgStyle.AverageOFF;
        case MiriDexAverageTypeEnum.MiriDexAverageTypeExponential:   return AvgStyle.Exponential;
        case MiriDexAverageTypeEnum.MiriDexAverageTypeNormal:   return AvgStyle.Normal;
        case MiriDexAverageTypeEnum.MiriDexAverageTypePeakHold   : return AvgStyle.PeakHold;
      }
      return AvgStyle.AverageOFF;
    }

    /// <summary>
    /// Only OnOffOFF gives false. Every other value, including an undefined one, gives true.
    /// </summary>
    internal static bool ToOut(OnOff onoff)
    {
      if (onoff == OnOff.OnOffOFF)
        return false;
      else
        return true;
    }

    internal static OnOff ToIn(bool val)
    {
      if (val)
        return OnOff.OnOffON;
      else
        return OnOff.OnOffOFF;
    }

    /// <summary>
    /// Auto gives true. Manual and any other value give false. There is no matching ToIn overload
    /// for TuneMode here.
    /// </summary>
    internal static bool ToOut(TuneMode val) 
    {
      switch (val)
      {
        case TuneMode.Auto: return true;
        case TuneMode.Manual: return false; 
      }
      return false;
    }

    /// <summary>
    /// FM and PM are tested explicitly, so AmplitudeMod and any unlisted value both map to AM.
    /// </summary>
    internal static MiriDexModulationTypeEnum ToOut(DemodMode val) 
    {
      if (val == DemodMode.FreqMod)
        return MiriDexModulationTypeEnum.MiriDexModulationTypeFM;

      if (val == DemodMode.PhaseMod)
        return MiriDexModulationTypeEnum.MiriDexModulationTypePM;

      //default demod mode is AM
      return MiriDexModulationTypeEnum.MiriDexModulationTypeAM;
    }

    /// <summary>
    /// Inverse mapping. MiriDexModulationTypeAM and any unknown value both map to
    /// DemodMode.AmplitudeMod.
    /// </summary>
    internal static DemodMode ToIn(MiriDexModulationTypeEnum val)
    {
      if (val == MiriDexModulationTypeEnum.MiriDexModulationTypeFM)
        return DemodMode.FreqMod;

      if (val == MiriDexModulationTypeEnum.MiriDexModulationTypePM)
        return DemodMode.PhaseMod;

      return DemodMode.AmplitudeMod;
    }

    /// <summary>
    /// Internal Average maps to the published PeakAverage. DetectorType.Positive and any unlisted
    /// value fall through to PositivePeak.
    /// </summary>
    internal static MiriDexDetectorTypeEnum ToOut(DetectorType val)
    {
      if (val == DetectorType.Negative)
        return MiriDexDetectorTypeEnum.MiriDexDetectorTypeNegativePeak;

      if (val == DetectorType.Average)
        return MiriDexDetectorTypeEnum.MiriDexDetectorTypePeakAverage;

      if (val == DetectorType.RMS)
        return MiriDexDetectorTypeEnum.MiriDexDetectorTypeRMS;

      //default detector type is positive peak
      return MiriDexDetectorTypeEnum.MiriDexDetectorTypePositivePeak;
    }

    /// <summary>
    /// Inverse mapping: PositivePeak and any unknown value both become DetectorType.Positive.
    /// </summary>
    internal static DetectorType ToIn(MiriDexDetectorTypeEnum val)
    {
      if (val == MiriDexDetectorTypeEnum.MiriDexDetectorTypeNegativePeak)
        return DetectorType.Negative;

      if (val == MiriDexDetectorTypeEnum.MiriDexDetectorTypePeakAverage)
        return DetectorType.Average;

      if (val == MiriDexDetectorTypeEnum.MiriDexDetectorTypeRMS)
        return DetectorType.RMS;

      return DetectorType.Positive;
    }

    /// <summary>
    /// Only the 300 Hz and 50 Hz filters are tested. HPFilter20Hz and any other value end at the 20
    /// Hz fallback.
    /// </summary>
    internal static MiriDexHighPassFilterEnum ToOut(HPFilterType val)
    {
      if (val == HPFilterType.HPFilter300Hz)
        return MiriDexHighPassFilterEnum.MiriDexHighPassFilter300hz;
      if (val == HPFilterType.HPFilter50Hz)
        return MiriDexHighPassFilterEnum.MiriDexHighPassFilter50hz;

      //default high pass filter type is 20 hz
      return MiriDexHighPassFilterEnum.MiriDexHighPassFilter20hz;
    }

    internal static HPFilterType ToIn(MiriDexHighPassFilterEnum val)
    {
      if (val == MiriDexHighPassFilterEnum.MiriDexHighPassFilter300hz)
        return HPFilterType.HPFilter300Hz;

      if (val == MiriDexHighPassFilterEnum.MiriDexHighPassFilter50hz)
        return HPFilterType.HPFilter50Hz;

      return HPFilterType.HPFilter20Hz;
    }

    /// <summary>
    /// The explicit 3 kHz test and the fallback return the same member, so any unlisted input also
    /// becomes 3 kHz.
    /// </summary>
    internal static MiriDexLowPassFilterEnum ToOut(LPFilterType val)
    {
      if (val == LPFilterType.LPFilter300Khz)
        return MiriDexLowPassFilterEnum.MiriDexLowPassFilter300khz;

      if (val == LPFilterType.LPFilter15Khz)
        return MiriDexLowPassFilterEnum.MiriDexLowPassFilter15khz;

      if (val == LPFilterType.LPFilter30Khz)
        return MiriDexLowPassFilterEnum.MiriDexLowPassFilter30khz;

      if (val == LPFilterType.LPFilter3Khz)
        return MiriDexLowPassFilterEnum.MiriDexLowPassFilter3khz;

      //default low pass filter type is 3Khz
      return MiriDexLowPassFilterEnum.MiriDexLowPassFilter3khz;
    }

    /// <summary>
    /// Same layout as ToOut(LPFilterType): unknown published values become LPFilter3Khz.
    /// </summary>
    internal static LPFilterType ToIn(MiriDexLowPassFilterEnum val)
    {
      if (val == MiriDexLowPassFilterEnum.MiriDexLowPassFilter300khz)
        return LPFilterType.LPFilter300Khz;

      if (val == MiriDexLowPassFilterEnum.MiriDexLowPassFilter15khz)
        return LPFilterType.LPFilter15Khz;

      if (val == MiriDexLowPassFilterEnum.MiriDexLowPassFilter30khz)
        return LPFilterType.LPFilter30Khz;

      if (val == MiriDexLowPassFilterEnum.MiriDexLowPassFilter3khz)
        return LPFilterType.LPFilter3Khz;

      return LPFilterType.LPFilter3Khz;
    }
    /// <summary>
    /// Each test is a plain equality check, so the order 25, 50, 750, 75 has no effect on the
    /// result. DeemphasisOff and unknown values give Off.
    /// </summary>
    internal static MiriDexDeemphasisTypeEnum ToOut(DeemphasisType val)
    {
      if (val == DeemphasisType.Deemphasis25us)
        return MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType25us;

      if (val == DeemphasisType.Deemphasis50us)
        return MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType50us;

      if (val == DeemphasisType.Deemphasis750us)
        return MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType750us;

      if (val == DeemphasisType.Deemphasis75us)
        return MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType75us;

      //default deemphasis type is off
      return MiriDexDeemphasisTypeEnum.MiriDexDeemphasisTypeOff;
    }

    internal static DeemphasisType ToIn(MiriDexDeemphasisTypeEnum val)
    {
      if (val == MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType25us)
        return DeemphasisType.Deemphasis25us;

      if (val == MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType50us)
        return DeemphasisType.Deemphasis50us;

      if (val == MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType750us)
        return DeemphasisType.Deemphasis750us;

      if (val == MiriDexDeemphasisTypeEnum.MiriDexDeemphasisType75us)
        return DeemphasisType.Deemphasis75us;

      return DeemphasisType.DeemphasisOff;
    }

    /// <summary>
    /// Low and High are matched. AccuracyMode.Manual and any other value give the published Manual
    /// setting.
    /// </summary>
    internal static MiriDexAverageAccuracyEnum ToOut(AccuracyMode val)
    {
      if (val == AccuracyMode.Low)
        return MiriDexAverageAccuracyEnum.MiriDexAverageAccuracyLow;
      if (val == AccuracyMode.High)
        return MiriDexAverageAccuracyEnum.MiriDexAverageAccuracyHigh;

      //default accuracy mode in manual mode
      return MiriDexAverageAccuracyEnum.MiriDexAverageAccuracyManual;
    }

    /// <summary>
    /// Used by MiriDexTunedRFLevel.AverageAccuracy's setter. Unknown published values become
    /// AccuracyMode.Manual.
    /// </summary>
    internal static AccuracyMode ToIn(MiriDexAverageAccuracyEnum val)
    {
      if (val == MiriDexAverageAccuracyEnum.MiriDexAverageAccuracyLow)
        return AccuracyMode.Low;

      if (val == MiriDexAverageAccuracyEnum.MiriDexAverageAccuracyHigh)
        return AccuracyMode.High;

      return AccuracyMode.Manual;
    }

    /// <summary>
    /// Internal BwMode.Minimum has no explicit test; it reaches the published Minimal value through
    /// the fallback.
    /// </summary>
    internal static MiriDexBandwidthModeEnum ToOut(BwMode val)
    {
      if (val == BwMode.Auto)
        return MiriDexBandwidthModeEnum.MiriDexBandwidthModeAuto;
      if (val == BwMode.Manual)
        return MiriDexBandwidthModeEnum.MiriDexBandwidthModeManual;

      //default bandwidth mode is minimum
      return MiriDexBandwidthModeEnum.MiriDexBandwidthModeMinimal;
    }

    internal static BwMode ToIn(MiriDexBandwidthModeEnum val)
    {
      if (val == MiriDexBandwidthModeEnum.MiriDexBandwidthModeAuto)
        return BwMode.Auto;

      if (val == MiriDexBandwidthModeEnum.MiriDexBandwidthModeManual)
        return BwMode.Manual;

      return BwMode.Minimum;
    }

    /// <summary>
    /// Only a ToIn direction exists for calibration types. CalSpectrumAnalyzer has no explicit test
    /// and reaches CalibrateEnum.Amplitude through the fallback, as does any unknown value.
    /// MiriDexCalibration uses this for both of its calibrate calls.
    /// </summary>
    internal static CalibrateEnum ToIn(MiriDexCalibrationTypeEnum val)
    {
      if (val == MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeAll)
        return CalibrateEnum.CalibrateAll;

      if (val == MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeCalPowerMeter)
        return CalibrateEnum.Power;

      if (val == MiriDexCalibrationTypeEnum.MiriDexCalibrationTypeZeroPowerMeter)
        return CalibrateEnum.Zero;

      return CalibrateEnum.Amplitude;
    }

    /// <summary>
    /// Worked case: engine flags Calibrating and Measuring produce 0x0004 | 0x1000 = 0x1004 in the
    /// published bit set.
    /// </summary>
    internal static MiriDexStatusBitsEnum ToOut(EngineStatus val)
    {
      // Starting from Clear (0) means an engine status with none of the eleven tested flags
      // converts to 0. Any engine flag not tested below is dropped.
      MiriDexStatusBitsEnum output = MiriDexStatusBitsEnum.MiriDexStatusBitsClear;
      // Each engine flag is mapped bit by bit because engine and published bit values need not
      // match. MeasDone and MeasError are never produced here; MiriDexStatus sets them itself.
      if ((val & EngineStatus.Calibrating) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsCalibrating;

      if ((val & EngineStatus.PMCalFailed) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsPMCalFailed;

      if ((val & EngineStatus.PMCalNeeded) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsPMCalNeeded;

      if ((val & EngineStatus.PMZeroFailed) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsPMZeroFailed;

      if ((val & EngineStatus.SACalFailed) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsSACalFailed;

      if ((val & EngineStatus.SACalNeeded) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsSACalNeeded;

      if ((val & EngineStatus.PMZeroNeeded) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsPMZeroNeeded;

      if ((val & EngineStatus.SignalLevelHigh) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsSignalLevelHigh;

      if ((val & EngineStatus.SignalLevelLow) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsSignalLevelLow;

      if ((val & EngineStatus.FreqRefUnlocked) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsFreqRefUnlocked;

      if ((val & EngineStatus.Measuring) != 0)
        output |= MiriDexStatusBitsEnum.MiriDexStatusBitsMeasuring;

      return output;
    }

    /// <summary>
    /// The lookup assumes MyConstString.FreqUnit is ordered to match FrequencyUnit's numeric
    /// values. Hz and any unknown value give the Hz string.
    /// </summary>
    internal static string ToIn(MiriDexFrequencyUnitsEnum val)
    {
      if (val == MiriDexFrequencyUnitsEnum.MiriDexFrequencyUnitsGhz)
        return MyConstString.FreqUnit[(int)FrequencyUnit.Ghz];
      if (val == MiriDexFrequencyUnitsEnum.MiriDexFrequencyUnitsKhz)
        return MyConstString.FreqUnit[(int)FrequencyUnit.Khz];
      if (val == MiriDexFrequencyUnitsEnum.MiriDexFrequencyUnitsMhz)
        return MyConstString.FreqUnit[(int)FrequencyUnit.Mhz];

      return MyConstString.FreqUnit[(int)FrequencyUnit.Hz];
    }

    /// <summary>
    /// Only dB is tested; MiriDexAMUnitsPercent and anything else give the percent string.
    /// </summary>
    internal static string ToIn(MiriDexAMUnitsEnum val)
    {
      if (val == MiriDexAMUnitsEnum.MiriDexAMUnitsDB)
        return MyConstString.AMUnit[(int)ModulationUnit.DB];

      return MyConstString.AMUnit[(int)ModulationUnit.Percent];
    }

    /// <summary>
    /// The PM enum's members carry AMUnits names. Only MiriDexAMUnitsDegree is tested, so
    /// MiriDexAMUnitsRadian and any other value give the radian string.
    /// </summary>
    internal static string ToIn(MiriDexPMUnitsEnum val)
    {
      if (val == MiriDexPMUnitsEnum.MiriDexAMUnitsDegree)
        return MyConstString.PMUnit[(int)PhaseUnit.Degrees];

      return MyConstString.PMUnit[(int)PhaseUnit.Rad];
    }

    /// <summary>
    /// Four units are tested. MiriDexPowerUnitsVolt and any unknown value fall back to the volt
    /// string. MiriDexTunedRFLevel.Read passes this string to Result.DerivedValue.
    /// </summary>
    internal static string ToIn(MiriDexPowerUnitsEnum val)
    {
      if (val == MiriDexPowerUnitsEnum.MiriDexPowerUnitsDBM)
        return MyConstString.PowerUnit[(int)PowerUnit.DBM];
      if (val == MiriDexPowerUnitsEnum.MiriDexPowerUnitsWatt)
        return MyConstString.PowerUnit[(int)PowerUnit.Watt];
      if (val == MiriDexPowerUnitsEnum.MiriDexPowerUnitsUV)
        return MyConstString.PowerUnit[(int)PowerUnit.UV];
      if (val == MiriDexPowerUnitsEnum.MiriDexPowerUnitsMV)
        return MyConstString.PowerUnit[(int)PowerUnit.MV];

      return MyConstString.PowerUnit[(int)PowerUnit.Volt];
    }

    /// <summary>
    /// dB is tested; percent covers everything else.
    /// </summary>
    internal static string ToIn(MiriDexDistortionUnitsEnum val)
    {
      if (val == MiriDexDistortionUnitsEnum.MiriDexDistortionUnitsDB)
        return MyConstString.RelativeUnit[(int)RelativeUnit.DB];

      return MyConstString.RelativeUnit[(int)RelativeUnit.Percent];
    }
    #endregion
  
  }
}
