/*
 * Link creation action whose file dialog uses the image link title and filter texts from the
 * plugin messages.
 */
using System;
using System.Resources;

namespace IXTADOR.AM.GUI.Documentation
{
	public class NewImageLink : NewLink
	{
		public NewImageLink()
			: base(DocumentationGuiPlugin.Message.GetString("Action.NewImageLink.Title"),
					DocumentationGuiPlugin.Message.GetString("Action.NewImageLink.Filter"))
		{
		}
	}
}
