/*
 * Sets up the documentation user interface. The static constructor builds three adapter factories
 * for DocumentationElement. Startup sets the message resources, replaces the core tree adapter
 * factory with those factories, and registers gallery adapters, a navigator sorter and the gallery
 * New menu contributors. The first plugin constructed becomes the instance behind Instance,
 * Message and the Log overloads. The license checks read DocumentationPlugin.IsLicensed and, when
 * unlicensed, cap documentation roots and gallery head folders by breadth-first element counts,
 * optionally showing a message box.
 */
using System;
using System.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Internal;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Documentation.Preferences;
using IXTADOR.AM.GUI.Internal.Wizards;
using IXTADOR.AM.GUI.Views.Navigator.BPMN;
using IXTADOR.AM.GUI.Utilities;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Viewers;
using System.ComponentModel;
using System.Collections.Generic;

namespace IXTADOR.AM.GUI.Documentation
{
  /// <summary>
  /// The UI plugin class for API, which describes the extensions and
  /// their implementations.
  /// </summary>
  class DocumentationGuiPlugin : Core.Runtime.Plugin
  {
    /// <summary>
    /// The plugin identifier.
    /// </summary>
    public  const string Identifier  = "IXTADOR.AM.GUI.Documentation";

    /// <summary>
    /// The base name of the message resources.
    /// </summary>
    public  const string MessageBaseName = "IXTADOR.AM.GUI.Documentation.Messages";

    /// <summary>
    /// The GUI plugin instance.
    /// </summary>
    private static DocumentationGuiPlugin instance      = null;

    /// <summary>
    /// Built once in the static constructor and registered in Startup; each maps
    /// DocumentationElement to the adapter interfaces listed there.
    /// </summary>
    public static AdapterFactory DocumentationWorkbenchAdapterFactory;
    public static AdapterFactory DocumentationRetargetAdapterFactory;
    public static AdapterFactory DocumentationTextEditProviderAdapterFactory;

    #region GalleryAdapterFactories
    public GalleryAdapterFactory MappingFileAdapterFactory;
    #endregion

    /// <summary>
    /// Creates the adapter factories of the documentation elements.
    /// </summary>
    static DocumentationGuiPlugin()
    {
      // A non-null core tree adapter that is not an IDelayedTreeAdapter makes this cast throw,
      // which fails the type initializer and so every later use of this class.
      DocumentationWorkbenchAdapter workbenchAdapter =
          new DocumentationWorkbenchAdapter((IDelayedTreeAdapter)DocumentationPlugin.TreeAdapterFactory.Adapter);
      // One adapter instance answers both ITreeAdapter and IWorkbenchAdapter requests for
      // documentation elements.
      DocumentationWorkbenchAdapterFactory = new AdapterFactory(
          workbenchAdapter,
          new Type[] { typeof(ITreeAdapter), typeof(IWorkbenchAdapter) },
          typeof(DocumentationElement));

      DocumentationRetargetAdapter retargetAdapter = new DocumentationRetargetAdapter();
      DocumentationRetargetAdapterFactory = new AdapterFactory(
          retargetAdapter,
          new Type[] { typeof(IClipboardAdapter), typeof(IDeleteAdapter) },
          typeof(DocumentationElement));

      DocumentationTextEditProviderAdapterFactory = new AdapterFactory(
          new DocumentationTextEditProviderAdapter(),
          typeof(ITextEditProvider),
          typeof(DocumentationElement));
    }

    /// <summary>
    /// The constructor.
    /// </summary>
    public DocumentationGuiPlugin()
    {
      // Only the first plugin constructed is kept; later instances leave the stored one unchanged.
      if (instance == null)
      {
        instance = this;
      }
    }

    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static DocumentationGuiPlugin Instance
    {
      get
      {
        // Reading Instance before any constructor has run fails this assertion.
        Util.Assert.IsNotNull(instance, "GuiDocumentationPlugin should be initialized before the first call to Instance.");
        return instance;
      }
    }

    /// <inheritdoc />
    public override void Startup()
    {   
      base.Startup();
      // The message base name is set first; the adapter swap that follows unregisters the core
      // tree factory before registering the workbench factory, which also answers ITreeAdapter for
      // DocumentationElement.
      SetMessageBaseName(MessageBaseName);

      //Unregister other adapters.
      DocumentationPlugin.TreeAdapterFactory.Unregister();

      //Register new adapters.
      DocumentationWorkbenchAdapterFactory.Register();
      DocumentationRetargetAdapterFactory.Register();
      DocumentationTextEditProviderAdapterFactory.Register();

      #region RegisterGalleryTypesAdapters
      // Both gallery factories are created anew on each Startup and handed straight to the adapter
      // manager instead of being kept in fields.
      IAdapterManager adapterManager = Platform.AdapterManager;

      //GalleryElement
      GalleryAdapterFactory GalleriaElementAdapterFactory = new GalleryAdapterFactory();
      adapterManager.RegisterAdapters(GalleriaElementAdapterFactory, typeof(GalleryElement));

      // The view actions adapter id is passed as the session property name, and the factory builds
      // a GalleryElementViewActionsAdapter for each GalleryElement.
      GalleryElementViewActionAdapterFactory galleryElementViewActionAdapterFactory =
          new GalleryElementViewActionAdapterFactory(GalleryElementViewActionsAdapter.adapterId, typeof(GalleryElementViewActionsAdapter));
      adapterManager.RegisterAdapters(galleryElementViewActionAdapterFactory, typeof(GalleryElement));
      #endregion

      NavigatorSorter.AddSubSorter(
          typeof(DocumentationElement),
          new DocumentationViewerSorter());
    #region ObjectActionContributors
      ObjectActionContributorManager contributorManager = ObjectActionContributorManager.Manager;
      // Each contributor takes a menu path, a gallery folder path, a label from the resources and
      // the string Library; registration is keyed by the target type's full name.
      GalleryFolderNewActionContributor newGallerySectionContributor =
          new GalleryFolderNewActionContributor(
              "New/SectionMenu",
              new Core.Runtime.Path("Section Templates"),
              Descriptor.GetResourceString("pr:Pops.SectionGallery.Name"),
              "Library"
          );
      contributorManager.RegisterContributor(newGallerySectionContributor, typeof(IFile).FullName);
      contributorManager.RegisterContributor(newGallerySectionContributor, typeof(DocumentationSection).FullName);

      GalleryFolderNewActionContributor newExportGalleryContributor =
          new GalleryFolderNewActionContributor(
              "New/TemplateMenu",
              new Core.Runtime.Path("Export Templates"),
              Descriptor.GetResourceString("pr:Pops.TemplateGallery.Name"),
              "Library"
          );
      // Export templates are offered for files only.
      contributorManager.RegisterContributor(newExportGalleryContributor, typeof(IFile).FullName);

      GalleryFolderNewActionContributor newContentGalleryContributor =
          new GalleryFolderNewActionContributor(
              "New/ContentMenu",
              new Core.Runtime.Path("Content Templates"),
              Descriptor.GetResourceString("pr:Pops.ContentTemplatesGallery.Name"),
              "Library"
          );
      contributorManager.RegisterContributor(newContentGalleryContributor, typeof(DocumentationSection).FullName);
      contributorManager.RegisterContributor(newContentGalleryContributor, typeof(IFile).FullName);

      // Reuses the Content Templates folder to create new documentation, offered on projects and
      // folders.
      GalleryFolderNewDocumentationActionContributor newContentFromGalleryContributor =
          new GalleryFolderNewDocumentationActionContributor(
              "New/ContentCollection",
              new Core.Runtime.Path("Content Templates"),
              Descriptor.GetResourceString("pr:Pops.NewDocumentationFromContentTemplates.Name"),
              "Library"
          );        
      contributorManager.RegisterContributor(newContentFromGalleryContributor, typeof(IProject).FullName);
      contributorManager.RegisterContributor(newContentFromGalleryContributor, typeof(IFolder).FullName);
    #endregion
    }

    /// <summary>
    /// Gets the message resource manager for labels and message boxes.
    /// </summary>
    public static MessageResourceManager Message
    {
      get
      {
        // Goes through Instance, so it asserts when no plugin has been constructed.
        return Instance.MessageManager;
      }
    }

    #region Logging

    /// <summary>
    /// Logs the given message.
    /// </summary>
    /// 
    /// <param name="message">
    /// The message to log.
    /// </param>
    public static void Log(String message)
    {
      // Wrapped as an information status with code 0 and no exception.
      Log(new Status(StatusSeverities.Information, DocumentationGuiPlugin.Identifier, 0, message, null));
    }

    /// <summary>
    /// Logs the given status.
    /// </summary>
    /// 
    /// <param name="exception">
    /// The exception to log.
    /// </param>
    public static void Log(Exception exception)
    {
      // A CoreException already carries its status and is logged as it is; any other exception
      // becomes an error status with the unknown-exception message and the exception attached.
      if (exception is CoreException)
      {
        Log(((CoreException)exception).Status);
      }
      else
      {
        Log(new Status(StatusSeverities.Error, DocumentationGuiPlugin.Identifier, 0, Message.GetString("Exception.Unknown"), exception));
      }
    }

    /// <summary>
    /// Logs the given status.
    /// </summary>
    /// 
    /// <param name="status">
    /// The status to log.
    /// </param>
    public static void Log(IStatus status)
    {
      ((Core.Runtime.Plugin)Instance).Log(status);
    }

    #endregion

    #region Licence Check

    /// <summary>
    /// Refuses once an unlicensed root holds 10 or more elements at any depth; a null root or a
    /// licensed product passes, and prompt only decides whether the message box is shown.
    /// </summary>
    public static bool LicenseCheckRoot(DocumentationRoot root, bool prompt)
    {
      if (!DocumentationPlugin.IsLicensed && root != null && RootNoOfChildrenExced(root, 10))
      {
        if (prompt)
        {
          System.Windows.Forms.MessageBox.Show(Message.GetString("License.CheckRoot.Message"), Message.GetString("License.CheckRoot.Caption"), System.Windows.Forms.MessageBoxButtons.OK);
        }

        return false;
      }

      return true;
    }

    /// <summary>
    /// When unlicensed, the head folder of the given element may hold at most 2 elements in total,
    /// so 3 fails; if no head folder is found the check passes.
    /// </summary>
    public static bool LicenseCheckGalleryHeadFolder(GalleryElement galleryElement, bool promt)
    {
      if (!DocumentationPlugin.IsLicensed)
      {
        GalleryHeadFolder rootHeadFolder = GalleryHelpers.GetHeadFolder(galleryElement);

        if (rootHeadFolder != null && HeadFolderNoOfChildrenExced(rootHeadFolder, 3))
        {
          if (promt)
          {
            System.Windows.Forms.MessageBox.Show(Message.Format("License.CheckHeadFolder.Message", rootHeadFolder.Label), Message.GetString("License.CheckHeadFolder.Caption"), System.Windows.Forms.MessageBoxButtons.OK);
          }

          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Importing a gallery is allowed only when licensed, whatever the gallery holds.
    /// </summary>
    public static bool LicenseCheckImportGallery(bool promt) 
    {
      if (!DocumentationPlugin.IsLicensed)
      {
        if (promt)
        {
          System.Windows.Forms.MessageBox.Show(Message.GetString("License.CheckImportGallery.Message"), Message.GetString("License.CheckImportGallery.Caption"), System.Windows.Forms.MessageBoxButtons.OK);
        }

        return false;
      }

      return true;
    }

    public static bool LicenseCheckExport(DocumentationRoot root, bool prompt)
    {
      // The export limit is 11, one above the root check: a root with exactly 10 elements can
      // still be exported although it fails LicenseCheckRoot.
      if (!DocumentationPlugin.IsLicensed && root != null && RootNoOfChildrenExced(root, 11))
      {
        if (prompt)
        {
          System.Windows.Forms.MessageBox.Show(Message.GetString("License.CheckExport.Message"), Message.GetString("License.CheckExport.Caption"), System.Windows.Forms.MessageBoxButtons.OK);
        }

        return false;
      }

      return true;     
    } 

    /// <summary>
    /// Counts the root's descendants breadth first, not the root itself, and returns true as soon
    /// as the count reaches excedNumber without walking the rest. Example with limit 10: a root
    /// with two sections of four children each counts the sections as 1 and 2, then the children as
    /// 3 to 10, so it returns true on the last child.
    /// </summary>
    private static bool RootNoOfChildrenExced(DocumentationRoot root, int excedNumber)
    {
      if (root == null)
      {
        return false;
      }

      int no = 0;

      // Only containers are queued; leaf elements are counted but not descended into.
      Queue<DocumentationContainer> queue = new Queue<DocumentationContainer>();
      queue.Enqueue(root);

      while (queue.Count > 0)
      {
        DocumentationContainer container = queue.Dequeue();

        foreach (DocumentationElement element in container.Children)
        {
          no++;

          // The comparison is >=, so reaching the number already counts as exceeding it.
          if (no >= excedNumber)
          {
            return true;
          }
          
          if (element is DocumentationContainer)
          {
            queue.Enqueue(element as DocumentationContainer);
          }
        }
      }
      
      return false;
    }

    /// <summary>
    /// Same breadth-first count over gallery folders: with limit 3, a head folder holding one
    /// subfolder with two items counts 1, 2, 3 and returns true.
    /// </summary>
    private static bool HeadFolderNoOfChildrenExced(GalleryHeadFolder headFolder, int excedNumber)
    {
      if (headFolder == null)
      {
        return false;
      }

      int no = 0;

      Queue<GalleryFolder> queue = new Queue<GalleryFolder>();
      queue.Enqueue(headFolder);

      while (queue.Count > 0)
      {
        GalleryFolder container = queue.Dequeue();

        foreach (GalleryElement element in container.Children)
        {
          no++;

          if (no >= excedNumber)
          {
            return true;
          }

          if (element is GalleryFolder)
          {
            queue.Enqueue(element as GalleryFolder);
          }
        }
      }

      return false;
    }
    #endregion
  }
}
