/*
 * Turns measurement engine events into COM status events and status queries. The constructor
 * subscribes to MeasurementEngine.OnMeasureEvent and relays StatusEvent's OnPositiveEvent and
 * OnNegativeEvent callbacks to the public PositiveEvent and NegativeEvent. Each engine event
 * yields a new status word that is handed to StatusEvent.DetermineEvent. The properties read or
 * set StatusEvent's masks, sums and status word, cast to or from MiriDexStatusBitsEnum. Value
 * polls both instruments before reading the stored word.
 */
using System;
using System.Runtime.InteropServices;

///////////////////////////////////////////
// name space
///////////////////////////////////////////
namespace Agilent.N5530S
{
  /// <summary>
  /// ComSourceInterfaces makes PositiveEvent and NegativeEvent callable as COM connection-point
  /// events through IMiriDexStatusEvent.
  /// </summary>
  [Guid("196150E3-E4BB-448a-B107-8C13258CE64B"),
  ClassInterface(ClassInterfaceType.None),
  ComSourceInterfaces(typeof(IMiriDexStatusEvent))]
  public class MiriDexStatus : IMiriDexStatus
  {
    ///////////////////////////////////////////
    // inner StatusEventDelegate delegate type
    // so it can support event
    ///////////////////////////////////////////
    [ComVisible(false)]
    public delegate void StatusEventDelegate(int status);
    ///////////////////////////////////////////
    // public event
    ///////////////////////////////////////////
    public event StatusEventDelegate PositiveEvent;
    public event StatusEventDelegate NegativeEvent;

    ///////////////////////////////////////////
    // private member variables
    ///////////////////////////////////////////
    private MeasurementEngine meas;
    /// <summary>
    /// Holds the status word, masks and sums. Every property on this class reads from or writes to
    /// it.
    /// </summary>
    private StatusEvent myStatusEvent;
    
    ///////////////////////////////////////////
    // constructor
    ///////////////////////////////////////////
    internal MiriDexStatus(MeasurementEngine measEng)
    {
      meas = measEng;
      meas.OnMeasureEvent += new MeasurementEngine.MeasureEventHandler(meas_OnMeasureEvent);
      myStatusEvent = new StatusEvent();
      myStatusEvent.OnNegativeEvent += new StatusEvent.StatusEventHandler(myStatusEvent_OnNegativeEvent);
      myStatusEvent.OnPositiveEvent += new StatusEvent.StatusEventHandler(myStatusEvent_OnPositiveEvent);
    }

    ////////////////////////////////////////////
    // measure event handler for the state change
    ////////////////////////////////////////////
    void meas_OnMeasureEvent(MeasureEventArgs e)
    {
      // MeasureEnd and MeasureError OR their bit into the current word and keep the rest: a word
      // of 0x1000 becomes 0x1001 on MeasureEnd. StatusChange replaces the whole word with the
      // converted engine status, so an earlier MeasDone or MeasError bit is dropped: 0x1001
      // followed by a change reporting only Calibrating gives 0x0004. Any other event value is
      // ignored.
      switch (e)
      {
      case MeasureEventArgs.MeasureEnd:
         myStatusEvent.DetermineEvent((int)MiriDexStatusBitsEnum.MiriDexStatusBitsMeasDone | myStatusEvent.Status);
        break;
      case MeasureEventArgs.MeasureError:
         myStatusEvent.DetermineEvent((int)MiriDexStatusBitsEnum.MiriDexStatusBitsMeasError | myStatusEvent.Status);
        break;
      case MeasureEventArgs.StatusChange:
        myStatusEvent.DetermineEvent((int)CEnumConvert.ToOut(meas.Status));
        break;
      }
    }

    ////////////////////////////////////////////
    // StatusEvent event handler for the publish event 
    ////////////////////////////////////////////
    private void myStatusEvent_OnNegativeEvent(int status)
    {
      // The null check skips raising when no client has subscribed.
      if (NegativeEvent != null)
        NegativeEvent(status);
    }

    private void myStatusEvent_OnPositiveEvent(int status)
    {
      if (PositiveEvent != null)
        PositiveEvent(status);
    }

    #region IMiriDexStatus members
    ////////////////////////////////////////////
    // public properties
    /////////////////////////////////////////////
    public MiriDexStatusBitsEnum NegativeEventSum
    {
      get
      {
        // The int from StatusEvent is cast straight to the enum, so bit values must match
        // MiriDexStatusBitsEnum.
        return (MiriDexStatusBitsEnum)myStatusEvent.NegativeEventSum;
      }
    }

    public MiriDexStatusBitsEnum NegativeMask
    {
      get
      {
        return (MiriDexStatusBitsEnum)myStatusEvent.NegativeMask;
      }

      set
      {
        // The enum is cast to int unchanged, so clients set mask bits using the published bit
        // values.
        myStatusEvent.NegativeMask = (int)value;
      }
    }

    public MiriDexStatusBitsEnum PositiveEventSum
    {
      get
      {
        return (MiriDexStatusBitsEnum)myStatusEvent.PositiveEventSum;
      }
    }

    public MiriDexStatusBitsEnum PositiveMask
    {
      get
      {
        return (MiriDexStatusBitsEnum)myStatusEvent.PositiveMask;
      }

      set
      {
        myStatusEvent.PositiveMask = (int)value;
      }
    }

    public MiriDexStatusBitsEnum Value
    {
      get
      {
        // Both instruments are polled first. The value returned is whatever StatusEvent holds
        // after those calls.
        meas.SAPoll();
        meas.PMPoll();
        return (MiriDexStatusBitsEnum)myStatusEvent.Status;
      }
    }

    public string MeasureError
    {
      get
      {
        // Reads the shared slot that MiriDexTunedRFLevel.Read fills on error. Read does not clear
        // it on success, so the text can describe an earlier failure.
        return CEnumConvert.GetMeasError();
      }
    }
    #endregion
  }
}
