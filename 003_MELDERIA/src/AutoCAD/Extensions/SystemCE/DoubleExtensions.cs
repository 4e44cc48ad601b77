namespace AutoCAD.Extensions.SystemCE
{
    public static class DoubleExtensions
    {
        /// <summary>
        ///     The radius for the host from a signed radius as exchange files give it: the sign tells the turn, and 0
        ///     stands for an infinite radius.
        /// </summary>
        public static double ToRadius(this double signedRadius) =>
            signedRadius == 0 ? double.PositiveInfinity : System.Math.Abs(signedRadius);
    }
}
