/*
 * Link creation action whose file dialog uses the template link title and filter texts from the
 * plugin messages.
 */
using System;
using System.Resources;

namespace IXTADOR.AM.GUI.Documentation
{
	public class NewTemplateLink : NewLink
	{
		public NewTemplateLink()
			: base(DocumentationGuiPlugin.Message.GetString("Action.NewTemplateLink.Title"),
					DocumentationGuiPlugin.Message.GetString("Action.NewTemplateLink.Filter"))
		{
		}
	}
}
