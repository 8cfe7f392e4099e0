/*
 * Adds an existing ratings file, giving the base action the ratings file dialog filter and the
 * rating file error message.
 */
using System.Windows;

using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.SOXC;

namespace IXTADOR.AM.SOXC.Actions
{
	/// <summary>
	/// Summary description for AddExistingRatingFile.
	/// </summary>
	public class AddExistingRatingFile : AddExistingFile
	{
		public AddExistingRatingFile() : base(SOXPlugin.Instance.GetResourceString("Act.RatingsFile.Filter"),SOXPlugin.Message.GetString("AddExistingRatingFile.ErrorMessage"))
		{}
	}
}
