/*
 * Workbench view that follows the selection and shows an editable SOXBag for a selected process
 * diagram, pool, activity or swimlane, with the bags cached in its own SOXManager. Init stores the
 * saved settings and subscribes to selection changes; InitializeUIComponents then builds the
 * control, the toolbar actions and a one-shot status timer, and applies those settings last. On
 * each selection change the plugin-wide manager is told first, and then the connect or disconnect
 * action is enabled to match the bag. Edits reach the host object through
 * SOXManager.BagToHostObject.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.IO;

using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process;

using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Views.Registration;

using IXTADOR.AM.SOXC.Reports;

namespace IXTADOR.AM.SOXC.Views
{

	public class SOXView : IXTADOR.AM.GUI.View
	{
        #region licensingPieces
        private const string LICENSE_PARAMETERS = "<LicenseParameters><RSAKeyValue><Modulus>wVsbqCITC7tH8VKBGy/JlH1CXyi0DfXLSNlbBFcG8/Y9ACaSKNjGscSlGjjeMM8BE8UxgNzdewLw4jaO0nXQu/m/ARQ8uv2JixnlVS/Fb97Q+7en8UjTVjkHg3Nefetmp04ZKhmXA7pKErYaCVZt9AEu0DkIen/lXaw794nsevk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>YOUR_DESIGN_SIGNATURE</DesignSignature><RuntimeSignature>YOUR_RUNTIME_SIGNATURE</RuntimeSignature></LicenseParameters>";
        /// <summary>
        /// File name returned by GetColorMaskFile and joined to the plugin state location in the
        /// constructor.
        /// </summary>
        private const string LICENSE_FILE = "IXTADOR.AM.SOXC.lic";
        #endregion


        /// <summary>
        /// One-shot timer; its first tick runs tcheck, which stops the timer and unhooks itself.
        /// </summary>
        private System.Windows.Forms.Timer t;
		/// <summary>
		/// Null until InitializeUIComponents runs, and OnWorkbenchSelectionChanged skips all UI
		/// work while it is null.
		/// </summary>
		private SOXViewControl control;


		/// <summary>
		/// Maps BPObjects to their SOXBags for this view only; it is separate from the plugin-wide
		/// SOXPlugin.Manager.
		/// </summary>
		private SOXManager manager;
        public SOXManager Manager { get{return manager;} }

        

        string ulpath = "";

		/// <summary>
		/// connectAction is the action to connect to the process model
		/// </summary>
		private ConnectSOX connectAction = null;


		/// <summary>
		/// disconnectAction is the action to disconnect from the process model.
		/// </summary>
		private DisConnectSOX disconnectAction = null;


        /// <summary>
        /// These six edit actions are created in InitializeUIComponents and placed on the toolbar
        /// after connect and disconnect.
        /// </summary>
        private EditCriteria editCriteria = null;

        private EditEvaluations editEvaluations = null;

        private EditRisks editRisks = null;

        private EditControlPoints editControlPoints = null;

        private EditTestPoints EditTestPoints = null;

        private EditCosos editCosos = null;

		/// <summary>
		/// constructor
		/// </summary>
		public SOXView()
		{
            // Create Resource here to let bootplugin find the registered resource
            IXTADOR.AM.GUI.Resources.ImageDescriptor desc =
                IXTADOR.AM.GUI.Resources.ImageDescriptor.FromXmlAttribute("IXTADOR.AM.SOXC", "pr:ToolIcons/0");
            Image img = desc.CreateImage();
			// Created before any UI exists, so the bag cache is ready when the first selection
			// arrives.
			manager = new SOXManager(this);
			// The plugin-wide manager may be null at this point, and configs load only when it
			// exists.
			if (SOXPlugin.Manager != null)
				SOXPlugin.Manager.LoadConfigs(null);
            ulpath = System.IO.Path.Combine(SOXPlugin.Instance.StateLocation.ToOSString(), LICENSE_FILE);
		}


        /// <summary>
        /// First element of the latest structured selection, or null for an empty or non-structured
        /// selection.
        /// </summary>
        private object theselection = null;
        public object WorkbenchSelection { get { return theselection; } }



        /// <summary>
        /// Kept from Init until ApplyInitialSettings, which needs the control that
        /// InitializeUIComponents creates.
        /// </summary>
        private XmlElement viewSettings = null;



        /// <summary>
        /// Registers for workbench selection changes and keeps the saved view settings.
        /// </summary>
        /// <param name="viewSite"></param>
        /// <param name="memento"></param>
        public override void Init(IViewSite viewSite, XmlElement memento)
        {
            base.Init(viewSite);
            // Removed again in Dispose.
            viewSite.WorkbenchLayout.SelectionChanged += WorkbenchLayout_SelectionChanged;

            this.viewSettings = memento;
        }

        /// <summary>
        /// Sets the process colour and the control status from the license state on the first tick.
        /// The result is green and true when both license infos exist, or when the configuration is
        /// an application trial that has not expired and ResourcesPlugin.IsLicensed is false; every
        /// other case gives white and false.
        /// </summary>
        private void tcheck(object o, EventArgs e)
        {
            t.Stop(); t.Tick -= tcheck;
            if ((SOXPlugin.Instance.GetInfo() == null) || (SOXPlugin.Instance.GetAuthentificatedLicInfo() == null))
            {
                if (TrialMonitor.Configuration() == TrialMonitor.RTCfg.APPLICATION_TRIAL)
                {
                    if (TrialMonitor.IsExpired())
                    {
                        SOXPlugin.Manager.ProcessColor = Color.White;
                        control.SetStatus(false);
                    }
                    else
                    {
                        if (ResourcesPlugin.IsLicensed)
                        {
                            SOXPlugin.Manager.ProcessColor = Color.White;
                            control.SetStatus(false);
                        }
                        else
                        {
                            SOXPlugin.Manager.ProcessColor = Color.Green;
                            control.SetStatus(true);
                        }

                    }
                }
                else
                {
                    SOXPlugin.Manager.ProcessColor = Color.White;
                    control.SetStatus(false);
                }
            }
            else
            {
                SOXPlugin.Manager.ProcessColor = Color.Green;
                control.SetStatus(true);
            }
        }

		/// <summary>
		/// initializes the ui components
		/// </summary>
		public override void InitializeUIComponents()
		{
			base.InitializeUIComponents();


			control = new SOXViewControl(this);
			// An empty bag, so the control has an object before any selection is handled.
			control.SelectedObject = new SOXBag();
			this.connectAction = new ConnectSOX(this);
			this.disconnectAction = new DisConnectSOX(this);



			this.editCriteria = new EditCriteria(this);
            this.editCosos = new EditCosos(this);
			this.editEvaluations = new EditEvaluations(this);
			this.editRisks = new EditRisks(this);
            this.EditTestPoints = new EditTestPoints(this);
            this.editControlPoints = new EditControlPoints(this);

            
            

			// setup toolbar
			ViewSite.ActionBars.ToolBarManager.Add(new ActionItem(connectAction));
			ViewSite.ActionBars.ToolBarManager.Add(new SeparatorItem());
			ViewSite.ActionBars.ToolBarManager.Add(new ActionItem(disconnectAction));
			ViewSite.ActionBars.ToolBarManager.Add(new SeparatorItem());

            ViewSite.ActionBars.ToolBarManager.Add(new SeparatorItem());

			this.ViewSite.ActionBars.ToolBarManager.Add(new ActionItem(editCriteria));
            ViewSite.ActionBars.ToolBarManager.Add(new ActionItem(editCosos));
			ViewSite.ActionBars.ToolBarManager.Add(new ActionItem(editEvaluations));
            ViewSite.ActionBars.ToolBarManager.Add(new ActionItem(editRisks));
            ViewSite.ActionBars.ToolBarManager.Add(new ActionItem(editControlPoints));
            ViewSite.ActionBars.ToolBarManager.Add(new ActionItem(EditTestPoints));
            // Must run after the connect and disconnect actions exist, because ReflectState sets
            // their Enabled and SelectedObject; it brings the view in line with the selection
            // already current when the view opens.
            OnWorkbenchSelectionChanged(this.Site.WorkbenchLayout.GetCurrentSelection());

            t = new System.Windows.Forms.Timer();
            t.Interval = 5000;
            t.Tick += new EventHandler(tcheck);
            // The view starts as active, and tcheck may switch it off once the 5000 ms interval
            // has passed.
            control.SetStatus(true);
            t.Start();
			// Runs last, once control exists, so a saved split percentage overrides the initial
			// split.
			ApplyInitialSettings();
		}




        /// <summary>
        /// Applies split-percent from the first split-settings element of the saved memento. With
        /// no memento, no such element, an empty attribute or an unparsable number, the split is
        /// left unchanged. The invariant culture matches SaveState, so "0.35" parses as 0.35 under
        /// any locale.
        /// </summary>
        private void ApplyInitialSettings()
        {
            if (viewSettings == null)
            {

            }
            else
            {
                try
                {
                    // The node list indexer gives null when no split-settings element exists, and
                    // the next check turns that into a return.
                    XmlElement splitSettings = viewSettings.GetElementsByTagName("split-settings")[0] as XmlElement;
                    if (splitSettings == null)
                        return;
                    string split = splitSettings.GetAttribute("split-percent");
                    if (!string.IsNullOrEmpty(split))
                    {
                        float splitf = 0.0f;
                        if (float.TryParse(split, NumberStyles.Float, CultureInfo.InvariantCulture, out splitf))
                        {
                            this.control.SplitPercent = splitf;
                        }

                    }
                }
                catch (XmlException)
                {
                    // do nothing.
                }
            }
        }

        /// <summary>
        /// Appends a split-settings element holding the split percentage with two decimals in the
        /// invariant culture; for example 0.333 is stored as "0.33", and ApplyInitialSettings reads
        /// that back as 0.33.
        /// </summary>
        public override void SaveState(XmlElement memento)
        {
            try
            {
                XmlElement settings = memento.OwnerDocument.CreateElement("split-settings");
                settings.SetAttribute("split-percent",
                    control.SplitPercent.ToString("F", System.Globalization.CultureInfo.InvariantCulture));

                memento.AppendChild(settings);

            }
            catch (XmlException)
            {
                // do nothing.
            }
        }

        /// <summary>
		/// returns the main control of the view
		/// </summary>
		public override System.Windows.Forms.Control Control
		{
			get
			{
				return control;
			}
		}

		/// <summary>
		/// Points both actions at obj and enables only one of them, following bag.IsConnected; a
		/// connected bag, for example, enables disconnect alone. A null object, an object that is
		/// not a BPD_Base, or a null bag disables both actions and clears their selected object.
		/// </summary>
		public void ReflectState(BPObject obj, SOXBag bag)
		{
			if (obj == null || !(obj is BPD_Base))
			{
				connectAction.Enabled = false;
				connectAction.SelectedObject = null;

				disconnectAction.Enabled = false;
				disconnectAction.SelectedObject = null;
				return;
			}


			if (bag == null)
			{
				connectAction.Enabled = false;
				connectAction.SelectedObject = null;

				disconnectAction.Enabled = false;
				disconnectAction.SelectedObject = null;
			}
			else
			{
				connectAction.Enabled = (bag.IsConnected == false);
				connectAction.SelectedObject = obj;

				disconnectAction.Enabled = bag.IsConnected;
				disconnectAction.SelectedObject = obj;
			}
		}


        public string GetColorMaskParameters()
        {
            return LICENSE_PARAMETERS;
        }
        public string GetColorMaskFile()
        {
            return LICENSE_FILE;
        }


		/// <summary>
		/// Apply manual changes from the form back to the bag, and then to the model.
		/// </summary>
		public void UpdateApply()
		{
			(this.Control as SOXViewControl).UpdateApply();
		}


		/// <summary>
		/// Only diagrams, pools, activities and swimlanes show the control with a bag. Any other
		/// object, null included, hides the control and leaves bag null, so ReflectState disables
		/// both actions. UpdateApply runs on every call.
		/// </summary>
		private void HandleSelectionChange(BPObject selectedObject)
		{
			SOXBag bag = null;

			// safety belt.
			if (this.Control == null)
				return;

			if (selectedObject is BPD_Diagram ||
				selectedObject is BPD_Pool ||
				selectedObject is BPD_Activity ||
				selectedObject is BPD_Swimlane)
			{
				// Reuse a known bag, otherwise build one from the host object and associate it.
				if (manager.Contains(selectedObject))
				{
					bag = manager.Lookup(selectedObject);
				}
				else
				{
					// Associating the new bag makes later selections of the same object reuse this
					// bag instance.
					bag = SOXManager.BagFromHostObject(selectedObject as BPD_Base);
					manager.Associate(selectedObject,bag);
				}
				(this.Control as SOXViewControl).Visible = true;
				(this.Control as SOXViewControl).SelectedObject = bag;
			}
			else
			{
				(this.Control as SOXViewControl).Visible = false;
			}


			this.ReflectState(selectedObject, bag);
			UpdateApply();
		}

		/// <summary>
		/// SelectionChanged handler of the view
		/// </summary>
		protected void OnWorkbenchSelectionChanged(ISelection selection)
		{
			// get selection
			IStructuredSelection newSelection = selection as IStructuredSelection;

			// is selection empty?
			if (newSelection != null && !newSelection.IsEmpty)
				// update selection
				theselection = newSelection.FirstElement;
			else
				theselection = null;

			// control is null before InitializeUIComponents, so earlier calls only record
			// theselection.
			if (control != null)
			{
                if (theselection != null)
                {
                    if (SOXPlugin.Manager != null)
                    {
                        // The plugin-wide manager sees every non-null selection, not only process
                        // objects.
                        SOXPlugin.Manager.HandleSelectionChange(theselection);
                    }
                }

				HandleSelectionChange(theselection as BPObject);
			}
		}

		/// <summary>
		/// SelectionChanged handler of the workbench
		/// </summary>
		private void WorkbenchLayout_SelectionChanged(object sender, PartSelectionChangedEventArgs args)
		{
			OnWorkbenchSelectionChanged(args.Selection);
		}

		/// <summary>
		/// Writes the cached bag of o back to its host object; an object with no bag in this view's
		/// manager is ignored.
		/// </summary>
		public void ConnectToProcessModel(BPObject o)
		{
			if (manager.Contains(o))
			{
				SOXBag bag = manager.Lookup(o);
				SOXManager.BagToHostObject(bag);
			}
		}


		/// <summary>
		/// Dispose all disposable members of the View
		/// </summary>
		public override void Dispose()
		{
			// Unhooks the handler added in Init, so the disposed view no longer receives selection
			// changes.
			this.Site.WorkbenchLayout.SelectionChanged -= WorkbenchLayout_SelectionChanged;
			GeneralReportTypeExternalXL.TakeDown();

			base.Dispose();
		}


		/// <summary>
		/// Writes the given bag straight to its host object and, unlike ConnectToProcessModel, does
		/// not look it up in the manager.
		/// </summary>
		public void ApplyChanges(SOXBag ChangedBag)
		{
			SOXManager.BagToHostObject(ChangedBag);
		}
	}

}
