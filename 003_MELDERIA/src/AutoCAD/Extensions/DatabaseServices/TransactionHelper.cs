using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    ///     Runs work in a transaction on the working database. Calls may nest: an inner transaction
    ///     sees the objects the outer one opened.
    /// </summary>
    public static class TransactionHelper
    {
        /// <summary>
        ///     Runs the action with the document locked, commits it and queues the changes for redraw.
        /// </summary>
        public static void Wrap(Action<Transaction> action)
        {
            Wrap(action, true, true, true);
        }

        /// <param name="action">The work.</param>
        /// <param name="commit">Keeps the changes; without it the transaction is aborted, as reading needs.</param>
        /// <param name="lockDocument">Locks the active document, which writing from outside a command needs.</param>
        /// <param name="flushGraphics">Queues the changed objects for redraw.</param>
        public static void Wrap(Action<Transaction> action, bool commit, bool lockDocument, bool flushGraphics)
        {
            using (lockDocument ? Application.DocumentManager.MdiActiveDocument.LockDocument() : null)
            using (var ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                action(ta);
                if (flushGraphics) ta.TransactionManager.QueueForGraphicsFlush();
                if (commit) ta.Commit();
            }
        }
    }
}
