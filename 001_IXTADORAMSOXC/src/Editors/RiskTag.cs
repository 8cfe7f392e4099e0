/*
 * Holds two untyped objects, a tag and a reference, side by side; each property only reads and
 * writes a protected field, which subclasses can also reach directly.
 */
namespace IXTADOR.AM.SOXC.Editors
{
    using System.Drawing.Design;

    public class RiskTag
    {
        protected object o;
        protected object reference;

        public object Tag
        {
            get
            {
                return this.o;
            }
            set
            {
                this.o = value;
            }
        }

        public object Reference
        {
            get
            {
                return this.reference;
            }
            set
            {
                this.reference = value;
            }
        }

        /// <summary>
        /// Both values stay null until they are assigned.
        /// </summary>
        public RiskTag()
        {
        }

        /// <summary>
        /// Stores both values as given, and either may be null.
        /// </summary>
        public RiskTag(object tag, object reference)
        {
            this.Tag = tag;
            this.Reference = reference;
        }
    }
}
