/*
 * Finds the ids by opening each model space object in a private transaction and keeping those
 * whose runtime type is T or derives from it.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class DatabaseExtensions
    {
        /// <summary>
        ///     Gets the ids of the model space objects of type <typeparamref name="T" />, in drawing order.
        /// </summary>
        public static IEnumerable<ObjectId<T>> GetAllObjectIdsOfType<T>(this Database database) where T : DBObject
        {
            var ids = new List<ObjectId<T>>();
            // The transaction is never committed and ends before the list is returned, so callers
            // must open the ids again in their own transaction.
            using (var ta = database.TransactionManager.StartTransaction())
            {
                var blockTable = (BlockTable)ta.GetObject(database.BlockTableId, OpenMode.ForRead);
                var modelSpace = (BlockTableRecord)ta.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in modelSpace)
                {
                    if (ta.GetObject(id, OpenMode.ForRead) is T) ids.Add((ObjectId<T>)id);
                }
            }

            return ids;
        }
    }
}
