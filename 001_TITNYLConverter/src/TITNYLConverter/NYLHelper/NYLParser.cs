using System;
using System.Globalization;

namespace TITNYLConverter.NYLHelper
{
    /// <summary>
    /// Reads the *.nyl profile file that NYLProfile.WriteFile writes.
    /// </summary>
    public static class NYLParser
    {
        /// <summary>
        /// Lines 1-4 are empty, line 5 is the header "start reserved end", then one
        /// "station elevation radius" line per point. A file without a header gives no points.
        /// </summary>
        /// <param name="lines">Lines of the file</param>
        /// <param name="name">Name of the profile</param>
        public static NYLProfile Parse(string[] lines, string name)
        {
            var profile = new NYLProfile(name);
            if (lines.Length < 5)
                return profile;

            var header = ReadNumbers(lines[4], 5);
            profile.StartChainage = header[0];
            profile.Reserved = header[1];
            profile.EndChainage = header[2];

            for (int i = 5; i < lines.Length; ++i)
            {
                if (!string.IsNullOrWhiteSpace(lines[i]))
                {
                    var point = ReadNumbers(lines[i], i + 1);
                    profile.Points.Add(new NYLProfilePoint(point[0], point[1], point[2]));
                }
            }
            return profile;
        }

        private static double[] ReadNumbers(string line, int lineNumber)
        {
            var fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var values = new double[3];
            bool valid = fields.Length == 3;
            for (int i = 0; valid && i < 3; ++i)
                valid = double.TryParse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
            if (!valid)
                throw new FormatException($"Line {lineNumber} is not three numbers: '{line}'");
            return values;
        }
    }
}
