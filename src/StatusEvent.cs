namespace Agilent.N5530S
{
    /// <summary>
    /// Keeps a status word and raises an event for the bits that change within a mask: bits that
    /// go from 0 to 1 within PositiveMask, and bits that go from 1 to 0 within NegativeMask. Each
    /// side sums the bits it has reported.
    /// </summary>
    public class StatusEvent
    {
        public delegate void StatusEventHandler(int status);
        public event StatusEventHandler OnPositiveEvent;
        public event StatusEventHandler OnNegativeEvent;

        public int Status { get; private set; }
        public int PositiveMask { get; set; }
        public int NegativeMask { get; set; }
        public int PositiveEventSum { get; private set; }
        public int NegativeEventSum { get; private set; }

        public void DetermineEvent(int status)
        {
            int rose = ~Status & status & PositiveMask;
            int fell = Status & ~status & NegativeMask;
            if (rose != 0)
            {
                PositiveEventSum |= rose;
                OnPositiveEvent?.Invoke(status);
            }
            if (fell != 0)
            {
                NegativeEventSum |= fell;
                OnNegativeEvent?.Invoke(status);
            }
            Status = status;
        }
    }
}
