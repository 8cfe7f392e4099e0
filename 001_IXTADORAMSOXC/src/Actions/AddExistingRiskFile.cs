/*
 * Adds an existing risk file, giving the base action the risks file dialog filter and the risk
 * file error message.
 */
using System.Windows;

using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.Editors;

namespace IXTADOR.AM.SOXC.Actions
{
	/// <summary>
	/// Summary description for AddExistingRiskFile.
	/// </summary>
	public class AddExistingRiskFile : AddExistingFile
	{
		public AddExistingRiskFile() : base(SOXPlugin.Instance.GetResourceString("Act.RisksFile.Filter"),SOXPlugin.Message.GetString("AddExistingRiskFile.ErrorMessage"))
		{}
	}
}
