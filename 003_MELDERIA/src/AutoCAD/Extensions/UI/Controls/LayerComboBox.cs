/*
 * Fills the combo box once, in its constructor, from a read-only pass over the layer table,
 * keeping the table's order.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    ///     Lists the layers of the working database by name; its selected value is the layer's
    ///     <see cref="ObjectId{T}" />.
    /// </summary>
    public class LayerComboBox : ComboBox
    {
        public LayerComboBox()
        {
            var database = HostApplicationServices.WorkingDatabase;
            var layers = new List<KeyValuePair<ObjectId<LayerTableRecord>, string>>();
            using (var ta = database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in (LayerTable)ta.GetObject(database.LayerTableId, OpenMode.ForRead))
                {
                    layers.Add(new KeyValuePair<ObjectId<LayerTableRecord>, string>((ObjectId<LayerTableRecord>)id, ((LayerTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name));
                }
            }

            // Layers created after the control is built do not appear until a new control is made.
            ItemsSource = layers;
            // SelectedValuePath and DisplayMemberPath pick the pair's Key and Value, so the name
            // is shown and SelectedValue is the layer's id.
            SelectedValuePath = "Key";
            DisplayMemberPath = "Value";
        }
    }
}
