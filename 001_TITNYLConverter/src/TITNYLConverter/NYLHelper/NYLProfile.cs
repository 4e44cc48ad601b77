using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;
using System.Linq;

using AcadDb = Autodesk.AutoCAD.DatabaseServices;
using CivilDb = Autodesk.Civil.DatabaseServices;

namespace TITNYLConverter.NYLHelper
{
    /// <summary>
    /// Class to represent the *.nyl profile file.
    /// </summary>
    public class NYLProfile
    {
        // List to store profile points
        public List<NYLProfilePoint> Points { get; set; } = new List<NYLProfilePoint>();
        // Beginning chainage of the current NYL profile
        public Double StartChainage { get; set; }
        // Constant value reserved, currently is set to 10
        public Double Reserved { get; set; }
        // Ending chainage of the current NYL profile
        public Double EndChainage { get; set; }
        // Name of the NYL profile
        public string Name { get; set; }

        /// <summary>
        /// Constructor with name parameter
        /// </summary>
        /// <param name="name">Name of NYL Profile</param>
        public NYLProfile(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Constructor to create NYL profile
        /// </summary>
        /// <param name="profileId">ObjectId of Civil 3d profile</param>
        public NYLProfile(ObjectId profileId)
        {
            // Get database instance of Profile object in Civil 3d ObjectId
            TransactionHelper.Wrap(ta =>
            {
                // Any failure in here is logged. The object then keeps its Name, or a null Name if
                // the profile could not be opened, and no Points, so that WriteFile writes nothing.
                try
                {
                    // Get current profile
                    var profile = (Autodesk.Civil.DatabaseServices.Profile)ta.GetObject(profileId, OpenMode.ForRead);

                    // Get profile name
                    this.Name = profile.Name;

                    // Get all profile PVI points sorted by chainage
                    var sortedPVIs = profile.PVIs.Select(p => p)
                                              .OrderBy(p => p.RawStation);

                    // Get beginning of profile
                    this.StartChainage = sortedPVIs.First().RawStation;

                    // Get ending of profile
                    this.EndChainage = sortedPVIs.Last().RawStation;

                    // Set reserved value, default value is 10
                    this.Reserved = 10;

                    // Iterate each PVI and add into the points to create NYL profile
                    foreach (var PVI in sortedPVIs)
                    {
                        // Curve PVIs carry the radius of their vertical curve, circular or a
                        // symmetric parabola. Tangent PVIs get a radius of 0, which
                        // NYLProfilePoint.IsCurve reads as a tangent.
                        if (PVI.PVIType == CivilDb.ProfilePVIType.Curve)
                        {
                            var radius = PVI.VerticalCurve is ProfileParabolaSymmetric parabola ? parabola.Radius : ((ProfileCircular)PVI.VerticalCurve).Radius;
                            this.Points.Add(new NYLProfilePoint(PVI.RawStation, PVI.Elevation, radius));
                        }
                        else
                        {
                            // Points are added in ascending RawStation order, so the file lists
                            // stations from StartChainage to EndChainage.
                            this.Points.Add(new NYLProfilePoint(PVI.RawStation, PVI.Elevation, 0));
                        }
                    }
                }
                catch(System.Exception ex)
                {
                    this.Points.Clear();
                    CivilDb.Event.Log(CivilDb.Event.Type.Error, "NYL Exporter", ex.Message);
                }
            }, false, false, false);
        }

        /// <summary>
        /// Writes out the .NYL file to the given location.
        /// </summary>
        public void WriteFile(string OutPutPath)
        {
            // Exit if there are no points
            if (Points == null || Points.Count == 0)
                return;

            // Output Path
            string filePath = Path.Combine(OutPutPath, this.Name + ".NYL");

            // Every error below is logged instead of thrown, so the caller cannot tell whether the
            // file was written.
            try
            {
                // Check if the file already exists and is being used
                if (File.Exists(filePath))
                {
                    // This checks an existing file only. An exclusive open fails when another
                    // process holds any handle on it, and the existing file is then left
                    // unchanged.
                    try
                    {
                        // Try to open and close the file to check if it's being used by another process
                        using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                        {
                            // If the file can be opened exclusively, no other process is using it
                            // If it's being used, this block would throw an IOException
                        }
                    }
                    catch (IOException)
                    {
                        CivilDb.Event.Log(CivilDb.Event.Type.Error, "TIT/NYL Writer", $"The file '{filePath}' is currently in use by another process.");
                        return;  // Skip writing if the file is being used
                    }
                }

                // Write the file with UTF-8 encoding
                using (StreamWriter writer = new StreamWriter(filePath, append: false, encoding: Encoding.UTF8))
                {
                    // The header line must be the fifth line of the file. The four empty lines
                    // come before it, and points follow one per line.
                    writer.WriteLine();
                    writer.WriteLine();
                    writer.WriteLine();
                    writer.WriteLine();
                    // Writes the header as "start reserved end", formatted by ToString below.
                    writer.WriteLine(ToString());

                    // Write each profile point to the file
                    foreach (var item in Points)
                    {
                        writer.WriteLine(item.ToString());
                    }

                    CivilDb.Event.Log(CivilDb.Event.Type.Information, "NYL Writer", $"NYL file successfully written to: {filePath}");
                }
            }
            catch (Exception e)
            {
                CivilDb.Event.Log(CivilDb.Event.Type.Error, "NYL Writer", "Error writing NYL file: " + e.Message);
            }
        }


        // Checks if Profile is bigger than axis
        /// <summary>
        /// Checks if profile has bigger range than the alignment and if so, calculates extension length.
        /// </summary>
        /// <param name="alignmentStartStation">Start Station of alignment</param>
        /// <param name="alignmentEndStation">End Station of alignment</param>
        /// <param name="extensionLength">Length of extension estimated</param>
        /// <returns></returns>
        public bool IsExtensionRequiredAndOutEstimateExtension(Double alignmentStartStation, Double alignmentEndStation, out Double extensionLength)
        {
            // The length stays NaN whenever the return value is false.
            extensionLength = Double.NaN;
            bool result = false;
            if ((this.StartChainage < alignmentStartStation) || (this.EndChainage > alignmentEndStation))
            {
                // Both ends are measured as absolute differences, and the larger one is used. For
                // example, with an alignment from 0 to 1000 and a profile from -20 to 1050, the
                // ends differ by 20 and 50, so the extension is 50 + 100 = 150.
                result = true;
                // if the original alignment is not long enough, estimate the difference and add 100
                extensionLength = Math.Abs(alignmentStartStation - this.StartChainage);

                //check if estimated extension from  end is bigger
                if (Math.Abs(alignmentEndStation - this.EndChainage) > extensionLength)
                    extensionLength = Math.Abs(alignmentEndStation - this.EndChainage);

                // add 100 for sure
                extensionLength += 100;
            }
            return result;
        }

        /// <summary>
        /// Returns string representation of the NYL Profile, that can be saved into .NYL file.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // InvariantCulture forces '.' as the decimal separator on any locale. For example,
            // start 0, reserved 10 and end 1234.5 give "0.0000 10.0 1234.5000".
            return string.Format(CultureInfo.InvariantCulture, "{0:F4} {1:F1} {2:F4}", this.StartChainage, this.Reserved, this.EndChainage);
        }

    }

    /// <summary>
    /// One PVI record of a .NYL file. A radius of exactly 0 marks a tangent point, and any other
    /// value marks a curve.
    /// </summary>
    public class NYLProfilePoint
    {
        // Station value
        public Double Station { get; set; }
        // Elevation Value
        public Double Elevation { get; set; }
        // Radius value, can be zero, then it is tangent
        public Double Radius { get; set; }
        // If Radius is zero, it is tangent, is false, else it is curve and is true
        public bool IsCurve => !(this.Radius == 0);

        /// <summary>
        /// Standard empty constructor
        /// </summary>
        public NYLProfilePoint()
        {
        }

        /// <summary>
        /// Constructor assigning values directly using NYLProfilePoint(Station, Elevation, Radius) format
        /// </summary>
        /// <param name="station">Station value</param>
        /// <param name="elevation">Elevation value</param>
        /// <param name="radius">Radius value, can be zero, then it is tangent</param>
        public NYLProfilePoint(Double station, Double elevation, Double radius)
        {
            this.Station = station;
            this.Elevation = elevation;
            this.Radius = radius;
        }

        /// <summary>
        /// Returns string representation of the NYL Profile Point, that can be saved in .NYL files.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // InvariantCulture keeps '.' as the separator. For example, station 120.5, elevation
            // 45.25 and radius 0 give "120.5000 45.2500 0.0000".
            return string.Format(CultureInfo.InvariantCulture, "{0:F4} {1:F4} {2:F4}", this.Station, this.Elevation, this.Radius);
        }
    }

}
