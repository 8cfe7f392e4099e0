using System.Windows;

using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.SOXC;

namespace IXTADOR.AM.SOXC.Actions
{
	/// <summary>
	/// Summary description for AddExistingTestPointFile.
	/// </summary>
	public class AddExistingTestPointFile : AddExistingFile
	{
        /// <summary>
        /// The filter limits the dialog to test point files, with the test point file error text.
        /// </summary>
        public AddExistingTestPointFile()
            : base(SOXPlugin.Instance.GetResourceString("Act.TestPointsFile.Filter"), SOXPlugin.Message.GetString("AddExistingTestPointFile.ErrorMessage"))
        { }
	}
}
