/*
 * Link creation action whose file dialog uses the document link title and filter texts from the
 * plugin messages.
 */
using System;
using System.Resources;

namespace IXTADOR.AM.GUI.Documentation
{
	public class NewDocLink : NewLink
	{
		public NewDocLink()
			: base(DocumentationGuiPlugin.Message.GetString("Action.NewDocLink.Title"),
					DocumentationGuiPlugin.Message.GetString("Action.NewDocLink.Filter"))
		{
		}
	}
}
