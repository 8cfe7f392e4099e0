/*
 * Creates a section in a container with the next free default name, based on the section template
 * path. Its creation transaction runs inside a tree wrapper transaction. The created section is
 * returned, or null when the target is not a section.
 */
using System;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.Core.Views;
using IXTADOR.AM.GUI.Documentation.GUIWrapperTransactions;


namespace IXTADOR.AM.GUI.Documentation
{
	public class NewSection : NewDocumentationElement
	{
		public override DocumentationElement Create(DocumentationContainer container)
		{
			string sectionName = GetNextName(container, DocumentationGuiPlugin.Message.GetString("DefaultName.Section"));

			string transName = DocumentationGuiPlugin.Message.Format("Action.NewSection.TransName", sectionName);

			CreateSectionTransaction sectionTransaction = new CreateSectionTransaction(transName, container, sectionName, DocumentationSection.SectionTemplatePath);

			string wrapperName = DocumentationGuiPlugin.Message.Format("Action.WrapperTransaction", transName);

			// The wrapper is run instead of the inner transaction. The section is then read from
			// the inner transaction.
			DocumentationTreeTransactionWrapper wrapper = new DocumentationTreeTransactionWrapper(wrapperName, sectionTransaction);

			wrapper.Do();

			DocumentationSection result = sectionTransaction.TargetObject as DocumentationSection;

			return result;
		}
	}
}
