namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// 1 max 30 char / “Webpage name” 
    /// </summary>
    public class pWeb
    {
        public string WebpageName { get; set; }
        /// <summary>
        /// Stores the name as given, with no length check.
        /// </summary>
        public pWeb(string value)
        {
            WebpageName = value;
        }
    }
}
