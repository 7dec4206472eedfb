/*
 * Creates the top-level session for COM clients. The constructor starts the MeasurementEngine and
 * waits until it reports ready, then switches it to single mode. It then builds one
 * MiriDexMeasurement and two MiriDexHardware views, one per instrument type, all over that same
 * engine. Close shuts the engine down and drops every reference.
 */
using System.Runtime.InteropServices;

namespace Agilent.N5530S
{
	/// <summary>
	/// Summary description for MiriDex.
	/// </summary>
	[GuidAttribute("B24468F5-6155-45b9-810F-6C926A6ED71B")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class MiriDexApplication: IMiriDexApplication
	{
        private MeasurementEngine eng;
        private MiriDexMeasurement measure;
        private MiriDexHardware sa;
        private MiriDexHardware pm;

		public MiriDexApplication()
		{
            eng = MeasurementEngine.GetInstance();
            eng.Start();
            // Polls every 5 ms with no timeout, so the constructor does not return until the
            // engine reports ready.
            while (eng.MeasurementEngineReady == false)
                System.Threading.Thread.Sleep(5);
            eng.IsContinuous = false;   //initialize to single mode since measurement depends on it... Others do not use engine
            measure = new MiriDexMeasurement(eng);
            // Both hardware objects wrap the one engine, and the type argument alone decides which
            // instrument's members each one uses.
            sa = new MiriDexHardware(eng, TallalorHardwareType.SpectrumAnalyzer);
            pm = new MiriDexHardware(eng, TallalorHardwareType.PowerMeter);
		}

        public string Revision
        {
            get
            {
                return "01.01";
            }
        }
        public void SetDefault()
        {
            measure.SetDefault();
        }
        public void Close()
        {
            // After Close all four fields are null. The three accessors then return null, and
            // SetDefault throws NullReferenceException.
            eng.Close();
            eng = null;
            measure = null;
            sa = null;
            pm = null;
        }
        public IMiriDexHardware SpectrumAnalyzer
        {
            get
            {
                return sa;
            }
        }
        public IMiriDexHardware PowerMeter
        {
            get
            {
                return pm;
            }
        }
        public IMiriDexMeasurement Measurement
        {
            get
            {
                return measure;
            }
        }
	}
}
