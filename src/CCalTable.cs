using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Agilent.N5530S
{
    /// <summary>
    /// The power sensor's calibration table: its identity, the reference cal factor (%) and rows
    /// of frequency (Hz) and cal factor (%). The file is plain text: one "Key=value" line for each
    /// of Keys, in that order, then one "frequency,factor" line a row.
    /// </summary>
    public class CCalTable
    {
        static readonly string[] Keys = { "Model", "SerialNumber", "Option", "Date", "ReferenceCalFactor" };

        private double[,] factors = new double[0, 2];

        public string Model { get; set; } = "";
        public string SerialNumber { get; set; } = "";
        public string Option { get; set; } = "";
        public string DateString { get; set; } = "";
        public double ReferenceCalFactor { get; set; } = 100;

        public double[,] GetCalibrationFactors()
        {
            return (double[,])factors.Clone();
        }

        public void SetCalibrationFactors(double[,] table)
        {
            factors = (double[,])table.Clone();
        }

        /// <summary>
        /// The cal factor (%) at a frequency: linear between rows, held beyond the first and the
        /// last, 100 for an empty table. Rows are taken in ascending frequency.
        /// </summary>
        internal double FactorAt(double frequency)
        {
            int rows = factors.GetLength(0);
            if (rows == 0)
                return 100;
            if (frequency <= factors[0, 0])
                return factors[0, 1];
            for (int i = 1; i < rows; i++)
            {
                if (frequency <= factors[i, 0])
                    return factors[i - 1, 1] + (factors[i, 1] - factors[i - 1, 1])
                        * (frequency - factors[i - 1, 0]) / (factors[i, 0] - factors[i - 1, 0]);
            }
            return factors[rows - 1, 1];
        }

        public void FileWrite(Stream stream)
        {
            StreamWriter writer = new StreamWriter(stream);
            string[] values = { Model, SerialNumber, Option, DateString, Number(ReferenceCalFactor) };
            for (int i = 0; i < Keys.Length; i++)
                writer.WriteLine(Keys[i] + "=" + values[i]);
            for (int i = 0; i < factors.GetLength(0); i++)
                writer.WriteLine(Number(factors[i, 0]) + "," + Number(factors[i, 1]));
            writer.Flush();
        }

        /// <summary>
        /// Reads a file that FileWrite wrote; returns false, and changes nothing, on any other.
        /// </summary>
        public bool FileLoad(Stream stream)
        {
            StreamReader reader = new StreamReader(stream);
            string[] values = new string[Keys.Length];
            for (int i = 0; i < Keys.Length; i++)
            {
                string line = reader.ReadLine();
                if (line == null || !line.StartsWith(Keys[i] + "="))
                    return false;
                values[i] = line.Substring(Keys[i].Length + 1);
            }
            double reference;
            if (!Parse(values[4], out reference))
                return false;
            List<double[]> rows = new List<double[]>();
            string row;
            while ((row = reader.ReadLine()) != null)
            {
                string[] cells = row.Split(',');
                double frequency, factor;
                if (cells.Length != 2 || !Parse(cells[0], out frequency) || !Parse(cells[1], out factor))
                    return false;
                rows.Add(new double[] { frequency, factor });
            }
            Model = values[0];
            SerialNumber = values[1];
            Option = values[2];
            DateString = values[3];
            ReferenceCalFactor = reference;
            factors = new double[rows.Count, 2];
            for (int i = 0; i < rows.Count; i++)
            {
                factors[i, 0] = rows[i][0];
                factors[i, 1] = rows[i][1];
            }
            return true;
        }

        static bool Parse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        static string Number(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
