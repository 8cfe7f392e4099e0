// Stand-in for Keyoti RapidSpell Desktop .NET: the as-you-type spell checker. Shortly after each
// change it checks the whole text of its TextComponent, keeps the misspelt (and doubled) words for
// the adapter to underline, and offers suggestions, Ignore All and Add in the context menu.
// Words added go to UserDictionaryFile (one word a line), which is read back when it is set.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Keyoti.RapidSpell.Options;
using TXTextControl;
using WeCantSpell.Hunspell;

namespace Keyoti.RapidSpell
{
    internal class SpellError
    {
        public int Start, Length, DeleteFrom;
        public string Word;
        public bool Duplicate;
    }

    public class RapidSpellAsYouType : Component
    {
        private static readonly Regex WordPattern = new Regex(@"[\p{L}\p{M}\p{Nd}]+(?:['’-][\p{L}\p{M}\p{Nd}]+)*");
        private static readonly Regex UrlOrMail = new Regex(@"\b(?:https?://|ftp://|www\.)\S+|[\w.+-]+@[\w-]+(?:\.[\w-]+)+", RegexOptions.IgnoreCase);
        private static readonly Regex Xml = new Regex(@"<[^<>]*>");

        private readonly Timer timer = new Timer { Interval = 400 };
        private readonly HashSet<string> ignored = new HashSet<string>(StringComparer.Ordinal);
        private readonly List<ToolStripItem> menuItems = new List<ToolStripItem>();
        private TXTextControlAdapter textComponent;
        private string dictFilePath, userDictionaryFile;
        private LanguageType languageParser;
        private WordList dictionary;
        private bool dictionaryLoaded;
        private HashSet<string> userWords;
        internal List<SpellError> Errors = new List<SpellError>();

        public RapidSpellAsYouType(IContainer container)
        {
            container.Add(this);
            timer.Tick += (s, e) => { timer.Stop(); Check(); };
        }

        public string AddMenuText { get; set; } = "Add";
        public bool AllowAnyCase { get; set; }
        public bool AllowMixedCase { get; set; }
        /// <summary>
        /// AutoCorrectEnabled, CheckCompoundWords, ConsiderationRange, FindCapitalizedSuggestions,
        /// GUILanguage, IncludeUserDictionaryInSuggestions, the Options settings,
        /// SeparateHyphenWords, SuggestionsMethod, UnderlineStyle, UpdateAllTextBoxes and V2Parser
        /// are stored but read nowhere in this stub, so setting them has no effect, unlike in
        /// RapidSpell, where they take effect.
        /// </summary>
        public bool AutoCorrectEnabled { get; set; }
        public bool CheckAsYouType { get; set; } = true;
        public bool CheckCompoundWords { get; set; }
        public bool CheckDisabledTextBoxes { get; set; }
        public bool CheckReadOnlyTextBoxes { get; set; }
        public int ConsiderationRange { get; set; }
        public bool ContextMenuStripEnabled { get; set; } = true;
        public bool FindCapitalizedSuggestions { get; set; }
        public LanguageType GUILanguage { get; set; }
        public string IgnoreAllMenuText { get; set; } = "Ignore All";
        public bool IgnoreCapitalizedWords { get; set; }
        public bool IgnoreURLsAndEmailAddresses { get; set; }
        public bool IgnoreWordsWithDigits { get; set; }
        public bool IgnoreXML { get; set; }
        public bool IncludeUserDictionaryInSuggestions { get; set; }
        public bool LookIntoHyphenatedText { get; set; }
        public bool OptionsEnabled { get; set; }
        public string OptionsFileName { get; set; }
        public UserOptions.StorageType OptionsStorageLocation { get; set; }
        public string RemoveDuplicateWordText { get; set; } = "Remove duplicate word";
        public bool SeparateHyphenWords { get; set; }
        public bool ShowAddMenuOption { get; set; } = true;
        public bool ShowSuggestionsContextMenu { get; set; } = true;
        public bool ShowSuggestionsWhenTextIsSelected { get; set; }
        public SuggestionsMethodType SuggestionsMethod { get; set; }
        public bool SuggestSplitWords { get; set; }
        public Color UnderlineColor { get; set; } = Color.Red;
        public UnderlineStyle UnderlineStyle { get; set; }
        public bool UpdateAllTextBoxes { get; set; }
        public bool V2Parser { get; set; }
        public bool WarnDuplicates { get; set; }

        public string DictFilePath
        {
            get { return dictFilePath; }
            set { dictFilePath = value; dictionaryLoaded = false; Schedule(); }
        }

        public LanguageType LanguageParser
        {
            get { return languageParser; }
            set { languageParser = value; dictionaryLoaded = false; Schedule(); }
        }

        public string UserDictionaryFile
        {
            get { return userDictionaryFile; }
            set { userDictionaryFile = value; userWords = null; Schedule(); }
        }

        public TXTextControlAdapter TextComponent
        {
            get { return textComponent; }
            set
            {
                if (textComponent != null) textComponent.Checker = null;
                textComponent = value;
                if (value != null) value.Checker = this;
                Schedule();
            }
        }

        internal void Schedule()
        {
            timer.Stop();
            if (CheckAsYouType && textComponent?.TextControl != null) timer.Start();
        }

        private WordList Dictionary
        {
            get
            {
                if (!dictionaryLoaded) { dictionary = Dictionaries.Find(dictFilePath, languageParser); dictionaryLoaded = true; }
                return dictionary;
            }
        }

        private HashSet<string> UserWords
        {
            get
            {
                if (userWords == null)
                {
                    userWords = new HashSet<string>(StringComparer.Ordinal);
                    if (userDictionaryFile != null && File.Exists(userDictionaryFile))
                        userWords.UnionWith(File.ReadAllLines(userDictionaryFile).Select(w => w.Trim()).Where(w => w.Length > 0));
                }
                return userWords;
            }
        }

        internal void Check()
        {
            TextControl tc = textComponent?.TextControl;
            if (tc == null || !tc.IsHandleCreated) return; // HandleCreated schedules a check
            bool skip = !CheckAsYouType || (tc.ReadOnly && !CheckReadOnlyTextBoxes) || (!tc.Enabled && !CheckDisabledTextBoxes);
            Errors = skip ? new List<SpellError>() : FindErrors(tc.Text);
            tc.Invalidate();
        }

        private List<SpellError> FindErrors(string text)
        {
            var errors = new List<SpellError>();
            var skipped = new List<Match>();
            if (IgnoreURLsAndEmailAddresses) skipped.AddRange(UrlOrMail.Matches(text).Cast<Match>());
            if (IgnoreXML) skipped.AddRange(Xml.Matches(text).Cast<Match>());
            string previous = null;
            int previousEnd = 0;
            foreach (Match word in WordPattern.Matches(text))
            {
                if (skipped.Any(s => word.Index < s.Index + s.Length && s.Index < word.Index + word.Length)) { previous = null; continue; }
                if (WarnDuplicates && previous != null && word.Value.Any(char.IsLetter)
                    && string.Equals(previous, word.Value, StringComparison.OrdinalIgnoreCase)
                    && text.Substring(previousEnd, word.Index - previousEnd).Trim().Length == 0)
                {
                    errors.Add(new SpellError { Start = word.Index, Length = word.Length, Word = word.Value, Duplicate = true, DeleteFrom = previousEnd });
                }
                else if (LookIntoHyphenatedText && word.Value.Contains('-'))
                {
                    int at = word.Index;
                    foreach (string part in word.Value.Split('-'))
                    {
                        if (!IsCorrect(part)) errors.Add(new SpellError { Start = at, Length = part.Length, Word = part });
                        at += part.Length + 1;
                    }
                }
                else if (!IsCorrect(word.Value))
                {
                    errors.Add(new SpellError { Start = word.Index, Length = word.Length, Word = word.Value });
                }
                previous = word.Value;
                previousEnd = word.Index + word.Length;
            }
            return errors;
        }

        private bool IsCorrect(string word)
        {
            word = word.Replace('’', '\'');
            if (word.Any(char.IsDigit) && (IgnoreWordsWithDigits || !word.Any(char.IsLetter))) return true;
            if (IgnoreCapitalizedWords && word.Length > 1 && word.All(c => !char.IsLetter(c) || char.IsUpper(c))) return true;
            if (ignored.Contains(word) || UserWords.Contains(word)) return true;
            WordList words = Dictionary;
            if (words == null || words.Check(word)) return true;
            return (AllowAnyCase || AllowMixedCase) && words.Check(word.ToLowerInvariant());
        }

        private List<string> Suggestions(string word)
        {
            WordList words = Dictionary;
            if (words == null) return new List<string>();
            return words.Suggest(word.Replace('’', '\'')).Where(s => SuggestSplitWords || !s.Contains(' ')).Take(8).ToList();
        }

        // Puts the items for the word at 'index' (if it is marked) at the top of the menu.
        internal void FillMenu(ContextMenuStrip menu, int index)
        {
            foreach (ToolStripItem item in menuItems) { menu.Items.Remove(item); item.Dispose(); }
            menuItems.Clear();
            TextControl tc = textComponent.TextControl;
            if (!ContextMenuStripEnabled || !ShowSuggestionsContextMenu) return;
            if (tc.SelectionLength > 0 && !ShowSuggestionsWhenTextIsSelected) return;
            SpellError error = Errors.FirstOrDefault(e => index >= e.Start && index <= e.Start + e.Length);
            if (error == null || error.Start + error.Length > tc.TextLength || tc.Text.Substring(error.Start, error.Length) != error.Word) return;
            if (error.Duplicate)
            {
                menuItems.Add(Item(RemoveDuplicateWordText, () => Replace(tc, error.DeleteFrom, error.Start + error.Length - error.DeleteFrom, "")));
            }
            else
            {
                foreach (string suggestion in Suggestions(error.Word))
                {
                    ToolStripMenuItem item = Item(suggestion, () => Replace(tc, error.Start, error.Length, suggestion));
                    item.Font = new Font(item.Font, FontStyle.Bold);
                    menuItems.Add(item);
                }
                menuItems.Add(Item(IgnoreAllMenuText, () => { ignored.Add(error.Word.Replace('’', '\'')); Check(); }));
                if (ShowAddMenuOption) menuItems.Add(Item(AddMenuText, () => AddToUserDictionary(error.Word.Replace('’', '\''))));
            }
            menuItems.Add(new ToolStripSeparator());
            for (int i = 0; i < menuItems.Count; i++) menu.Items.Insert(i, menuItems[i]);
        }

        private static ToolStripMenuItem Item(string text, Action click)
        {
            var item = new ToolStripMenuItem(text);
            item.Click += (s, e) => click();
            return item;
        }

        private static void Replace(TextControl tc, int start, int length, string text)
        {
            tc.Select(start, length);
            tc.SelectedText = text;
        }

        private void AddToUserDictionary(string word)
        {
            UserWords.Add(word);
            if (userDictionaryFile != null)
            {
                string folder = Path.GetDirectoryName(userDictionaryFile);
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                File.AppendAllText(userDictionaryFile, word + Environment.NewLine, Encoding.UTF8);
            }
            Check();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { TextComponent = null; timer.Dispose(); }
            base.Dispose(disposing);
        }
    }
}
