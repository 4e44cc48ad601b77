using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace Toporail.Model.Common
{
    /// <summary>
    /// A project and its phases. The file lists each project once (@PROJ) with its phases (@PHAS)
    /// after the header; an alignment block names its project and phases only.
    /// </summary>
    public class ProjectInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Creator { get; set; }
        public List<Phase> Phases { get; } = new List<Phase>();

        /// <summary>
        /// The projects named in the alignments' "ToporailAlignment" sets, each with the phases its
        /// alignments name, once per number; phase 0 is a missing phase and is not listed.
        /// </summary>
        public static List<ProjectInfo> GetAllProjectInfoFromDrawing()
        {
            var infos = new List<TopoRailObjectProjectInfo>();
            TransactionHelper.Wrap(ta =>
            {
                foreach (var id in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>())
                {
                    infos.Add(ToporailAlignmentExtendedDataProperties.GetExtendedProperties((ObjectId)id, ta));
                }
            }, false, false, false);

            return infos.Where(i => !string.IsNullOrEmpty(i.ProjectName)).GroupBy(i => i.ProjectName).Select(g =>
            {
                var project = new ProjectInfo { Name = g.Key, Description = g.First().ProjectDescription, Creator = g.First().ProjectCreator };
                project.Phases.AddRange(g.SelectMany(i => new[] { i.PhaseConstruction, i.PhaseDemolition }).Where(p => p.Number != 0).GroupBy(p => p.Number).Select(p => p.First()));
                return project;
            }).ToList();
        }

        public static void AddProjectInfoToFile(List<ProjectInfo> projectInfos, StreamWriter sw)
        {
            foreach (ProjectInfo project in projectInfos)
            {
                sw.WriteLine($"@PROJ\t{project.Name}\t{project.Description}\t{project.Creator}");
                foreach (Phase phase in project.Phases)
                {
                    sw.WriteLine($"@PHAS\t{phase.Number}\t{phase.Description}\t{phase.Comment}");
                }
            }
        }
    }
}
