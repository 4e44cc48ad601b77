/*
 * Files a Civil 3D alignment into a per-project subfolder under the horizontal-alignment root
 * folder, creating that subfolder on first use. The project name first passes through
 * RemoveSpecialCharacters, and GetOrCreateFolder then opens the root and child folders for write
 * inside the caller's transaction, so the change lasts only if the caller commits it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System.Text;


public class FolderHelper
{
    public static void AddAlignmentToFolder(ObjectId alignmentId, string ProjectName, Transaction ta)
    {

        // A null id returns before any folder is opened or created.
        if (alignmentId.IsNull)
        {
            return;
        }

        ProjectName = RemoveSpecialCharacters(ProjectName);

        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        Database db = doc.Database;
        var projectFoldersId = FolderUtil.GetAlignmentRootFolder(AlignmentType.HAlignment, db);
        var projectFolder = GetOrCreateFolder(ta, projectFoldersId, ProjectName);
        projectFolder.AddEntity(alignmentId);


    }

    private static Folder GetOrCreateFolder(Autodesk.AutoCAD.DatabaseServices.Transaction tr, ObjectId rootFolderId, string folderName)
    {
        // Opened for write because this same open object is used by CreateFolder below.
        var rootFolder = (Folder)tr.GetObject(rootFolderId, OpenMode.ForWrite);
        ObjectId existing = rootFolder.GetFolder(folderName);

        if (existing == ObjectId.Null)
        {
            existing = rootFolder.CreateFolder(folderName);
        }
        return (Folder)tr.GetObject(existing, OpenMode.ForWrite);

    }
    public static string RemoveSpecialCharacters(string Name)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in Name)
        {
            // Each listed character becomes one '-', so the length is kept: "A/B:1" gives "A-B-1".
            if ((c == '<') || (c == '>') || (c == '/') || (c == '\\') || (c == ':') || (c == ';')
                || (c == '=') || (c == '+') || (c == '|') || (c == ',') || (c == '*') || (c == '?') || (c == '“') || (c == '‘'))
            {
                sb.Append("-");
            }
            else
            {
                sb.Append(c);
            }
        }

        return sb.ToString();
    }
}
