using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Civil.ApplicationServices;

namespace AutoCAD.Extensions.ApplicationServices
{
    public static class DocumentExtensions
    {
        /// <summary>
        ///     The Civil document of the drawing.
        /// </summary>
        public static CivilDocument GetCivilDocument(this Document document) => CivilDocument.GetCivilDocument(document.Database);
    }
}
