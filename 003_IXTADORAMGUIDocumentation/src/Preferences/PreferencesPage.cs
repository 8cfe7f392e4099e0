/*
 * Moves the gallery root location between the plugin's persistent properties and the owned
 * PreferencesControl: loading copies the stored "GalleryRootLocation" value into the control, and
 * saving writes the control's path back under the same key.
 */
using System.Windows.Forms;

using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.GUI.Preferences;

namespace IXTADOR.AM.GUI.Documentation.Preferences
{
    /// <summary>
    /// Documentation preference page.
    /// </summary>
    public class PreferencesPage : AbstractPreferencePage
    {
        // private fields

        /// <summary>
        /// Our control.
        /// </summary>
        private readonly PreferencesControl preferencesControl;

        // constructors

        /// <summary>
        /// Constructs a new preference page.
        /// </summary>
        public PreferencesPage()
        {
            // Created once, so the Control getter, loading and saving all use the same instance.
            this.preferencesControl = new PreferencesControl();

            // Title text comes from the plugin's message resources.
            this.Title = DocumentationGuiPlugin.Message.GetString("PreferencesPage.Title");
        }

        /// <inheritdoc cref="AbstractPreferencePage.LoadFromPreferences" />
        protected override void LoadFromPreferences()
        {
            // Set GalleryRoot path.
            string path = ((IPersistentPropertiesHolder)
                    DocumentationPlugin.Instance.Descriptor).GetPersistentProperty(
                    "GalleryRootLocation",
                    GalleryRoot.galleryRootDefaultAbsoluteLocation.ToOSString());

            // Even with the default location passed as the fallback, a null result is skipped, so
            // the control keeps its current path.
            if (path != null)
            {
                this.preferencesControl.SetGalleryRootPath(path);
            }
        }

        /// <inheritdoc cref="AbstractPreferencePage.SaveToPreferences" />
        protected override void SaveToPreferences()
        {
            // Save GalleryRoot path.
            string path = this.preferencesControl.GetGalleryRootPath();

            // A null path skips the write, leaving the stored location unchanged.
            if (path != null)
            {
                ((IPersistentPropertiesHolder)
                DocumentationPlugin.Instance.Descriptor).SetPersistentProperty(
                        "GalleryRootLocation", path);
            }
        }

        /// <inheritdoc cref="AbstractPreferencePage.Control" />
        public override Control Control
        {
            // Returns the control built in the constructor; the getter never creates a new one.
            get { return this.preferencesControl; }
        }
    }
}
