using System;
using System.IO;
using IXTADOR.AM.Core.Resources.ProcessModel;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
    /// <summary>
    /// Adds a mapping and makes sure the mapped file exists, either by copying a template, keeping
    /// an existing file or creating an empty one.
    /// </summary>
    public class AddNewMappingTransaction : GalleryTransactionBase
    {
        GalleryMappingFile mappingFile;
        readonly string templatePath;
        readonly string type;
        readonly IPath path;
        GalleryMapping mapping;

        /// <summary>
        /// AddNewMappingTransaction constructor.
        /// </summary>
        /// <param name="cmdName">the name of the transaction.</param>
        /// <param name="itsType">the type of the mapping.</param>
        /// <param name="itsPath">the path of the mapping.</param>
        /// <param name="itsMappingFile">the mapping file holding the mapping.</param>
        public AddNewMappingTransaction( string cmdName, string itsType, IPath itsPath, GalleryMappingFile itsMappingFile )
        : this( cmdName, itsType, itsPath, itsMappingFile, null )
        {
        }

        /// <summary>
        /// AddNewMappingTransaction constructor.
        /// </summary>
        /// <param name="cmdName">the name of the transaction.</param>
        /// <param name="itsType">the type of the mapping.</param>
        /// <param name="itsPath">the path of the mapping.</param>
        /// <param name="itsMappingFile">the mapping file holding the mapping.</param>
        /// <param name="itsTemplatePath">the file copied to the mapping path, or null.</param>
        public AddNewMappingTransaction( string cmdName, string itsType, IPath itsPath, GalleryMappingFile itsMappingFile, string itsTemplatePath )
            : base( cmdName )
        {
            this.type = itsType;
            this.path = itsPath;
            this.mappingFile = itsMappingFile;
            this.templatePath = itsTemplatePath;
        }

        /// <summary>
        /// Redo the addition of a mapping.
        /// </summary>
        /// <returns>true if it was succesfull.</returns>
        public override bool Execute()
        {
            if ( mappingFile == null )
                return false;

            // A missing mapping file disables this transaction for good, because the field is
            // cleared.
            if ( !File.Exists( mappingFile.Location.ToOSString() ) )
            {
                mappingFile = null;
                return false;
            }

            // Copy the template file to the mapping path if one was given
            if ( ( templatePath != null ) && File.Exists( templatePath ) )
            {
                try
                {
                    // On redo the same mapping instance is reused, so undo and redo act on one
                    // object.
                    if ( mapping == null )
                        mapping = new GalleryMapping( type, path, mappingFile );

                    mappingFile.AddMapping( mapping );
                    mappingFile.Save();

                    // The copy overwrites any file already at the mapping path; it happens after
                    // the save, so a copy failure leaves the mapping recorded.
                    File.Copy( templatePath, path.ToOSString(), true );
                }
                catch ( Exception ex )
                {
                    DocumentationPlugin.Log( ex );
                    return false;
                }
            }
            // Check if the mapped file already exists
            else
                if ( File.Exists( path.ToOSString() ) )
                {
                    // An existing file is kept as it is; only the mapping entry is added.
                    mapping = new GalleryMapping( type, path, mappingFile );
                    mappingFile.AddMapping( mapping );

                    try
                    {
                        mappingFile.Save();
                    }
                    catch ( Exception ex )
                    {
                        DocumentationPlugin.Log( ex );
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        mapping = new GalleryMapping( type, path, mappingFile );
                        mappingFile.AddMapping( mapping );
                        mappingFile.Save();

                        // Creates an empty file and closes the handle at once so it is not left
                        // locked.
                        using ( File.Create( path.ToOSString() ) )
                        { }

                    }
                    catch ( Exception ex )
                    {
                        DocumentationPlugin.Log( ex );
                        return false;
                    }
                }

            return base.Execute();
        }

        /// <summary>
        /// Undo the addition of a mapping.
        /// </summary>
        /// <returns>true if it was succesfull.</returns>
        public override bool Unexecute()
        {
            if ( mappingFile == null || mapping == null )
                return false;

            // Undo is refused when the mapped file is gone, and the mapping is forgotten, so redo
            // would build a new one.
            if ( !File.Exists( mapping.Path.ToOSString() ) )
            {
                mapping = null;
                return false;
            }

            try
            {
                // Undo removes only the mapping entry; the mapped file stays on disk.
                mappingFile.RemoveMapping( mapping );
                mappingFile.Save();
            }
            catch ( Exception ex )
            {
                DocumentationPlugin.Log( ex );
                return false;
            }

            return base.Unexecute();
        }

        /// <summary>
        /// Object on which the transaction is operating.
        /// This method is used by the outside world (UI) to update
        /// its state business elements.
        /// </summary>
        public override object TargetObject
        {
            get { return mapping; }
        }
    }
}
