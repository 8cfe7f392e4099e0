// Stand-in for the Microsoft Word interop (Microsoft.Office.Interop.Word): the Word application, its
// Documents collection and the window selection of a document. No Word process is involved.
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public Application() { Documents = new Documents(this); }
        public Documents Documents { get; }
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class ApplicationClass : Application
    {
    }

    public class Documents
    {
        private readonly Application application;
        internal Documents(Application application) { this.application = application; }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            string fileName = (string)FileName;
            if (!File.Exists(fileName)) throw new FileNotFoundException("Document not found", fileName);
            Document document = Document.Load(fileName, application);
            document.Opened(fileName);
            return document;
        }

        // A new, unsaved document: blank, or with the content of the Template file.
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            var document = new Document(application);
            string template = Arg.Get(Template, (string)null);
            if (!string.IsNullOrEmpty(template))
                document.CopyFrom(Document.Load(template));
            return document;
        }
    }

    public class Window
    {
        internal Window(Range insertionPoint) { Selection = new Selection(insertionPoint); }
        public Selection Selection { get; }
    }

    public class Selection
    {
        private readonly Range range;
        internal Selection(Range range) { this.range = range; }
        public void PasteAndFormat(WdRecoveryType Type) => range.Paste();
    }
}
