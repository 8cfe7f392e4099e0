/*
 * Represents one editor opened for an analysis of a process-model object. It pairs the object with
 * a BaseAnalysisType and builds the editor's title and tooltip from a localized analysis name plus
 * the object's name. Identity is that pair, so the same object and analysis always compare equal.
 */
using System;
using System.Text;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;

namespace IXTADOR.AM.SOXC.Editors
{
	public class SOXEditorInput: IXTADOR.AM.GUI.Workbench.ObjectEditorInput
	{
		private BaseAnalysisType analysisType;
		/// <summary>
		/// Computed once in the constructor and replaceable through the setter, but it is not part
		/// of Equals or GetHashCode.
		/// </summary>
		private string analysisTypeName;

		public SOXEditorInput(IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPObject bpdObject, BaseAnalysisType analysisType) : base(bpdObject)
		{
			this.analysisType = analysisType;
			analysisTypeName = GetBaseAnalysisTypeName(analysisType);
		}

		public IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPObject BPDObject
		{
			get {return (BPObject) TargetObject;}
		}

		/// <summary>
		/// Only SOXReportBasic maps to a localized label. Any other value returns an empty string,
		/// which makes Name read "::ObjectName".
		/// </summary>
		public static string GetBaseAnalysisTypeName(BaseAnalysisType analysisType)
		{
			string name = string.Empty;
			switch(analysisType)
			{
				case BaseAnalysisType.SOXReportBasic:
					name = SOXPlugin.Message.GetString("Action.SOXReport.Name");
					break;
			}
			return name;
		}

		public virtual string AnalysisTypeName
		{
			get { return analysisTypeName; }
			set { analysisTypeName = value; }
		}

		public virtual BaseAnalysisType BaseAnalysisType
		{
			get { return analysisType; }
		}

		public override string Name
		{
			// For example, analysis name "A" and object name "Order" give "A::Order".
			get {return string.Format("{0}::{1}", analysisTypeName, BPDObject.Name);}
		}

		public override IXTADOR.AM.GUI.Resources.ImageDescriptor Icon
		{
			get {return IXTADOR.AM.GUI.Resources.ImageDescriptor.FromXmlAttribute(null, "ireg:IXTADOR.AM.GUI.Images.StandardIcons/Details");}
		}

		public override string ToolTip
		{
			get {return string.Format("{0} - {1}", analysisTypeName, BPDObject.Name);}
		}

		public override int GetHashCode()
		{
			// Combines the same two parts that Equals compares, so equal inputs hash alike. The
			// display name is left out of both.
			return BPDObject.GetHashCode() + analysisType.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			if (!(obj is SOXEditorInput)) 
				return false;
			SOXEditorInput editorObject = (SOXEditorInput)obj;
			return BPDObject.Equals(editorObject.BPDObject) &&
				analysisType.Equals(editorObject.analysisType);
		}
	}
}
