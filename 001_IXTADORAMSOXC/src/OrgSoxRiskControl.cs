/*
 * Risk, control-point and rating files each get a file manager bound to one extension. The base
 * class opens a file through DoOpen, which reads the whole file as text and parses it with the
 * element type's FromXml, then stores the result as the file's root. GetElements, DoGetObject and
 * DoGetId read that root back through GetRoot and cast it to the matching bag, so they give empty
 * or null results while the file is not open. Ratings use Criteria as their id.
 */
using System;
using System.IO;
using System.Drawing.Design;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Diagnostics.Logging;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Editors.Browsers;
using IXTADOR.AM.GUI.Editors.PropertyEditors;
using IXTADOR.AM.GUI.Views.ViewSelections;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC
{
	public class RiskFileManager : SOXFileManager
	{
		public const string FileExtension = ".csoxrisks";

		public RiskFileManager()
			: base(FileExtension)
		{
		}

		public override object[] GetElements(IFile file)
		{
			// The as cast yields null both when the file is not open and when its root is not a
			// RiskBag, and both cases give the empty result.
			RiskBag bag = GetRoot(file) as RiskBag;
			// The object[] cast gives both branches of the conditional one common type.
			return bag == null || bag.list.Count == 0 ?
			       (object[])EmptyElements :
			       bag.list.ToArray();
		}

		protected override object DoOpen(IFile file)
		{
			// The using block disposes the reader even if parsing throws; the exception then
			// reaches Open before Open touches any root stored earlier.
			using (StreamReader reader = new StreamReader(file.URI))
				return Risk.FromXml(reader.ReadToEnd());
		}

		protected override object DoGetObject(IFile file, string id)
		{
			RiskBag bag = GetRoot(file) as RiskBag;
			if (bag == null)
				return null;
			// The scan runs in list order, so with duplicate ids the first match is returned.
			foreach (Risk risk in bag.list)
				if (risk.RiskID == id)
					return risk;
			return null;
		}

		protected override string DoGetId(IFile file, object target)
		{
			Risk risk = target as Risk;
			RiskBag bag = GetRoot(file) as RiskBag;
			// Contains stops ids of objects held in another file's root from being returned; such
			// a target yields null, and so no XPath is built for it.
			return risk != null && bag != null && bag.list.Contains(risk) ?
			       risk.RiskID :
			       null;
		}
	}

	public class ControlPointFileManager : SOXFileManager
	{
		public const string FileExtension = ".csoxcontrolpoints";

		public ControlPointFileManager()
			: base(FileExtension)
		{
		}

		public override object[] GetElements(IFile file)
		{
			ControlPointBag bag = GetRoot(file) as ControlPointBag;
			return bag == null || bag.Points.Count == 0 ?
			       (object[])EmptyElements :
			       bag.Points.ToArray();
		}

		protected override object DoOpen(IFile file)
		{
			using (StreamReader reader = new StreamReader(file.URI))
				return ControlPoint.FromXml(reader.ReadToEnd());
		}

		protected override object DoGetObject(IFile file, string id)
		{
			ControlPointBag bag = GetRoot(file) as ControlPointBag;
			if (bag == null)
				return null;
			foreach (ControlPoint point in bag.Points)
				if (point.Id == id)
					return point;
			return null;
		}

		protected override string DoGetId(IFile file, object target)
		{
			ControlPoint point = target as ControlPoint;
			ControlPointBag bag = GetRoot(file) as ControlPointBag;
			return point != null && bag != null && bag.Points.Contains(point) ?
			       point.Id :
			       null;
		}
	}

	public class RatingFileManager : SOXFileManager
	{
		public const string FileExtension = ".csoxratings";

		public RatingFileManager()
			: base(FileExtension)
		{
		}

		public override object[] GetElements(IFile file)
		{
			RatingBag bag = GetRoot(file) as RatingBag;
			return bag == null || bag.list.Count == 0 ?
			       (object[])EmptyElements :
			       bag.list.ToArray();
		}

		protected override object DoOpen(IFile file)
		{
			using (StreamReader reader = new StreamReader(file.URI))
				return Rating.FromXml(reader.ReadToEnd());
		}

		protected override object DoGetObject(IFile file, string id)
		{
			RatingBag bag = GetRoot(file) as RatingBag;
			if (bag == null)
				return null;
			// Ratings are found by Criteria, the same value DoGetId returns, so an XPath built for
			// a rating resolves back to it.
			foreach (Rating rating in bag.list)
				if (rating.Criteria == id)
					return rating;
			return null;
		}

		protected override string DoGetId(IFile file, object target)
		{
			Rating rating = target as Rating;
			RatingBag bag = GetRoot(file) as RatingBag;
			return rating != null && bag != null && bag.list.Contains(rating) ?
			       rating.Criteria :
			       null;
		}
	}
}
