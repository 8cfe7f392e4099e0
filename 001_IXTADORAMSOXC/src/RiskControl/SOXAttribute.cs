/*
 * Holds an id, a name and a description in public fields.
 */
namespace IXTADOR.AM.SOXC.RiskControl
{
	public class SOXAttribute
	{
		public int Id;
		public string Name;
		public string Description;

		public SOXAttribute()
		{
		}
	}
}
