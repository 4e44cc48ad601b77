namespace Toporail.Model.Import
{
    /// <summary>
    /// Whether the file's cant is applied as an ad-hoc (user-defined) cant curve, and which
    /// transition it is described as. None applies no cant.
    /// </summary>
    public enum AddhocCANTType
    {
        None,
        Tangent,
        TangentSpiral
    }
}
