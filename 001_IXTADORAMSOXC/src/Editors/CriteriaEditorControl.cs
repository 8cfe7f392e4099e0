using System;
using System.Collections;


using XPTable.Models;
using IXTADOR.AM.SOXC.RiskControl;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Grid of an assertion list held by the plugin manager: one row per entry with its criteria
	/// and description. The criteria editor and the COSO editor share this control; the owning
	/// editor decides which list is shown. Every change goes straight into the manager's list and
	/// marks the editor dirty; the editor writes the list out on save.
	/// </summary>
	public class CriteriaEditorControl : CriteriaListControl<SOXAssertion>
	{
		#region properties

		/// <summary>
		/// The COSO list for a COSO editor, the audit assertions otherwise. Read through the
		/// manager each time, because loading a file replaces the bag.
		/// </summary>
		public AssertionBag Assertions
		{
			get
			{
				if ( this.ed is CososEditor )
					return SOXPlugin.Manager.Cosos;
				return SOXPlugin.Manager.Criteria;
			}
		}

		protected override IList Entries
		{
			get
			{
				return this.Assertions == null ? null : this.Assertions.list;
			}
		}

		#endregion

		#region constructors

		public CriteriaEditorControl()
			: base("CriteriaEditorControl", "Add new criterion")
		{
		}

		public CriteriaEditorControl(IXTADOR.AM.GUI.Workbench.Editor e)
			: base(e, "CriteriaEditorControl", "Add new criterion", "Criteria", e is CososEditor ? "Message.Coso" : "Message.Assertion")
		{
		}
		#endregion

		protected override SOXAssertion AddNewEntry()
		{
			SOXAssertion newAssertion = new SOXAssertion("New criterion", "");
			this.Assertions.Add(newAssertion);
			return newAssertion;
		}

		protected override void RemoveEntry(int idx)
		{
			this.Assertions.Remove(idx);
		}

		protected override void FillRow(Row row, SOXAssertion entry)
		{
			row.Cells[(int)ColumnNames.Criteria].Text = entry.Criteria;
			row.Cells[(int)ColumnNames.Description].Text = entry.Description;
		}

		protected override void SetCell(SOXAssertion r, int column, string text)
		{
			if ( column == (int)ColumnNames.Criteria )
				r.Criteria = text;
			else if ( column == (int)ColumnNames.Description )
				r.Description = text;
		}
	}
}
