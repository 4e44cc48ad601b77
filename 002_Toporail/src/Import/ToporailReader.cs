using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Toporail.Model.Common;

namespace Toporail.Import
{
    /// <summary>
    /// Reads an .xtr file as ToporailExport writes it. Each line is tab-separated, with its tag in
    /// the first field and numbers in the invariant culture; a blank line ends a block.
    /// <code>
    /// @XTRA  language  grid  date  creator and time        header
    /// @PROJ  name  description  creator                    a project
    /// @PHAS  number  description  comment                  a phase of the project above
    /// N      construction/demolition phase  project  gauge  quality    starts an alignment block
    /// @KILB  kilometre line  kilometre axis                starts a kilometre alignment block
    /// A      name                                          the block's alignment name
    /// L      start station  length  start X  start Y  end X  end Y  start direction  end direction
    /// C      as L, then the radius                          arc
    /// S      as L, then the start and end radius            clothoid
    /// J      raw station back  station back  station ahead  station equation (kilometre blocks)
    /// V      station  elevation  curve radius (0: none)    profile PVI
    /// H      station  elevation                            initial height (kilometre blocks)
    /// U      station  applied cant (mm)                    cant
    /// P      code  number  easting  northing  elevation    point (outside the blocks)
    /// </code>
    /// Radii are positive turning right and 0 where infinite; stations are raw stations.
    /// </summary>
    public class ToporailReader
    {
        public ToporailReader(string path)
        {
            var projects = new List<ProjectInfo>();
            TopoRailObject block = null;
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] elements = lines[i].Split('\t');
                try
                {
                    switch (elements[0])
                    {
                        case "":
                            block = null;
                            break;
                        case "@XTRA":
                            break;
                        case "@PROJ":
                            projects.Add(new ProjectInfo { Name = elements[1], Description = elements[2], Creator = elements[3] });
                            break;
                        case "@PHAS":
                            projects.Last().Phases.Add(new Phase { Number = int.Parse(elements[1], CultureInfo.InvariantCulture), Description = elements[2], Comment = elements[3] });
                            break;
                        case "N":
                            ProjectInfo project = projects.FirstOrDefault(p => p.Name == elements[2]) ?? new ProjectInfo { Name = elements[2] };
                            string[] phases = elements[1].Split('/');
                            block = new TopoRailObject { ProjectInfo = project, PhaseConstruction = GetPhase(project, phases[0]), PhaseDemolition = GetPhase(project, phases[1]), Gauge = elements[3], Quality = elements[4] };
                            AlignmentObjects.Add(block);
                            break;
                        case "@KILB":
                            block = new TopoRailObject { KilometerValues = new KilometerValues { Kline = int.Parse(elements[1], CultureInfo.InvariantCulture), Kaxis = elements[2] } };
                            KilometerAlignmentObjects.Add(block);
                            break;
                        case "A":
                            block.Name = elements[1];
                            break;
                        case "P":
                            TopoPointObject points = PointObjects.FirstOrDefault(p => p.PointCode == elements[1]);
                            if (points is null) PointObjects.Add(new TopoPointObject(elements));
                            else points.AddPoint(elements);
                            break;
                        default:
                            block.Add(TopoRailRecord.Parse(elements));
                            break;
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is NullReferenceException || ex is InvalidOperationException)
                {
                    throw new FormatException($"{Path.GetFileName(path)}, line {i + 1}: {ex.Message}", ex);
                }
            }
        }

        public List<TopoRailObject> AlignmentObjects { get; } = new List<TopoRailObject>();
        public List<TopoRailObject> KilometerAlignmentObjects { get; } = new List<TopoRailObject>();
        public List<TopoPointObject> PointObjects { get; } = new List<TopoPointObject>();

        /// <summary>
        /// The project's phase of that number; an empty number or 0, as the export writes a missing
        /// phase, is no phase.
        /// </summary>
        private static Phase GetPhase(ProjectInfo project, string number)
        {
            if (string.IsNullOrEmpty(number)) return null;
            int value = int.Parse(number, CultureInfo.InvariantCulture);
            if (value == 0) return null;
            return project.Phases.FirstOrDefault(p => p.Number == value) ?? new Phase { Number = value };
        }
    }
}
