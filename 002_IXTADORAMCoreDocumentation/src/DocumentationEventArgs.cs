/*
 * Event payload naming the one documentation element that a tree change notification concerns.
 */
using System;

namespace IXTADOR.AM.Core.Documentation {

	public class DocumentationEventArgs : EventArgs {

		public DocumentationElement Element;

		public DocumentationEventArgs(DocumentationElement element) {
			Element = element;
		}
	}

}
