using System;
using System.IO;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.Core.Resources.ProcessModel;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
    public class RemoveMappingTransaction : GalleryTransactionBase
    {
        /// <summary>
        /// The removed mapping object is kept so that undo can add the same instance back.
        /// </summary>
        readonly GalleryMapping mapping;
        GalleryMappingFile parent = null;


        /// <summary>
        /// RemoveMappingTransaction constructor.
        /// </summary>
        /// <param name="cmdName">the name of the transaction.</param>
        /// <param name="mapping">the mapping that will be removed from its parent.</param>
        /// <param name="parent">the mapping file holding the mapping.</param>
        public RemoveMappingTransaction( string cmdName, GalleryMapping mapping, GalleryMappingFile parent )
            : base( cmdName )
        {
            this.mapping = mapping;
            this.parent = parent;
        }

        /// <summary>
        /// Redo the removal of a mapping.
        /// </summary>
        /// <returns>true if it was succesfull.</returns>
        public override bool Execute()
        {
            if ( mapping == null || parent == null )
                return false;

            // If the mapping file was deleted on disk, the parent is dropped so neither redo nor
            // undo runs again.
            if ( !File.Exists( parent.Location.ToOSString() ) )
            {
                parent = null;
                return false;
            }

            try
            {
                // The file is saved straight after each change so the disk follows the undo stack.
                parent.RemoveMapping( mapping );
                parent.Save();
            }
            catch ( Exception ex )
            {
                DocumentationPlugin.Log( ex );
                return false;
            }

            // The base is only called after success, so a failure leaves the transaction state as
            // it was.
            return base.Execute();
        }

        /// <summary>
        /// Undo the removal of a mapping.
        /// </summary>
        /// <returns>true if it was succesfull.</returns>
        public override bool Unexecute()
        {
            if ( mapping == null || parent == null )
                return false;

            if ( !File.Exists( parent.Location.ToOSString() ) )
            {
                parent = null;
                return false;
            }

            try
            {
                parent.AddMapping( mapping );
                parent.Save();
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
