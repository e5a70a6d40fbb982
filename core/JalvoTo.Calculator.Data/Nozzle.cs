using System.Xml.Serialization;

namespace JalvoTo.Calculator.Data
{
    // Units: Size is a diameter in thousandths of an inch (26 means 0.026 in); Offset is whole
    // thousandths added to it while offsets are previewed.
    /// <summary>
    /// One nozzle of a group. Its size in use is Size + Offset; the indices place it in the grid.
    /// </summary>
    public class Nozzle
    {
        public double Size { get; set; }

        public int Offset { get; set; }

        [XmlIgnore]
        public int ColumnIndex { get; set; }

        [XmlIgnore]
        public int RowIndex { get; set; }
    }
}
