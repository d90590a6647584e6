/*
 * Describes one spell-check dictionary: a lookup code, a folder path, a description and a base
 * file name from which the word and rule file names are built.
 */
namespace Dorvero.Core.MivaTra.CognitiveServices
{
    public class Dictionary
    {
        #region Constructor
        public Dictionary(string code, string path, string basepath, string description)
        {
            this.Code = code;
            this.Path = path;
            this.BaseFile = basepath;
            this.Description = description;
        }
        #endregion Constructor

        #region Property
        public string Code { get; }
        public string Path { get; }
        private string BaseFile { get; }
        public string Description { get; }
        /// <summary>
        /// Both file names come from the same base name, so a base of "fr_FR" gives "fr_FR.dic"
        /// here and "fr_FR.aff" from RuleFile.
        /// </summary>
        public string WordFile { get { return this.BaseFile + ".dic"; } }
        public string RuleFile { get { return this.BaseFile + ".aff"; } }
        #endregion Property

        #region Public Method
        public override string ToString()
        {
            return $"{Description} ({Code})";
        }
        #endregion Public Method
    }
}
