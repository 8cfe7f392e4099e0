using System;
using System.IO;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
    public class ChangeMappingTransaction : GalleryTransactionBase
    {
        /// <summary>
        /// The mapping keeps its type; only the doclet it points to changes.
        /// </summary>
        readonly GalleryMapping mapping;
        readonly IPath newPath;
        IPath oldPath = null;
        GalleryMappingFile parent = null;


        /// <summary>
        /// ChangeMappingTransaction constructor.
        /// </summary>
        /// <param name="cmdName">the name of the transaction.</param>
        /// <param name="mapping">the mapping that will point to another doclet.</param>
        /// <param name="newPath">the path of the new doclet.</param>
        /// <param name="parent">the mapping file holding the mapping.</param>
        public ChangeMappingTransaction( string cmdName, GalleryMapping mapping, IPath newPath, GalleryMappingFile parent )
            : base( cmdName )
        {
            this.mapping = mapping;
            this.newPath = newPath;
            this.parent = parent;
        }

        /// <summary>
        /// Do or redo the change of the doclet.
        /// </summary>
        /// <returns>true if it was succesfull.</returns>
        public override bool Execute()
        {
            if ( newPath == null )
                return false;

            oldPath = mapping != null ? mapping.Path : null;
            return SetPath( newPath ) && base.Execute();
        }

        /// <summary>
        /// Undo the change of the doclet.
        /// </summary>
        /// <returns>true if it was succesfull.</returns>
        public override bool Unexecute()
        {
            return SetPath( oldPath ) && base.Unexecute();
        }

        /// <summary>
        /// The file is saved straight after the change so the disk follows the undo stack. If the
        /// mapping file was deleted on disk, the parent is dropped so neither redo nor undo runs
        /// again; a failed save puts the previous path back.
        /// </summary>
        private bool SetPath( IPath path )
        {
            if ( mapping == null || parent == null )
                return false;

            if ( !File.Exists( parent.Location.ToOSString() ) )
            {
                parent = null;
                return false;
            }

            IPath previousPath = mapping.Path;
            try
            {
                mapping.Path = path;
                parent.Save();
            }
            catch ( Exception ex )
            {
                mapping.Path = previousPath;
                DocumentationPlugin.Log( ex );
                return false;
            }
            return true;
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
