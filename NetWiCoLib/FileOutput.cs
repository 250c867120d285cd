using System;
using System.Globalization;
using System.IO;

namespace NetWiCoLib
{
    /// <summary>
    /// A plain text file shared by up to valuesInFileCount displays, each owning the slot at its
    /// valuesInFileIndex. Its first line holds the values separated by ';'; where dateFormatInfo
    /// is set, a second line holds the time of writing in its FullDateTimePattern.
    /// </summary>
    public class FileOutput
    {
        public string FileName = "";
        public bool FileSend = false;
        public DateTimeFormatInfo dateFormatInfo = null;

        private int valuesInFileCount;
        private int valuesInFileIndex;

        public FileOutput(int valuesInFileCount, int valuesInFileIndex)
        {
            this.valuesInFileCount = valuesInFileCount;
            this.valuesInFileIndex = valuesInFileIndex;
        }

        /// <summary>
        /// Sets this display's slot to 0, so that no stale weight stays in the file.
        /// </summary>
        public void Reset()
        {
            SetLastValue(0);
        }

        /// <summary>
        /// Puts the value into this display's slot, keeping the other slots as the file has them,
        /// and writes the file when FileSend.
        /// </summary>
        public void SetLastValue(int value)
        {
            if (!FileSend)
                return;

            int[] values = new int[Math.Max(valuesInFileCount, valuesInFileIndex + 1)];
            int[] fileValues;
            if (GetLastValues(out fileValues))
                Array.Copy(fileValues, values, Math.Min(fileValues.Length, values.Length));
            values[valuesInFileIndex] = value;

            string text = String.Join(";", values) + Environment.NewLine;
            if (dateFormatInfo != null)
                text += DateTime.Now.ToString("F", dateFormatInfo) + Environment.NewLine;
            File.WriteAllText(FileName, text);
        }

        /// <summary>
        /// Reads the values from the file's first line; false when the file is missing or cannot
        /// be read (or no file is named), or that line is not whole numbers separated by ';'.
        /// </summary>
        public bool GetLastValues(out int[] values)
        {
            values = null;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(FileName);
            }
            catch (Exception err) when (err is IOException || err is ArgumentException)
            {
                return false;
            }
            if (lines.Length == 0)
                return false;

            string[] parts = lines[0].Split(';');
            int[] read = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                if (!Int32.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out read[i]))
                    return false;
            values = read;
            return true;
        }
    }
}
