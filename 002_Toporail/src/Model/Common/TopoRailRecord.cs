using System.Globalization;
using System.Linq;

namespace Toporail.Model.Common
{
    /// <summary>
    /// One line of an .xtr block: its tag, then numbers in the invariant culture, the first of which
    /// is the station the block is sorted by. The layouts are listed beside the reader.
    /// </summary>
    public class TopoRailRecord
    {
        public TopoRailRecord(string tag, params double[] values)
        {
            Tag = tag;
            Values = values;
        }

        public string Tag { get; }
        public double[] Values { get; }
        public double Station => Values[0];

        public static TopoRailRecord Parse(string[] elements) =>
            new TopoRailRecord(elements[0], elements.Skip(1).Select(e => double.Parse(e, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray());

        public override string ToString() => string.Join("\t", Values.Select(v => v.ToString("R", CultureInfo.InvariantCulture)).Prepend(Tag));
    }
}
