/*
 * Chooses a report class by BaseAnalysisType and builds it for the selected object. It then runs
 * the report's Do method in a progress dialog inside a wait scope. Any exception is logged at
 * Error severity under the plugin id and is not rethrown.
 */
using System;
using System.Windows.Forms;
using IXTADOR.AM.SOXC.Editors;
using IXTADOR.AM.GUI.Dialogs;

namespace IXTADOR.AM.SOXC.Reports
{
	public class ReportManager
	{
		/// <summary>
		/// Passed as is into the report constructor, so it must be set before Execute. A null value
		/// is passed along unchanged.
		/// </summary>
		protected object selectedObject = null;
		
		public ReportManager(){}

		public object SelectedObject
		{
			get {return selectedObject;}
			set {selectedObject = value;}
		}

		public void Execute(BaseAnalysisType type)
		{
			ProgressMonitorDialog dlg = new ProgressMonitorDialog();
			try
			{
				GeneralReportTypeNativeXL report = null;
				switch (type)
				{
					case BaseAnalysisType.SOXReportBasic:
						report = new SOXReportNativeXL(selectedObject);
						break;
					case BaseAnalysisType.RACIDump:
						report = new RACIDumpNativeXL(selectedObject);
						break;
					// Any type other than the two cases leaves report null, and Execute then does
					// nothing.
					default:
						break;
				}
				if (null != report)
				{
					using (new IXTADOR.AM.Util.WaitOperation())
					{
						dlg.Run(false, true, new IXTADOR.AM.GUI.Progress.RunnableWithProgressAdapter(report.Do));					
					}
				}
			}
			catch (Exception cx)
			{
				string msg = cx.Message;
				IXTADOR.AM.Core.Runtime.Platform.Log(new IXTADOR.AM.Core.Runtime.Status(
					IXTADOR.AM.Core.Runtime.StatusSeverities.Error, 
					"IXTADOR.AM.SOXC",
					0, 
					cx.Message,
					cx));
			}
		}

	}

}
