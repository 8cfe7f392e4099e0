/*
 * Dialog action that adds an existing criteria file, using the targets file filter and the target
 * file error message.
 */
using System.Windows;

using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.SOXC;

namespace IXTADOR.AM.SOXC.Actions
{
	/// <summary>
	/// Summary description for AddExistingCriteriaFile.
	/// </summary>
	public class AddExistingCriteriaFile : AddExistingFile
	{
		public AddExistingCriteriaFile() : base(SOXPlugin.Instance.GetResourceString("Act.TargetsFile.Filter"),SOXPlugin.Message.GetString("AddExistingTargetFile.ErrorMessage"))
		{
		}
	}
}
