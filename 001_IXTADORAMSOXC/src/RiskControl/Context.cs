/*
 * Holds the current project and the workspace files a session works with: ratings, risks, targets,
 * assertions, the COSO file, tests and control points, plus the ConfigManager handed to the
 * constructor. Every reference starts null and is set later through plain properties, which
 * neither validate nor notify. A caller reading a file property has to allow for null until
 * something assigns it.
 */
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using XPTable.Models;
using IXTADOR.AM;
using IXTADOR.AM.Api;
using IXTADOR.AM.Api.Data.Report;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.Resolutions;
using IXTADOR.AM.Core.Resources.ProcessModel;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Workbench.Views;
using IXTADOR.AM.GUI.Workbench.Browser;
using IXTADOR.AM.GUI.Graphical;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Dialog;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.OS;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Navigator;
using IXTADOR.AM.GUI.OrgStructure;
using IXTADOR.AM.SOXC;

namespace IXTADOR.AM.SOXC.RiskControl
{
	public class Context
	{
		IProject project=null;
		IFile ratingsfile=null;
		IFile risksfile=null;
		IFile targetsfile=null;
		IFile assertionsfile = null;
		IFile cosofile = null;
		IFile testsfile = null;
		IFile controlpointsfile = null;
		ConfigManager manager = null;

		/// <summary>
		/// Only the manager is taken here; the project and file references stay null until their
		/// setters run.
		/// </summary>
		public Context(ConfigManager mgr){
			project=null;
			ratingsfile=null;
			targetsfile=null;
			risksfile=null;
			manager = mgr;
		}

		public IProject Project
		{
			get
			{
				return project;
			}
			set
			{
				project=value;
			}
		}

		/// <summary>
		/// Reassigning a file property just swaps the reference; nothing is reloaded from the new
		/// file.
		/// </summary>
		public IFile ControlPointsFile
		{
			get
			{
				return controlpointsfile;
			}
			set
			{
				controlpointsfile=value;
			}
		}

		public IFile RatingsFile
		{
			get
			{
				return ratingsfile;
			}
			set
			{
				ratingsfile=value;
			}
		}

		public IFile RisksFile
		{
			get
			{
				return risksfile;
			}
			set
			{
				risksfile=value;
			}
		}

		public IFile TargetsFile
		{
			get
			{
				return targetsfile;
			}
			set
			{
				targetsfile=value;
			}
		}

		public IFile TestsFile
		{
			get
			{
				return testsfile;
			}
			set
			{
				testsfile=value;
			}
		}

		public IFile CosoFile
		{
			get
			{
				return cosofile;
			}
			set
			{
				cosofile = value;
			}
		}

		public IFile AssertionsFile
		{
			get
			{
				return assertionsfile;
			}
			set
			{
				assertionsfile = value;
			}
		}
	}
}
