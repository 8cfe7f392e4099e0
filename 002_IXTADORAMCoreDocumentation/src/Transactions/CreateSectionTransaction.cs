/*
 * Undoable command that creates a documentation section, with its description optionally read from
 * a template file, adds it to a parent container, and removes it on undo.
 */
using System;
using System.Collections.Generic;
using System.IO;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Themes;


namespace IXTADOR.AM.Core.Documentation.Transactions
{
	public class CreateSectionTransaction : DocumentationTreeTransactionBase
	{
		public CreateSectionTransaction(string cmdName, DocumentationContainer itsParent, string itsName, string itsTemplatePath) : base(cmdName)
		{
			this.parent = itsParent;
			this.name = itsName;
			this.templatePath = itsTemplatePath;
		}

		private readonly string templatePath;
		private DocumentationSection section;
		private readonly DocumentationContainer parent;
		private readonly string name;

		public override bool Execute()
		{
			string description = null;
			// Built only on the first run, so a redo adds the same section object back.
			if (section == null)
			{
				try
				{
					// A missing or unreadable template leaves the description null, and the
					// section is then created without one.
					if (templatePath != null && File.Exists(templatePath))
						description = File.ReadAllText(templatePath);
				}
				catch (CoreException ex)
				{
					DocumentationPlugin.Log(ex.Status);
				}
				catch (Exception ex)
				{
					DocumentationPlugin.Log(ex);
				}

				section = (description == null) ?
					new DocumentationSection(name) :
					new DocumentationSection(name, description);
			}

			parent.Add(section);

			TargetObject = section;
			return base.Execute();
		}

		public override bool Unexecute()
		{
			if (parent != null)
				parent.Remove(section);

			return base.Unexecute();
		}
	}
}
