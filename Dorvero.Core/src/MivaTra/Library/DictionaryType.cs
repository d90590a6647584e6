/*
 * Read-only record for one dictionary entry: code, label, culture, web folder and web file values,
 * plus the Priority it belongs to.
 */
using Dorvero.Core.MivaTra.CognitiveServices;
using Dorvero.Core.Session;
using System;

namespace Dorvero.Core.MivaTra.Library
{
    public class DictionaryType
    {
        public DictionaryType(string _code, string _label, string _culture_Code1, string _webFolder_code2,
            string _webFile_code3, Priority priority)
        {
            Code = _code;
            Label = _label;
            Culture_Code1 = _culture_Code1;
            WebFolder_Code2 = _webFolder_code2;
            WebFile_Code3 = _webFile_code3;
            // Only the priority is mandatory, and null throws; the string values are stored as
            // given, null included.
            Priority = priority ?? throw new ArgumentNullException("priority");
        }

        public string Code { get; }
        public string Label { get; }
        public string Culture_Code1 { get; }
        public string WebFolder_Code2 { get; }
        public string WebFile_Code3 { get; }
        public Priority Priority { get; }
    }
}
