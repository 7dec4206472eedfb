/*
 * Published enums that COM clients use for settings, units, calibration types and status. Every
 * enum except the status bits takes implicit values from 0 in declaration order, so reordering
 * members changes the numbers clients send and receive. CEnumConvert maps each member to the
 * engine's types by name, not number. MiriDexStatusBitsEnum is a bit set of distinct powers of
 * two; MiriDexStatus casts StatusEvent's int words straight to it.
 */
namespace Agilent.N5530S
{
  public enum MiriDexAMUnitsEnum
  {
    MiriDexAMUnitsPercent,
    MiriDexAMUnitsDB,
  }

  public enum MiriDexAverageAccuracyEnum
  {
    MiriDexAverageAccuracyLow,
    MiriDexAverageAccuracyHigh,
    MiriDexAverageAccuracyManual,
  }

  public enum MiriDexAverageTypeEnum
  {
    MiriDexAverageTypeOff,
    MiriDexAverageTypeNormal,
    MiriDexAverageTypeExponential,
    MiriDexAverageTypePeakHold,
  }

  public enum MiriDexBandwidthModeEnum
  {
    MiriDexBandwidthModeMinimal,
    MiriDexBandwidthModeAuto,
    MiriDexBandwidthModeManual,
  }

  /// <summary>
  /// CalSpectrumAnalyzer has no explicit case in CEnumConvert.ToIn; it reaches
  /// CalibrateEnum.Amplitude through that method's fallback.
  /// </summary>
  public enum MiriDexCalibrationTypeEnum
  {
    MiriDexCalibrationTypeCalSpectrumAnalyzer,
    MiriDexCalibrationTypeCalPowerMeter,
    MiriDexCalibrationTypeZeroPowerMeter,
    MiriDexCalibrationTypeAll,
  }

  public enum MiriDexDeemphasisTypeEnum
  {
    MiriDexDeemphasisTypeOff,
    MiriDexDeemphasisType25us,
    MiriDexDeemphasisType50us,
    MiriDexDeemphasisType75us,
    MiriDexDeemphasisType750us,
  }

  public enum MiriDexDetectorTypeEnum
  {
    MiriDexDetectorTypePositivePeak,
    MiriDexDetectorTypeNegativePeak,
    MiriDexDetectorTypePeakAverage,
    MiriDexDetectorTypeRMS,
  }

  public enum MiriDexDistortionUnitsEnum
  {
    MiriDexDistortionUnitsPercent,
    MiriDexDistortionUnitsDB,
  }
  
  public enum MiriDexFrequencyUnitsEnum
  {
    MiriDexFrequencyUnitsHz,
    MiriDexFrequencyUnitsKhz,
    MiriDexFrequencyUnitsMhz,
    MiriDexFrequencyUnitsGhz,
  }

  public enum MiriDexHighPassFilterEnum
  {
    MiriDexHighPassFilter20hz,
    MiriDexHighPassFilter50hz,
    MiriDexHighPassFilter300hz,
  }

  public enum MiriDexLowPassFilterEnum
  {
    MiriDexLowPassFilter3khz,
    MiriDexLowPassFilter15khz,
    MiriDexLowPassFilter30khz,
    MiriDexLowPassFilter300khz,
  }

  public enum MiriDexModulationTypeEnum
  {
    MiriDexModulationTypeAM,
    MiriDexModulationTypeFM,
    MiriDexModulationTypePM,
  }

  /// <summary>
  /// Members carry AMUnits names even though this is the PM unit enum. CEnumConvert tests only
  /// MiriDexAMUnitsDegree.
  /// </summary>
  public enum MiriDexPMUnitsEnum
  {
    MiriDexAMUnitsRadian,
    MiriDexAMUnitsDegree,
  }

  public enum MiriDexPowerUnitsEnum
  {
    MiriDexPowerUnitsDBM,
    MiriDexPowerUnitsWatt,
    MiriDexPowerUnitsUV,
    MiriDexPowerUnitsMV,
    MiriDexPowerUnitsVolt,
  }

  /// <summary>
  /// Values combine with bitwise OR; for example, SACalNeeded plus PMZeroNeeded is 0x0008 | 0x0020
  /// = 0x0028.
  /// </summary>
  public enum MiriDexStatusBitsEnum
  {
    MiriDexStatusBitsClear   = 0x0000,
    /// <summary>
    /// MeasDone and MeasError are set by MiriDexStatus, not derived from the engine status.
    /// </summary>
    MiriDexStatusBitsMeasDone = 0x0001,
    MiriDexStatusBitsMeasError = 0x0002,
    /// <summary>
    /// Calibrating through Measuring are the bits filled from engine flags by
    /// CEnumConvert.ToOut(EngineStatus).
    /// </summary>
    MiriDexStatusBitsCalibrating = 0x0004,
    MiriDexStatusBitsSACalNeeded = 0x0008,
    MiriDexStatusBitsPMCalNeeded = 0x0010,
    MiriDexStatusBitsPMZeroNeeded = 0x0020,
    MiriDexStatusBitsSACalFailed = 0x0040,
    
    MiriDexStatusBitsPMCalFailed = 0x0080,
    MiriDexStatusBitsPMZeroFailed = 0x0100,
    MiriDexStatusBitsSignalLevelLow = 0x0200,
    MiriDexStatusBitsSignalLevelHigh = 0x0400,
    MiriDexStatusBitsFreqRefUnlocked = 0x0800,
    MiriDexStatusBitsMeasuring = 0x1000,
  }  
}
