namespace Toporail.Model.Common
{
    /// <summary>
    /// What the "ToporailAlignment" property set holds for an alignment: its project, its two
    /// phases, gauge and quality.
    /// </summary>
    public class HorizontalAlignment
    {
        public ProjectInfo ProjectInfo { get; set; }
        public Phase PhaseConstruction { get; set; }
        public Phase PhaseDemolition { get; set; }
        public string Gauge { get; set; }
        public string Quality { get; set; }
    }

    /// <summary>
    /// A construction or demolition phase of a project, known in the file by its number.
    /// </summary>
    public class Phase
    {
        public int Number { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
    }
}
