/*
 * Gives gallery elements their tree structure, labels and icons in workbench viewers. Folders and
 * the root report their Children. Mapping files expose their mappings as children, and every other
 * file is a leaf. A mapping's label is looked up from its type id, and a formatted not-found
 * message is used when the lookup gives nothing. A file's icon is chosen first by identity with
 * the root's default files, then by being a mapping file, and last by the head folder that
 * contains it.
 */
using System;

using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
    public class GalleryElementWorkbenchAdapter : WorkbenchAdapter
    {
        /// <summary>
        /// A plain GalleryFile is always a leaf. Only a mapping file that has mappings reports
        /// children, which matches GetChildren returning Mappings for mapping files.
        /// </summary>
        public override bool HasChildren(object adapted)
        {
            if (adapted is GalleryFile) 
            {
                GalleryFile file = (GalleryFile) adapted;
                return (file is GalleryMappingFile) && ((GalleryMappingFile) file).HasMappings();
            }
            if (adapted is GalleryFolder) 
            {
                GalleryFolder folder = (GalleryFolder)adapted;
                return (folder.Children.Length>0);
            }
            if (adapted is GalleryRoot)
            {
                GalleryRoot root = (GalleryRoot)adapted;
                return (root.Children.Length > 0);
            }
            
            return false;
        }

        public override object[] GetChildren(object adapted)
        {
            if (adapted is GalleryFolder)
                return ((GalleryFolder) adapted).Children;
            if (adapted is GalleryMappingFile)
                return ((GalleryMappingFile) adapted).Mappings;
            // Any other object gets the shared empty array rather than null.
            return TreeAdapter.EmptyChildren;
        }

        public override object GetParent(object adapted)
        {
            // Mappings are checked before the general GalleryElement case, so a mapping's parent
            // is its mapping file and not its Parent.
            if (adapted is GalleryMapping)
                return ((GalleryMapping) adapted).ParentMappingFile;
            return adapted is GalleryElement ? ((GalleryElement) adapted).Parent : null;
        }

        public override string GetLabel(object adapted)
        {
            if (adapted is GalleryElement) {
                if (adapted is GalleryMapping) {
                    GalleryMapping mapping = (GalleryMapping) adapted;

                    string entityId = mapping.Type;
                    // A null Type skips the lookup and leaves an empty label. That empty label
                    // then takes the fallback below, just as an unknown id does. For example, Type
                    // "X" with no registered label is shown as the not-found message formatted
                    // with "X".
                    string label = entityId != null ? ShortNameManager.Instance.GetLabelById(entityId) : String.Empty;
                
                    if (String.IsNullOrEmpty(label)) {
                        label = DocumentationGuiPlugin.Message.Format("Mapping.TypeNotFoundLabel", entityId);
                    }

                    return label;
                }

                return ((GalleryElement) adapted).Label;
            }

            return String.Empty;
        }

        public override ImageDescriptor GetImageDescriptor(object adapted)
        {
            if (adapted == null)
                return ImageDescriptor.Empty;
            
            if (adapted is GalleryFolder) {

                // The head-folder subtype is tested before the plain folder icon, because a
                // GalleryHeadFolder is also a GalleryFolder.
                if (adapted is GalleryHeadFolder)
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Folder-page");
                
                return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Folder");
            }

            if (adapted is GalleryFile) {
                GalleryFile galleryFile = adapted as GalleryFile;

                // These identity checks come before the head-folder lookup. A default file
                // therefore keeps its own icon wherever it sits.
                if (galleryFile == GalleryRoot.DefaultDocletFile)
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Page-white-text");

                if (galleryFile == GalleryRoot.DefaultSectionFile) 
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Page-white");

                if (galleryFile == GalleryRoot.DefaultTemplateFile)
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Page");

                if (galleryFile is GalleryMappingFile)
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Layout");

                // Other files take their icon from the head folder that GalleryHelpers finds for
                // them. A file under none of the four known head folders leaves this block and
                // falls to the checks below.
                GalleryFolder headFolder = GalleryHelpers.GetHeadFolder(galleryFile);

                if (headFolder == null) 
                    return ImageDescriptor.Empty;

                if (headFolder == GalleryRoot.DocletsFolder)
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Page-white-text");
                
                if (headFolder == GalleryRoot.ExportTemplatesFolder)
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Page");

                if (headFolder == GalleryRoot.SectionTemplatesFolder)
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Page-white");

                if (headFolder == GalleryRoot.ContentTemplatesFolder)
                    return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Table-multiple");

            }

            if (adapted is GalleryMapping)   
                return ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Text-horizontalrule");

            return ImageDescriptor.Empty;
        }
    }
}
