/*
 * Stores a single page name string given at construction.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pWeb
    {
        public string WebpageName { get; set; }

        public pWeb(string value)
        {
            WebpageName = value;
        }
    }
}
