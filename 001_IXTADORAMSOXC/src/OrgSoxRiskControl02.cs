/*
 * Assertion, COSO and test-point files are handled the same way: the constructor fixes the
 * extension, DoOpen parses the whole file text, and the lookups cast the stored root to a bag and
 * scan it. CosoFileManager adds no logic of its own. It reuses AssertionFileManager with another
 * extension, so COSO files are parsed by SOXAssertion.FromXml and need an AssertionBag root. Test
 * points are StructuredNote objects held in a StructuredNoteBag.
 */
using System;
using System.IO;
using System.Drawing.Design;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Diagnostics.Logging;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Editors.Browsers;
using IXTADOR.AM.GUI.Editors.PropertyEditors;
using IXTADOR.AM.GUI.Views.ViewSelections;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC
{
	public class AssertionFileManager : SOXFileManager
	{
		public const string FileExtension = ".csoxassertions";

		public AssertionFileManager() : base(FileExtension)
		{
		}
		
		/// <summary>
		/// Lets a subclass reuse assertion handling for another extension; the base compares this
		/// value with a changed file's extension to decide whether to reopen it.
		/// </summary>
		public AssertionFileManager(string fileExtension)
			: base(fileExtension)
		{
		}

		public override object[] GetElements(IFile file)
		{
			AssertionBag bag = GetRoot(file) as AssertionBag;
			return bag == null || bag.list.Count == 0 ?
			       (object[])EmptyElements :
			       bag.list.ToArray();
		}

		protected override object DoOpen(IFile file)
		{
			using (StreamReader reader = new StreamReader(file.URI))
				return SOXAssertion.FromXml(reader.ReadToEnd());
		}

		protected override object DoGetObject(IFile file, string id)
		{
			AssertionBag bag = GetRoot(file) as AssertionBag;
			if (bag == null)
				return null;
			foreach (SOXAssertion assertion in bag.list)
				if (assertion.Id == id)
					return assertion;
			return null;
		}

		protected override string DoGetId(IFile file, object target)
		{
			SOXAssertion assertion = target as SOXAssertion;
			AssertionBag bag = GetRoot(file) as AssertionBag;
			return assertion != null && bag != null && bag.list.Contains(assertion) ?
			       assertion.Id :
			       null;
		}
	}

	public class CosoFileManager : AssertionFileManager
	{
		/// <summary>
		/// The new modifier hides the inherited constant, so AssertionFileManager.FileExtension
		/// still gives the assertion extension, while code that names CosoFileManager gets this
		/// one.
		/// </summary>
		public new const string FileExtension = ".csoxcosos";

		public CosoFileManager() : base(FileExtension)
		{
		}
	}

	public class TestPointFileManager : SOXFileManager
	{
		public const string FileExtension = ".csoxtests";

		public TestPointFileManager()
			: base(FileExtension)
		{
		}

		public override object[] GetElements(IFile file)
		{
			StructuredNoteBag bag = GetRoot(file) as StructuredNoteBag;
			return bag == null || bag.Notes.Count == 0 ?
			       (object[])EmptyElements :
			       bag.Notes.ToArray();
		}

		protected override object DoOpen(IFile file)
		{
			using (StreamReader reader = new StreamReader(file.URI))
				return StructuredNote.FromXml(reader.ReadToEnd());
		}

		protected override object DoGetObject(IFile file, string id)
		{
			StructuredNoteBag bag = GetRoot(file) as StructuredNoteBag;
			if (bag == null)
				return null;
			foreach (StructuredNote note in bag.Notes)
				if (note.Id == id)
					return note;
			return null;
		}

		protected override string DoGetId(IFile file, object target)
		{
			StructuredNote note = target as StructuredNote;
			StructuredNoteBag bag = GetRoot(file) as StructuredNoteBag;
			// A note that is not in this file's bag yields null, so GetXPathFromObject returns
			// null for it.
			return note != null && bag != null && bag.Notes.Contains(note) ?
			       note.Id :
			       null;
		}
	}
}
