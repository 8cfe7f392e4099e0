using System.Windows;

using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.SOXC;

namespace IXTADOR.AM.SOXC.Actions
{
	/// <summary>
	/// Summary description for AddExistingControlPointFile.
	/// </summary>
	public class AddExistingControlPointFile : AddExistingFile
	{
        /// <summary>
        /// The filter limits the dialog to control point files, with the control point file error
        /// text.
        /// </summary>
        public AddExistingControlPointFile()
            : base(SOXPlugin.Instance.GetResourceString("Act.ControlPointsFile.Filter"), SOXPlugin.Message.GetString("AddExistingControlPointFile.ErrorMessage"))
        { }
	}
}
