namespace Toporail.Model.Common
{
    /// <summary>
    /// The "ToporailAlignment" property set as read back from an alignment. The phase numbers are
    /// kept as the stored text, and both phases exist from the start so their texts can be set.
    /// </summary>
    public class TopoRailObjectProjectInfo
    {
        public TopoRailObjectProjectInfo()
        {
            PhaseConstruction = new Phase();
            PhaseDemolition = new Phase();
        }

        public string Gauge { get; set; }
        public string Quality { get; set; }
        public string ProjectName { get; set; }
        public string ProjectDescription { get; set; }
        public string ProjectCreator { get; set; }
        public string PhaseConstructionNumber { get; set; }
        public string PhaseDemolitionNumber { get; set; }
        public Phase PhaseConstruction { get; set; }
        public Phase PhaseDemolition { get; set; }
    }
}
