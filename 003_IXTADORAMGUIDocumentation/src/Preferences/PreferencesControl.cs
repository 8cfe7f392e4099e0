/*
 * Holds the gallery root folder path in a text box. The Browse and Set Default buttons fill it,
 * and the owner reads and writes it through SetGalleryRootPath and GetGalleryRootPath.
 */
using System;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.Util;
using IXTADOR.AM.Core.Resources.Preferences;

namespace IXTADOR.AM.GUI.Documentation.Preferences
{
  public partial class PreferencesControl : UserControl
  {  
    public PreferencesControl()
    {
      InitializeComponent();
    }

    private void buttonBrowse_Click(object sender, EventArgs e)
    {
      FolderBrowserDialog dialog = new FolderBrowserDialog();
      dialog.ShowNewFolderButton = false;
      DialogResult result = dialog.ShowDialog(this);

      // A cancelled dialog leaves the current path untouched.
      if (result == System.Windows.Forms.DialogResult.Cancel)
      {
        return;
      }
      
      textBoxGalleryFolderPath.Text = dialog.SelectedPath;
    }   

    public void SetGalleryRootPath(string path)
    {
      // A null path keeps the current text instead of clearing it.
      if (path != null)
      {
        textBoxGalleryFolderPath.Text = path;
      }
    }

    public string GetGalleryRootPath()
    {
      return textBoxGalleryFolderPath.Text;
    }

    private void buttonSetDefault_Click(object sender, EventArgs e)
    {
      // When no default location is known the box is emptied.
      textBoxGalleryFolderPath.Text = GalleryRoot.galleryRootDefaultAbsoluteLocation != null ? GalleryRoot.galleryRootDefaultAbsoluteLocation.ToOSString() : string.Empty;
    }
  }
}
