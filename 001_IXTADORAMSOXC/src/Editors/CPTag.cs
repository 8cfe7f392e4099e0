/*
 * Pairs two untyped objects, Tag and Reference, which can be set together in the constructor or
 * separately.
 */
namespace IXTADOR.AM.SOXC.Editors
{
	public class CPTag
	{
		protected object o;
		protected object reference;

		public object Tag
		{
			get { return o; }
			set { o = value; }
		}
		public object Reference
		{
			get { return reference; }
			set { reference = value; } 
		}
		public CPTag()
		{
		}
		public CPTag(object tag, object reference)
		{
			Tag = tag;
			Reference = reference;
		}
	}
}
