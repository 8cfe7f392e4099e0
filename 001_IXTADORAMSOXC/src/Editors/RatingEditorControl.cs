using System;
using System.Collections;


using XPTable.Models;
using IXTADOR.AM.SOXC.RiskControl;


namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Grid of the rating list held by the plugin manager: one row per rating with its criteria
	/// and description. Every change goes straight into the manager's list and marks the editor
	/// dirty; the editor writes the list out on save.
	/// </summary>
	public class RatingEditorControl : CriteriaListControl<Rating>
	{
		#region properties

		/// <summary>
		/// Read through the manager each time, because loading a file replaces the bag.
		/// </summary>
		public RatingBag Ratings
		{
			get
			{
				return SOXPlugin.Manager.Ratings;
			}
		}

		protected override IList Entries
		{
			get
			{
				return this.Ratings == null ? null : this.Ratings.list;
			}
		}

		#endregion

		#region constructors

		public RatingEditorControl()
			: base("RatingEditorControl", "Add new rating")
		{
		}

		public RatingEditorControl(RatingEditor e)
			: base(e, "RatingEditorControl", "Add new rating", "Rating", "Message.Rating")
		{
		}
		#endregion

		protected override Rating AddNewEntry()
		{
			Rating newRating = new Rating("New rating", "");
			this.Ratings.Add(newRating);
			return newRating;
		}

		protected override void RemoveEntry(int idx)
		{
			this.Ratings.Remove(idx);
		}

		protected override void FillRow(Row row, Rating entry)
		{
			row.Cells[(int)ColumnNames.Criteria].Text = entry.Criteria;
			row.Cells[(int)ColumnNames.Description].Text = entry.Description;
		}

		protected override void SetCell(Rating r, int column, string text)
		{
			if ( column == (int)ColumnNames.Criteria )
				r.Criteria = text;
			else if ( column == (int)ColumnNames.Description )
				r.Description = text;
		}
	}
}
