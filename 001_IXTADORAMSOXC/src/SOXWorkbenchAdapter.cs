/*
 * Gives the workbench flat, childless entries for risks, control points, ratings, assertions and
 * structured notes. Each object's parent is the file that SOXFileManager finds for its Bag. Its
 * label is a name or criteria field, and its icon is fixed per type, except that assertions pick
 * blue or red from their file's extension. Any other object gets a null parent, an empty label or
 * the base icon.
 */
using IXTADOR.AM.SOXC.Editors;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC
{
	public class SOXWorkbenchAdapter : WorkbenchAdapter
	{
		/// <summary>
		/// These objects are always leaves, so GetChildren hands back the shared empty array.
		/// </summary>
		public override bool HasChildren(object adapted)
		{
			return false;
		}
		public override object[] GetChildren(object adapted)
		{
			return EmptyChildren;
		}
		/// <summary>
		/// The first matching type wins; any other object has no parent.
		/// </summary>
		public override object GetParent(object adapted)
		{
			if (adapted is Risk)
				return SOXFileManager.GetFile((adapted as Risk).Bag);
			else if (adapted is ControlPoint)
				return SOXFileManager.GetFile((adapted as ControlPoint).Bag);
			else if (adapted is Rating)
				return SOXFileManager.GetFile((adapted as Rating).Bag);
			else if (adapted is SOXAssertion)
				return SOXFileManager.GetFile((adapted as SOXAssertion).Bag);
			else if (adapted is StructuredNote)
				return SOXFileManager.GetFile((adapted as StructuredNote).Bag);
			else
				return null;
		}

		public override string GetLabel(object adapted)
		{
			if (adapted is Risk)
				return (adapted as Risk).RiskName;
			else if (adapted is ControlPoint)
				return (adapted as ControlPoint).Name;
			else if (adapted is Rating)
				return (adapted as Rating).Criteria;
			else if (adapted is SOXAssertion)
				return (adapted as SOXAssertion).Criteria;
			else if (adapted is StructuredNote)
				return (adapted as StructuredNote).Name;
			else
				return string.Empty;
		}

		public override ImageDescriptor GetImageDescriptor(object adapted)
		{
			if (adapted is Risk)
				return ImageDescriptor.FromXmlAttribute("IXTADOR.AM.SOXC","pr:ToolIcons/FlagRed");
			else if (adapted is ControlPoint)
				return ImageDescriptor.FromXmlAttribute("IXTADOR.AM.SOXC","pr:ToolIcons/Eye");
			else if (adapted is Rating)
				return ImageDescriptor.FromXmlAttribute("IXTADOR.AM.SOXC","pr:ToolIcons/ThumbUp");
			else if (adapted is SOXAssertion)
			{
				// could be assertion for management
				IFile sf = SOXFileManager.GetFile((adapted as SOXAssertion).Bag);
				// The icon is blue only when a file is found and its extension equals
				// ".csoxassertions" exactly; a missing file or ".CSOXASSERTIONS" gives red.
				bool isManagementAssertion = (sf != null ? sf.FileExtension == ".csoxassertions" : false);
				return ImageDescriptor.FromXmlAttribute("IXTADOR.AM.SOXC",
					isManagementAssertion ? "pr:ToolIcons/TagBlue" : "pr:ToolIcons/TagRed");
			}
			else if (adapted is StructuredNote)
				return ImageDescriptor.FromXmlAttribute("IXTADOR.AM.SOXC","pr:ToolIcons/StepEdit");
			else
				return base.GetImageDescriptor (adapted);
		}
	}
}
