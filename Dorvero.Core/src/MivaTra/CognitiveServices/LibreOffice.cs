/*
 * Spell-checks a block of text against Hunspell word lists chosen by culture. Setting Culture
 * looks the culture name up in Dictionary, fetches the .dic and .aff files into a per-dictionary
 * folder when either is missing, and loads them. Setting Text splits the text into regex word
 * matches and rewinds the cursor. SpellChecking then walks the matches, accepting words found in
 * the custom or main list, skipping ignored words, and raising MisspelledWord for the rest and
 * EndOfText when a scan finishes cleanly. Entries must be in Dictionary before Culture is set, and
 * the file and path members need Culture set.
 */
using Dorvero.Core.Debugging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using WeCantSpell.Hunspell;

namespace Dorvero.Core.MivaTra.CognitiveServices
{
    public class LibreOffice
    {
        #region Constructor
        public LibreOffice()
        {
            this.Dictionary = new DictionaryCollection();
            this.Dictionary.Clear();
        }

        /// <summary>
        /// Copies only the dictionary entries, through AddRange, so duplicates are not filtered;
        /// culture, text, word lists and cursor start fresh.
        /// </summary>
        public LibreOffice(LibreOffice libreOffice) : this()
        {
            this.Dictionary.AddRange(libreOffice.Dictionary);
        }
        #endregion Constructor

        #region Event
        /// <summary>
        /// Raised once for every rejected word in a scan; SpellChecking always passes an empty
        /// suggestion list, so handlers call Suggest for candidates.
        /// </summary>
        public event EventHandler<OnInCorrectWordFoundEventArgs> MisspelledWord;

        /// <summary>
        /// Raised when a scan has nothing to check, or reaches the last word without finding any
        /// misspelling.
        /// </summary>
        public event EventHandler<EventArgs> EndOfText;

        public event EventHandler<EventArgs> CultureChanged;

        protected virtual void OnMisspelledWord(string word, int index, IEnumerable<string> suggestions)
        {
            MisspelledWord?.Invoke(this, new OnInCorrectWordFoundEventArgs(word, index, suggestions));
        }

        protected virtual void OnEndOfText()
        {
            EndOfText?.Invoke(this, new EventArgs());
        }

        protected virtual void OnCultureChanged()
        {
            CultureChanged?.Invoke(this, new EventArgs());
        }
        #endregion Event

        #region Property
        public DictionaryCollection Dictionary { get; }

        public CultureInfo Culture
        {
            get
            {
                return this._culture;
            }
            set
            {
                // A name with no matching entry, including a null culture, is ignored and leaves
                // the current culture and caches as they were; assigning the same name again does
                // nothing and raises no event.
                if (!Dictionary.IsDictionarieValid(value?.Name))
                    return;

                if (this._culture == null || this._culture.Name != value.Name)
                {
                    this._culture = value;
                    // Dropping the cached custom and ignore lists makes them reload from the new
                    // culture's folder on next access.
                    this._customWordList = null;
                    this._ignoreList = null;
                    if (this.Dictionary.IsDictionarieValid(this._culture.Name))
                    {
                        // Files are fetched only when one is absent; files that exist are not
                        // refreshed here. A failed download is logged inside DownloadOrUpdate, and
                        // LoadWordList logs a missing file and leaves the list null.
                        if (!File.Exists(this.DictionaryFile) || !File.Exists(this.AffixFile))
                        {
                            this.DownloadOrUpdate();
                        }
                        this.LoadWordList();
                    }

                    OnCultureChanged();
                }
            }
        }

        /// <summary>
        /// Entry for the current culture; reading it requires Culture to be set, since it
        /// dereferences Culture.Name.
        /// </summary>
        public Dictionary DictionaryPath
        {
            get
            {
                return Dictionary.GetDictionaries(this.Culture.Name);
            }
        }

        /// <summary>
        /// Built on first use and cached; while an earlier load has left it null, each access tries
        /// again to build it from the files.
        /// </summary>
        public WordList WordList
        {
            get
            {
                if (this._wordList == null)
                {
                    this._wordList = WordList.CreateFromFiles(this.DictionaryFile, this.AffixFile);
                }
                return this._wordList;
            }
        }

        /// <summary>
        /// Returns null while no custom book file exists, which Check and Suggest test for. The
        /// file is read once, one word per line, and cached until AddWord or a culture change
        /// clears it.
        /// </summary>
        public WordList CustomList
        {
            get
            {
                if (!File.Exists(CustomSpellBookFile))
                    return null;

                if (this._customWordList == null)
                {
                    var lines = File.ReadAllLines(CustomSpellBookFile).ToArray();
                    this._customWordList = WordList.CreateFromWords(lines);
                }
                return this._customWordList;
            }
        }

        /// <summary>
        /// With no ignore file this returns a new empty list on each call and caches nothing;
        /// otherwise the lines are read once and kept until AddIgnoreWord or a culture change.
        /// </summary>
        public List<string> IgnoreList
        {
            get
            {
                if (!File.Exists(IgnoreSpellBookFile))
                    return new List<string>();

                if (this._ignoreList == null)
                {
                    this._ignoreList = File.ReadAllLines(IgnoreSpellBookFile).ToList();
                }
                return this._ignoreList;
            }
        }

        /// <summary>
        /// Combines the library root folder with the entry's Path and creates the folder on any
        /// access where it is missing, so the file path members below point into a folder that has
        /// been created.
        /// </summary>
        public DirectoryInfo Directory
        {
            get
            {
                var directory = new DirectoryInfo(Path.Combine(Core.Constants.Folder.LibreofficeFolder.FullName, this.DictionaryPath.Path));
                if (!directory.Exists)
                {
                    directory.Create();
                }
                return directory;
            }
        }
        public string AffixFile
        {
            get
            {
                return Path.Combine(this.Directory.FullName, this.DictionaryPath.RuleFile);
            }
        }

        public string DictionaryFile
        {
            get
            {
                return Path.Combine(this.Directory.FullName, this.DictionaryPath.WordFile);
            }
        }

        /// <summary>
        /// Fixed file names inside the dictionary folder give each dictionary its own custom and
        /// ignore books.
        /// </summary>
        public string CustomSpellBookFile
        {
            get
            {
                return Path.Combine(this.Directory.FullName, "CustomBook.dic");
            }
        }

        public string IgnoreSpellBookFile
        {
            get
            {
                return Path.Combine(this.Directory.FullName, "IgnoreBook.dic");
            }
        }

        public bool IsDictionarieValid
        {
            get
            {
                return Dictionary.IsDictionarieValid(Culture?.Name);
            }
        }

        /// <summary>
        /// Assigning text re-splits it into words and moves the cursor back to the first word; the
        /// attributes hide the property from the designer's grid and generated code.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                return this._text.ToString();
            }
            set
            {
                this._text = new StringBuilder(value);
                this.CalculateWords();
                this.Reset();
            }
        }

        /// <summary>
        /// The stored value is clamped on read: with 5 words a stored 9 reads as 4 and -2 reads as
        /// 0; with no words it reads as 0.
        /// </summary>
        public int WordIndex
        {
            get
            {
                if (this.Words == null)
                    return 0;
                return Math.Max(0, Math.Min(this._wordIndex, this.WordCount - 1));

            }
            set
            {
                this._wordIndex = value;
            }
        }

        public int WordCount
        {
            get
            {
                if (this.Words == null)
                    return 0;
                return this.Words.Count;
            }
        }

        public MatchCollection Words { get; set; }
        #endregion Property

        #region Public Method
        private void Reset()
        {
            WordIndex = 0;
        }

        /// <summary>
        /// Matches runs of word characters and apostrophes between word boundaries, so "it's fine"
        /// yields "it's" and "fine", while the trailing apostrophe of "dogs'" is left out.
        /// </summary>
        private readonly Regex wordEx = new Regex(@"\b[\w']+\b", RegexOptions.Compiled);

        private CultureInfo _culture;
        private WordList _wordList;
        private WordList _customWordList;
        private StringBuilder _text = new StringBuilder();
        private int _wordIndex;
        private List<string> _ignoreList;

        private String baseUrl = "https://cgit.freedesktop.org/libreoffice/dictionaries/plain/";

        #region Core
        private bool IgnoreCheck(string word)
        {
            if (this.IgnoreList.IndexOf(word) >= 0)
                return true;
            return false;
        }

        /// <summary>
        /// A word counts as correct if either list accepts it; the custom list is checked first and
        /// is skipped when absent.
        /// </summary>
        private bool Check(string word)
        {
            if (this.CustomList != null)
                if (this.CustomList.Check(word))
                    return true;
            if (this.WordList.Check(word))
                return true;
            return false;
        }

        /// <summary>
        /// Appends the word as a new line, creating the file if needed, then clears the cache so
        /// the next check rereads the file with the word included.
        /// </summary>
        public void AddWord(string word)
        {
            using (var sw = new StreamWriter(this.CustomSpellBookFile, append: true))
            {
                sw.WriteLine(word);
            }
            this._customWordList = null;
        }

        /// <summary>
        /// Same pattern as AddWord for the ignore book; clearing the cache makes IgnoreList reload
        /// the file.
        /// </summary>
        public void AddIgnoreWord(string word)
        {
            using (var sw = new StreamWriter(this.IgnoreSpellBookFile, append: true))
            {
                sw.WriteLine(word);
            }
            this._ignoreList = null;
        }

        /// <summary>
        /// Forces a fresh load from the current files; a missing file is logged and leaves the list
        /// null for the WordList getter to retry. Other load errors reach the caller.
        /// </summary>
        public void LoadWordList()
        {
            try
            {
                this._wordList = WordList.CreateFromFiles(this.DictionaryFile, this.AffixFile);
            }
            catch (FileNotFoundException e)
            {
                this._wordList = null;
                Log.GetInstance().Message("#LoadWordList : " + e.ToString());
            }
        }

        /// <summary>
        /// Only the word file is looked for; the affix file is not checked.
        /// </summary>
        public bool Available(Core.Config.Library.DictionaryItem item)
        {
            return Available(item.Path, item.FilePath + ".dic");
        }

        /// <summary>
        /// Tests for the word file under the library root without creating the folder, unlike
        /// Directory.
        /// </summary>
        public bool Available(string path, string wordFile)
        {
            return File.Exists(Path.Combine(new DirectoryInfo(Path.Combine(Core.Constants.Folder.LibreofficeFolder.FullName, path)).FullName, wordFile));
        }

        public void DownloadOrUpdate()
        {
            this.DownloadOrUpdate(this.DictionaryPath.Path, this.DictionaryPath.WordFile, this.DictionaryPath.RuleFile);
        }

        /// <summary>
        /// Downloads the word file, the rule file and description.xml, in that order, into the
        /// folder, overwriting local copies. A WebException is logged and stops the remaining
        /// downloads, leaving files already fetched in place; other exceptions reach the caller.
        /// </summary>
        public void DownloadOrUpdate(string path, string wordFile, string ruleFile)
        {
            var directory = new DirectoryInfo(Path.Combine(Core.Constants.Folder.LibreofficeFolder.FullName, path));
            if (!directory.Exists)
            {
                directory.Create();
            }

            try
            {
                // Download word file
                Uri url = new Uri(this.baseUrl + path + "/" + wordFile);
                using (WebClient wc = new WebClient())
                {
                    wc.DownloadFile(url, Path.Combine(directory.FullName, wordFile));
                }

                // Download rule file
                Uri url1 = new Uri(this.baseUrl + path + "/" + ruleFile);
                using (WebClient wc1 = new WebClient())
                {
                    wc1.DownloadFile(url1, Path.Combine(directory.FullName, ruleFile));
                }

                // Download description file
                
                Uri url2 = new Uri(this.baseUrl + path + "/description.xml");
                using (WebClient wc2 = new WebClient())
                {
                    wc2.DownloadFile(url2, Path.Combine(directory.FullName, "description.xml"));
                }
            }
            catch (WebException e)
            {
                Log.GetInstance().Message("#DownloadOrUpdate : " + e.ToString());
            }
        }

        /// <summary>
        /// Refreshes the current dictionary only when the remote description.xml text differs from
        /// the local copy or no local copy exists. It catches nothing, so network errors reach the
        /// caller, and it returns quietly for an unknown culture.
        /// </summary>
        public void Download()
        {
            if (!this.Dictionary.IsDictionarieValid(this.Culture.Name))
                return;

            string strUrl = this.baseUrl + this.DictionaryPath.Path + "/description.xml";
            string strFile = Path.Combine(this.Directory.FullName, "description.xml");
            string myString = string.Empty;

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(strUrl);
            webRequest.Method = "GET";

            using (StreamReader s = new StreamReader(webRequest.GetResponse().GetResponseStream(), Encoding.UTF8))
            {
                myString = s.ReadToEnd();
            }

            bool flag = false;   // variable for checking whether description.xml file is updated or not
            // Check whether description.xml file exists or not. If it is not existed then download it
            if (!File.Exists(strFile))
            {
                flag = true;
                using (StreamWriter writer = new StreamWriter(strFile))
                {
                    writer.Write(string.Empty);
                }
            }

            // Check the description.xml versions. If the current version is old then download the dictionary
            if (!flag)
            {
                using (StreamReader s = new StreamReader(strFile, Encoding.UTF8))
                {
                    string myString1 = s.ReadToEnd();
                    if (myString != myString1)
                    {
                        flag = true; // Current dictionary is old. Now updating the dictioanry
                    }
                }
            }

            // Download the .dic and .aff files and store the description.xml file
            if (flag)
            {
                // Download word file
                {
                    Uri url = new Uri(baseUrl + this.DictionaryPath.Path + "/" + this.DictionaryPath.WordFile);
                    using (WebClient wc = new WebClient())
                    {
                        wc.DownloadFile(url, Path.Combine(this.Directory.FullName, this.DictionaryPath.WordFile));
                    }
                }

                flag = true;

                // Download rule file
                {
                    // Blanking the stored description before the rule download and writing the
                    // remote text only after it means an interrupted update leaves a description
                    // that differs from the remote one, so the next call downloads again.
                    using (StreamWriter writer = new StreamWriter(strFile))
                    {
                        writer.Write(string.Empty);
                    }

                    Uri url = new Uri(this.baseUrl + this.DictionaryPath.Path + "/" + this.DictionaryPath.RuleFile);
                    using (WebClient wc = new WebClient())
                    {
                        wc.DownloadFile(url, Path.Combine(this.Directory.FullName, this.DictionaryPath.RuleFile));
                    }
                    flag = true;

                    using (StreamWriter writer = new StreamWriter(strFile))
                    {
                        writer.Write(myString);
                    }
                }
            }
        }
        #endregion Core
        #endregion Public Method

        #region Spell Checking
        /// <summary>
        /// Entries are copied first so that the culture setter can find the other instance's code;
        /// AddRange does not filter duplicates.
        /// </summary>
        public void CopyCulture(LibreOffice libreOffice)
        {
            this.Dictionary.AddRange(libreOffice.Dictionary);
            this.Culture = libreOffice.Culture;
        }
        /// <summary>
        /// Replaces the match list from the current text; WordIndex is not reset here.
        /// </summary>
        public void CalculateWords()
        {
            this.Words = this.wordEx.Matches(this.Text);
        }

        public bool SpellChecking()
        {
            return SpellChecking(this.WordIndex, this.WordCount - 1);
        }

        /// <summary>
        /// Moves the cursor, which then reads back clamped, and scans to the end.
        /// </summary>
        public bool SpellChecking(int startWordIndex)
        {
            this.WordIndex = startWordIndex;
            return SpellChecking();
        }

        /// <summary>
        /// Checks words startWordIndex through endWordIndex inclusive and reports every misspelled
        /// word, not only the first, leaving WordIndex on the last word checked. An empty range or
        /// no words raises EndOfText and returns false; startWordIndex must be at least zero and
        /// endWordIndex below WordCount.
        /// </summary>
        public bool SpellChecking(int startWordIndex, int endWordIndex)
        {
            if (endWordIndex < startWordIndex || Words == null || Words.Count == 0)
            {
                OnEndOfText();
                return false;
            }
            var correctionFound = false;

            for (int i = startWordIndex; i <= endWordIndex; i++)
            {
                Match currentWord = Words[i];
                this.WordIndex = i;
                // Report the word if it is misspelled and not ignored.
                if (!this.Check(currentWord.Value) && !IgnoreCheck(currentWord.Value))
                {
                    this.OnMisspelledWord(currentWord.Value, currentWord.Index, new List<string>());
                    correctionFound = true;
                }
            }

            // With three words and only the second misspelled, MisspelledWord fires once,
            // EndOfText does not, and the result is true; with none misspelled, EndOfText fires,
            // but only if the range reached the final word.
            if (this.WordIndex >= this.WordCount - 1 && !correctionFound)
                OnEndOfText();
            return correctionFound;
        }

        /// <summary>
        /// Returns nothing for blank, correct or ignored words; otherwise custom-list suggestions
        /// come first, followed by those of the main word list, with duplicates between them kept.
        /// </summary>
        public IEnumerable<string> Suggest(string word)
        {
            IEnumerable<string> suggestions = new List<string>();
            // No suggestions for empty words.
            if (string.IsNullOrEmpty(word) || string.IsNullOrWhiteSpace(word))
                return suggestions;

            if (Check(word))
                return suggestions;

            if (IgnoreCheck(word))
                return suggestions;

            var results = new List<string>();
            if (CustomList != null)
                results.AddRange(CustomList.Suggest(word));
            results.AddRange(this.WordList.Suggest(word));
            return results;
        }
        #endregion Spell Checking
    }
}
