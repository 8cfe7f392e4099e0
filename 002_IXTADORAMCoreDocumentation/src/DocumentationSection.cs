/*
 * A documentation section node: a container that adds a free-text description to the name and
 * children it inherits, and that can be copied through Clone. A static constructor stores the
 * gallery's default section file path once for all sections.
 */
using IXTADOR.AM.Core.Documentation.Gallery;

namespace IXTADOR.AM.Core.Documentation
{
    public class DocumentationSection : DocumentationContainer
    {
        private string description;

        public static readonly string SectionTemplatePath;

        /// <summary>
        /// Every public constructor passes to the parent/name/description one. The defaults are an
        /// empty name, a null description and no parent, and the base always receives null as its
        /// third argument.
        /// </summary>
        public DocumentationSection()
            : this(null, string.Empty, null)
        {
        }
        
        public DocumentationSection(string name)
            : this(null, name, null)
        {
        }
        
        public DocumentationSection(string name, string description)
            : this(null, name, description)
        {
        }
        
        /// <summary>
        /// Runs once, on first use of the type. SectionTemplatePath stays null when the gallery has
        /// no default section file at that moment.
        /// </summary>
        static DocumentationSection()
        {
            SectionTemplatePath = GalleryRoot.DefaultSectionFile != null ? GalleryRoot.DefaultSectionFile.Location.ToOSString() : null;
        }

        public DocumentationSection(DocumentationContainer parent, string name, string description)
            : base(parent, name, null)
        {
            this.description = description;
        }

        /// <summary>
        /// Used by Clone. The base copies the inherited state and this constructor adds the
        /// description.
        /// </summary>
        protected DocumentationSection(DocumentationSection source)
            : base(source)
        {
            this.description = source.description;
        }

        public override DocumentationElement Clone()
        {
            return new DocumentationSection(this);
        }

        [System.ComponentModel.Browsable(false)]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                // Only a real change raises OnModified. Assigning the same string again has no
                // effect.
                if (description != value)
                {
                    description = value;
                    OnModified();
                }
            }
        }
    }
}
