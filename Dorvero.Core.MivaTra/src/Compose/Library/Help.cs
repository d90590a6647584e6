/*
 * Holds four values, F0 to F3, fixed at construction, and a page that can be changed later.
 */
namespace Dorvero.Core.MivaTra.Compose.Library {
    public class Help {

        public string F0 { get; }
        public string F1 { get; }
        public string F2 { get; }
        public string F3 { get; }
        public string Page { get; set; }

        public Help(string f0, string f1, string f2, string f3, string page){
            F0 = f0;
            F1 = f1;
            F2 = f2;
            F3 = f3;
            Page = page;
        }

    }

}
