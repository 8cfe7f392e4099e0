using System;
using System.Collections.Generic;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC.Dialogs
{
	/// <summary>
	/// Modal dialog that lists every risk of the catalogue with a check box; the risks passed in
	/// start checked. SelectedObjects holds the checked risks after OK and stays null otherwise.
	/// </summary>
	public class RiskPointPicker : CheckedListPicker<Risk>
	{
		public RiskPointPicker(RiskBag all, List<Risk> preselected)
			: base("RiskPointPicker", "listViewRisks", "Available Risks")
		{
			AddColumn(SOXPlugin.Message.GetString("RiskNumber.Name"), 50);
			AddColumn(SOXPlugin.Message.GetString("Risk.Name"), 150);
			AddColumn(SOXPlugin.Message.GetString("Kind.Name"), 90);
			AddColumn(SOXPlugin.Message.GetString("Importance.Name"), 80);
			AddColumn(SOXPlugin.Message.GetString("Message.Description"), 200);
			if (all != null)
			{
				foreach (Risk r in all.list)
					AddItem(r, preselected != null && preselected.Contains(r), r.RiskID, r.RiskName, r.RiskKind, r.Importance, r.RiskDescription);
			}
		}
	}
}
