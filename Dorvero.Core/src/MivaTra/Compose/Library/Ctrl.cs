/*
 * Represents one control key made of four parts stored as strings. LogicCompose joins the Value of
 * each control with commas into its /ctrl= segment.
 */
namespace Dorvero.Core.MivaTra.Compose.Library
{
    public class Ctrl
    {
        public string Table { get; private set; }
        public string Group { get; private set; }
        public string Class { get; private set; }
        public string Sec { get; private set; }

        public string Value{
            get{
                // For example, new Ctrl(1, 2, 3, 4).Value gives "K(1,2,3,4)", and a null part from
                // the string constructor formats as empty, giving "K(1,,3,4)".
                return string.Format("K({0},{1},{2},{3})", this.Table, this.Group, this.Class, this.Sec);
            }
        }

        public Ctrl(int table, int group, int clas, int sec)
        {
            this.Table = table.ToString();
            this.Group = group.ToString();
            this.Class = clas.ToString();
            this.Sec = sec.ToString();
        }

        public Ctrl(string table, string group, string clas, string sec)
        {
            this.Table = table;
            this.Group = group;
            this.Class = clas;
            this.Sec = sec;
        }
    }
}
