namespace Toporail.Model.Import
{
    /// <summary>
    /// The rail that cant turns about, named as the host's cant pivot methods; the cant step maps
    /// it to the host's type by name.
    /// </summary>
    public enum PivotMethodType
    {
        LowSideRail,
        HighSideRail,
        CenterBaseline
    }
}
