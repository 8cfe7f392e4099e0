using System.Windows;

using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.Editors;

namespace IXTADOR.AM.SOXC.Actions
{
	/// <summary>
	/// Summary description for AddExistingCosoFile.
	/// </summary>
	public class AddExistingCosoFile : AddExistingFile
	{
        /// <summary>
        /// The filter limits the file dialog to COSO files, with the COSO file error text.
        /// </summary>
        public AddExistingCosoFile()
            : base(SOXPlugin.Instance.GetResourceString("Act.CosoFile.Filter"), SOXPlugin.Message.GetString("AddExistingCosoFile.ErrorMessage"))
        { }
	}
}
