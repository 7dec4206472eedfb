using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Agilent.N5530S;

namespace GelatoGUI
{
    /// <summary>
    /// Reads batch files and writes batch results. A batch file is an array of BatchStep written
    /// by DataContractSerializer, each setup marked with its type.
    /// </summary>
    public class XMLHandler
    {
        static readonly Type[] SetupTypes =
        {
            typeof(CDirectFreqSetup), typeof(CDemodLevelSetup), typeof(CFMDemodSetup),
            typeof(CDemodMeasSetup), typeof(CRFPowerSetup), typeof(CRFLevelSetup),
        };

        /// <summary>
        /// The steps of a batch file; a file that is no list of steps throws SerializationException.
        /// </summary>
        public ArrayList LoadStateFromXML(string file)
        {
            using (FileStream stream = File.OpenRead(file))
                return new ArrayList((BatchStep[])new DataContractSerializer(typeof(BatchStep[]), SetupTypes).ReadObject(stream));
        }

        public void SaveResultsAsXML(string text, string file)
        {
            new XElement("Results", text).Save(file);
        }
    }
}
