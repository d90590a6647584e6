using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.CognitiveServices;
using Xunit;

namespace Core.Tests
{
    public class SpellingTests
    {
        // Puts Debian's hunspell dictionary (package hunspell-en-us) into a new folder of the
        // dictionary folder, where the culture's download would have put it.
        private static string DictionaryFolder(string name)
        {
            var path = "test-" + Path.GetRandomFileName();
            var folder = Directory.CreateDirectory(Path.Combine(Folder.LibreofficeFolder.FullName, path)).FullName;
            File.Copy("/usr/share/hunspell/" + name + ".dic", Path.Combine(folder, name + ".dic"));
            File.Copy("/usr/share/hunspell/" + name + ".aff", Path.Combine(folder, name + ".aff"));
            return path;
        }

        // J16: the culture loads its dictionary; checking the text raises each misspelled word
        // at its place, Suggest offers the right word, and added and ignored words are kept in
        // their files, so another checker on the same dictionary passes the text to its end.
        [Fact]
        public void TextIsCheckedAgainstTheCulturesDictionary()
        {
            var path = DictionaryFolder("en_US");
            try
            {
                var spelling = new LibreOffice();
                spelling.Dictionary.Add("en-US", path, "en_US", "English");
                spelling.Culture = new CultureInfo("en-US");
                var misspelled = new List<string>();
                spelling.MisspelledWord += (s, e) => misspelled.Add(e.Word + "@" + e.Index);

                spelling.Text = "Ths is a smple test";
                Assert.True(spelling.SpellChecking());
                Assert.Equal(new[] { "Ths@0", "smple@9" }, misspelled);
                Assert.Contains("simple", spelling.Suggest("smple"));

                spelling.AddWord("Ths");
                spelling.AddIgnoreWord("smple");
                var other = new LibreOffice(spelling);
                other.Culture = new CultureInfo("en-US");
                var ended = 0;
                other.EndOfText += (s, e) => ended++;
                other.Text = "Ths is a smple test";
                Assert.False(other.SpellChecking());
                Assert.Equal(1, ended);
                Assert.Equal(new[] { "Ths" }, File.ReadAllLines(other.CustomSpellBookFile));
                Assert.Equal(new[] { "smple" }, File.ReadAllLines(other.IgnoreSpellBookFile));
            }
            finally
            {
                Directory.Delete(Path.Combine(Folder.LibreofficeFolder.FullName, path), true);
            }
        }
    }
}
