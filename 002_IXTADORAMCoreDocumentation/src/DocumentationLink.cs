/*
 * Represents a named documentation element that points at a file through an IPath. It classifies
 * that file as an image, a Word document or a Word template by matching the lowercased extension
 * of the stored path against three fixed tables. Every constructor funnels into the
 * parent/name/path one, which substitutes the empty path for null. Changes to the path raise the
 * base modification notification only when the new value differs from the current one.
 */
using System;
using System.ComponentModel;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation
{
    /// <summary>
    /// Documentation content elements normally support only one level of
    /// hierarchy, so DocumentationLink is only a convenience class.
    /// </summary>
    public class DocumentationLink : DocumentationElement
    {
        /// <summary>
        /// Image extensions, lowercase and without a leading dot; IsImage lowercases the path's
        /// extension before searching, so "PNG" still matches "png".
        /// </summary>
        public static readonly string[] ImageExtensions = {
                                                                   "bmp",
                                                                   "gif",
                                                                   "jpg",
                                                                   "jpeg",
                                                                   "exif",
                                                                   "png",
                                                                   "tiff"
                                                                 };

        /// <summary>
        /// Word document extensions checked by IsDocument, in the same lowercase, dot-free form as
        /// the image table.
        /// </summary>
        public static readonly string[] DocumentExtensions = {
                                                                   "doc",
                                                                   "docx"
                                                                 };

        /// <summary>
        /// Word template extensions checked by IsTemplate, in the same form as the other two
        /// tables.
        /// </summary>
        public static readonly string[] TemplateExtensions = {
                                                                   "dot",
                                                                   "dotx"
                                                                 };

        /// <summary>
        /// Non-null right after construction, because the main constructor replaces a null argument
        /// with the empty path.
        /// </summary>
        IPath path;

        #region Creation

        public DocumentationLink() : this( null, string.Empty, null )
        {
        }

        public DocumentationLink( string name ) : this( null, name, null )
        {
        }

        public DocumentationLink( string name, IPath path ) : this( null, name, path )
        {
        }

        /// <summary>
        /// All other constructors chain here; the base element receives null as its third argument.
        /// </summary>
        public DocumentationLink( DocumentationContainer parent, string name, IPath path )
            : base( parent, name, null )
        {
            this.path = path == null ? Runtime.Path.Empty : path;
        }

        #endregion

        #region Cloning

        /// <summary>
        /// Copy constructor used by Clone; it reads the source through the virtual Path property,
        /// so an override of Path decides what the clone points at.
        /// </summary>
        protected DocumentationLink( DocumentationLink source ) : base( source )
        {
            path = source.Path;
        }

        /// <summary>
        /// Builds the copy through the protected copy constructor, so the result is a
        /// DocumentationLink even when called through a DocumentationElement reference.
        /// </summary>
        public override DocumentationElement Clone()
        {
            return new DocumentationLink( this );
        }

        #endregion

        #region Accessing

        [Browsable( false )]
        public virtual IPath Path
        {
            get { return path; }
            set
            {
                // Assigning a path equal to the current one does nothing, so OnModified fires only
                // on a real change.
                if ( !path.Equals( value ) )
                {
                    path = value;
                    OnModified();
                }
            }
        }

        [Browsable( false )]
        public virtual bool IsImage
        {
            get
            {
                IPath p = Path;
                // The lookup reads the stored field rather than the local copy of Path; a null
                // field or a null extension makes the answer false.
                string extension = ( path == null ) ? null : path.FileExtension;
                if ( extension == null )
                    return false;
                // Array.IndexOf returns -1 when the value is absent; for example, extension "JPEG"
                // lowers to "jpeg", which is found at index 3, so the result is true.
                int index = Array.IndexOf<string>( ImageExtensions, extension.ToLowerInvariant() );
                return index >= 0;
            }
        }

        [Browsable( false )]
        public virtual bool IsDocument
        {
            get
            {
                IPath p = Path;
                string extension = ( path == null ) ? null : path.FileExtension;
                if ( extension == null )
                    return false;
                int index = Array.IndexOf<string>( DocumentExtensions, extension.ToLowerInvariant() );
                return index >= 0;
            }
        }

        [Browsable( false )]
        public virtual bool IsTemplate
        {
            get
            {
                IPath p = Path;
                string extension = ( path == null ) ? null : path.FileExtension;
                if ( extension == null )
                    return false;
                int index = Array.IndexOf<string>( TemplateExtensions, extension.ToLowerInvariant() );
                return index >= 0;
            }
        }

        #endregion
    }
}
