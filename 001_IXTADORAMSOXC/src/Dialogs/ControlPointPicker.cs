using System;
using System.Collections.Generic;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC.Dialogs
{
	/// <summary>
	/// Modal dialog that lists the top-level control points of the catalogue with a check box; the
	/// points passed in start checked. Sub control points are not offered, since ids are resolved
	/// against the top-level list only. SelectedObjects holds the checked points after OK and stays
	/// null otherwise.
	/// </summary>
	public class ControlPointPicker : CheckedListPicker<ControlPoint>
	{
		public ControlPointPicker(ControlPointBag all, List<ControlPoint> preset)
			: base("ControlPointPicker", "listViewPoints", "Control Points")
		{
			AddColumn(SOXPlugin.Message.GetString("Message.Name"), 150);
			AddColumn(SOXPlugin.Message.GetString("Message.Code"), 70);
			AddColumn(SOXPlugin.Message.GetString("PropertyNames.ControlType"), 80);
			AddColumn(SOXPlugin.Message.GetString("PropertyNames.Frequency"), 80);
			AddColumn(SOXPlugin.Message.GetString("Message.Description"), 200);
			if (all != null)
			{
				foreach (ControlPoint cp in all.Points)
					AddItem(cp, preset != null && preset.Contains(cp), cp.Name, cp.Code, cp.ControlType, cp.Frequency, cp.Description);
			}
		}
	}
}
