/*
 * Names a tab by a fixed key and a title that can be changed later through SetTitle.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterTab
    {
        public ParameterTab(string key) : this(key,string.Empty)
        {
        }

        public ParameterTab(string key, string title)
        {
            Key = key;
            Title = title;
        }

        public string Key { get; }
        public string Title { get; private set; }

        public void SetTitle(string title)
        {
            Title = title;
        }
        public override string ToString()
        {
            // For example, key T1 with title Main gives "T1 'Main'".
            return $"{Key} '{Title}'";
        }
    }
}
