/*
 * Holds two integers A and B; the parameterless constructor sets both to -1.
 */
namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public class TagList
    {
        public int A { get; set; }

        public int B { get; set; }

        public TagList() : this(-1, -1)
        {
        }

        public TagList(int a, int b)
        {
            A = a;
            B = b;
        }
    }
}
