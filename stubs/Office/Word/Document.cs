// Stand-in for the Microsoft Word interop (Microsoft.Office.Interop.Word): Document with its body,
// sections with headers and footers, fields and undo. Documents are read from and written to real
// files: .docx/.dotx (Office Open XML), .rtf and plain text; the old binary .doc/.dot is refused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        private static int untitled;
        private readonly List<Action> undo = new List<Action>();
        private bool undoing;
        private string path;
        private WdSaveFormat format = WdSaveFormat.wdFormatDocument;

        internal Story Body;
        internal readonly Section Section = new Section();
        // Kept from a Word file so a saved copy has the same styles, list numbering and page setup.
        internal string StylesXml, NumberingXml, SectionXml;

        internal Document(Application application)
        {
            Application = application;
            Body = new Story(this, new Fragment(""));
            FullName = "Document" + ++untitled;
        }

        internal Application Application { get; }

        // Reads a file by its content, whatever its extension (the plug-ins open .tmp copies).
        internal static Document Load(string fileName, Application application = null)
        {
            var document = new Document(application);
            byte[] head = new byte[5];
            using (var stream = File.OpenRead(fileName))
                stream.Read(head, 0, head.Length);
            string start = Encoding.ASCII.GetString(head);
            if (start.StartsWith("PK"))
                DocxFile.Read(document, fileName);
            else if (start == @"{\rtf")
                document.Body = new Story(document, RtfFile.Read(File.ReadAllText(fileName, Encoding.GetEncoding(28591))));
            else if (head[0] == 0xD0 && head[1] == 0xCF)
                throw new NotSupportedException("The binary Word format is not supported: " + fileName);
            else
                document.Body = new Story(document, new Fragment(File.ReadAllText(fileName).Replace("\r\n", "\r").Replace('\n', '\r')));
            return document;
        }

        internal void RecordUndo(Action action)
        {
            if (!undoing) undo.Add(action);
        }

        public string FullName { get; private set; }
        public Range Content => new Range(Body, 0, Body.Length);
        public Characters Characters => Content.Characters;
        public Paragraphs Paragraphs => Content.Paragraphs;
        public Sections Sections => new Sections(Section);
        public Fields Fields { get; } = new Fields();
        public Window ActiveWindow => new Window(new Range(Body, 0, 0));

        public Range Range(ref object Start, ref object End) =>
            new Range(Body, Arg.Get(Start, 0), Arg.Get(End, Body.Length));

        public void UndoClear() => undo.Clear();

        public bool Undo(ref object Times)
        {
            int times = Arg.Get(Times, 1);
            undoing = true;
            try
            {
                for (int i = 0; i < times; i++)
                {
                    if (undo.Count == 0) return false;
                    undo[undo.Count - 1]();
                    undo.RemoveAt(undo.Count - 1);
                }
                return true;
            }
            finally
            {
                undoing = false;
            }
        }

        // A format that is not given follows the extension; a name without one gets the format's.
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            string name = Path.GetFullPath(Arg.Get(FileName, FullName));
            string extension = Path.GetExtension(name).ToLowerInvariant();
            WdSaveFormat fallback = extension == ".rtf" ? WdSaveFormat.wdFormatRTF
                : extension.StartsWith(".dot") ? WdSaveFormat.wdFormatTemplate : WdSaveFormat.wdFormatDocument;
            WdSaveFormat saveFormat = Arg.Get(FileFormat, fallback);
            if (extension.Length == 0)
                name += saveFormat == WdSaveFormat.wdFormatRTF ? ".rtf" : saveFormat == WdSaveFormat.wdFormatTemplate ? ".dotx" : ".docx";
            Save(name, saveFormat);
        }

        private void Save(string name, WdSaveFormat saveFormat)
        {
            if (saveFormat == WdSaveFormat.wdFormatRTF)
                File.WriteAllText(name, RtfFile.Write(Body.All()), System.Text.Encoding.ASCII);
            else
                DocxFile.Write(this, name, saveFormat == WdSaveFormat.wdFormatTemplate);
            path = FullName = name;
            format = saveFormat;
        }

        // SaveChanges (true or wdSaveChanges) saves again to the file the document came from.
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            object save = SaveChanges;
            bool wanted = save is bool b ? b : !Arg.IsMissing(save) && Convert.ToInt32(save) == (int)WdSaveOptions.wdSaveChanges;
            if (wanted && path != null) Save(path, format);
        }

        internal void Opened(string fileName)
        {
            path = FullName = Path.GetFullPath(fileName);
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            format = extension == ".rtf" ? WdSaveFormat.wdFormatRTF : extension.StartsWith(".dot") ? WdSaveFormat.wdFormatTemplate : WdSaveFormat.wdFormatDocument;
        }

        // A new document takes over the text, headers, footers and styles of a template.
        internal void CopyFrom(Document template)
        {
            Body = new Story(this, template.Body.All());
            foreach (var h in template.Section.HeaderList)
                Section.HeaderList.Add(new HeaderFooter(new Story(this, h.Story.All()), h.Kind));
            foreach (var f in template.Section.FooterList)
                Section.FooterList.Add(new HeaderFooter(new Story(this, f.Story.All()), f.Kind));
            StylesXml = template.StylesXml;
            NumberingXml = template.NumberingXml;
            SectionXml = template.SectionXml;
        }
    }

    // One section per document: the headers and footers of the document's last section.
    public class Section
    {
        internal readonly List<HeaderFooter> HeaderList = new List<HeaderFooter>();
        internal readonly List<HeaderFooter> FooterList = new List<HeaderFooter>();
        public HeadersFooters Headers => new HeadersFooters(HeaderList);
        public HeadersFooters Footers => new HeadersFooters(FooterList);
    }

    public class Sections : IEnumerable
    {
        private readonly Section section;
        internal Sections(Section section) { this.section = section; }
        public IEnumerator GetEnumerator() { yield return section; }
    }

    public class HeadersFooters : IEnumerable
    {
        private readonly List<HeaderFooter> items;
        internal HeadersFooters(List<HeaderFooter> items) { this.items = items; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class HeaderFooter
    {
        internal readonly Story Story;
        // "default", "first" or "even", as in the Word file.
        internal readonly string Kind;
        internal HeaderFooter(Story story, string kind) { Story = story; Kind = kind; }
        public Range Range => new Range(Story, 0, Story.Length);
    }

    // Fields are kept as their last shown text; updating them changes nothing.
    public class Fields
    {
        public int Update() => 0;
        public void UpdateSource() { }
    }
}
