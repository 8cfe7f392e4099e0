/*
 * Wraps a TX Text Control editor in a user control. Around it sit a ruler, a button bar, a table
 * toolstrip, text and image context menus, a variable-insertion menu and RapidSpell as-you-type
 * checking. Content goes in and out as RTF through RtfContents. While the editor has no window
 * handle, that RTF is kept in a string cache: OnHandleDestroyed fills it and OnLoad loads it back.
 * The constructor builds the designer layout, swaps in toolbar icons and configures the spell
 * checker from dictionaries found for the UI culture. Caret, focus and menu-opening handlers
 * recompute which table commands are enabled, and edits reach subscribers through the Changed
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Resources;
using System.Globalization;
using TXTextControl;
using Keyoti.RapidSpell;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Resources;

namespace IXTADOR.AM.GUI.Documentation
{
    /// <summary>
    /// A control built with sectionPurpose true leaves variables that need a source out of both
    /// variable menus; otherwise it behaves the same.
    /// </summary>
    public class RtfControl : UserControl
    {
        #region RapidSpell constants

        /// <summary>
        /// Dictionary file name appended to each culture-expanded directory under the plugin
        /// install location; the first candidate that exists on disk is used.
        /// </summary>
        public const string dictFileNameOnDisk = "DICT.dict";
        /// <summary>
        /// User dictionary file name. It is placed in the state directory paired with the chosen
        /// main dictionary, or directly in the plugin state location when no dictionary was found.
        /// </summary>
        public const string userDictionaryFileNameOnDisk = "Keyoti.RapidSpellMDict.txt";
        /// <summary>
        /// Compared with the lower-cased two-letter language of the UI culture; a match switches
        /// the checker to German parsing and German menus.
        /// </summary>
        public const string TwoLetterISOGerman = "de";

        #endregion RapidSpell constants
        /// <summary>
        /// Type id that marks the catch-all group in the variable menus; it gets a localized label
        /// instead of a short-name lookup.
        /// </summary>
        public const string AllTypes_Type = "*";

        #region UI elements declaration
        private ToolStrip toolStrip1;
        private IContainer components;
        internal ContextMenuStrip ContextMenu_Text;
        internal ToolStripMenuItem ContextMenu_Text_Cut;
        internal ToolStripMenuItem ContextMenu_Text_Copy;
        internal ToolStripMenuItem ContextMenu_Text_Paste;
        internal ToolStripMenuItem ContextMenu_Text_Character;
        internal ToolStripMenuItem ContextMenu_Text_Paragraph;
        internal ToolStripMenuItem ContextMenu_Text_BulletsAndNumbering;
        internal ToolStripSeparator menuItem1;
        internal ToolStripMenuItem ContextMenu_Text_Table;
        private ToolStripMenuItem insertTableToolStripMenuItem;
        private ToolStripMenuItem tableInsertToolStripMenuItem;
        private ToolStripMenuItem columnToTheLeftToolStripMenuItem;
        private ToolStripMenuItem columnToTheRightToolStripMenuItem;
        private ToolStripMenuItem rowAboveToolStripMenuItem;
        private ToolStripMenuItem rowBelowToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem tableDeleteToolStripMenuItem;
        private ToolStripMenuItem columnDeleteToolStripMenuItem;
        private ToolStripMenuItem rowsDeleteToolStripMenuItem;
        private ToolStripMenuItem splitToolStripMenuItem;
        private ToolStripMenuItem aboveToolStripMenuItem;
        private ToolStripMenuItem belowToolStripMenuItem;
        private ToolStripMenuItem selectToolStripMenuItem;
        private ToolStripMenuItem tableSelectToolStripMenuItem1;
        private ToolStripMenuItem rowSelectToolStripMenuItem;
        private ToolStripMenuItem cellSelectToolStripMenuItem;
        private ToolStripMenuItem gridLinesToolStripMenuItem;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem insertToolStripMenuItem;
        private ToolStripMenuItem imageToolStripMenuItem;
        private ToolStripMenuItem stylesToolStripMenuItem;
        private TXTextControl.ButtonBar buttonBar;
        private TXTextControl.RulerBar rulerBar;
        internal ContextMenuStrip ContextMenu_Images;
        internal ToolStripMenuItem ContextMenu_Images_Cut;
        internal ToolStripMenuItem ContextMenu_Images_Copy;
        internal ToolStripMenuItem ContextMenu_Images_Paste;
        internal ToolStripSeparator menuItem2;
        internal ToolStripMenuItem ContextMenu_Images_FormatImage;
        private ToolStripMenuItem variableToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonDecreseIndent;
        private System.Windows.Forms.ToolStripButton toolStripButtonIncreseIndent;
        private System.Windows.Forms.ToolStripButton toolStripButtonInsertTable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonRemoveTable;
        private System.Windows.Forms.ToolStripButton toolStripButtonInsertColumnLeft;
        private System.Windows.Forms.ToolStripButton toolStripButtonColumnRight;
        private System.Windows.Forms.ToolStripButton toolStripButtonInsertRowAbove;
        private System.Windows.Forms.ToolStripButton toolStripButtonInsertRowBelow;
        private System.Windows.Forms.ToolStripButton toolStripButtonRemoveColumn;
        private System.Windows.Forms.ToolStripButton toolStripButtonRemoveRow;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonVariables;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        #endregion

        /// <summary>
        /// Connects RapidSpell to textControl and uses ContextMenu_Text as the default context menu
        /// strip during checking.
        /// </summary>
        private Keyoti.RapidSpell.TXTextControlAdapter txTextControlAdapter1;
        /// <summary>
        /// The designer code sets up the checker with English and no dictionary; InitSpellChecker
        /// then overrides the dictionary paths, the menu text and possibly the language.
        /// </summary>
        private Keyoti.RapidSpell.RapidSpellAsYouType rapidSpellAsYouType1;
        private TextControl textControl;

        /// <summary>
        /// RTF held while the editor has no handle. OnHandleDestroyed or the RtfContents setter
        /// fill it, OnLoad loads it, and it is null when there is nothing to restore.
        /// </summary>
        private string textControlCache;
        /// <summary>
        /// Keyboard layout recorded on each mouse down so mouse up can restore it; null until the
        /// first mouse down.
        /// </summary>
        private InputLanguage inputLanguageBefore;
        /// <summary>
        /// Undo action name after the last ReDo or UnDo call, or whatever a caller assigned; undo
        /// steps taken inside the editor itself do not update it.
        /// </summary>
        private string undoName;
        /// <summary>
        /// Fixed at construction and read when OnLoad builds the variable menus.
        /// </summary>
        private readonly bool sectionPurpose;
        /// <summary>
        /// Set by the first OnLoad so the variable menus are filled and the event handlers attached
        /// only once.
        /// </summary>
        private bool loadedOnce;

        /// <summary>
        /// Disposing the designer container releases both context menus, the spell-check adapter
        /// and the checker registered with it; child controls are disposed by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RtfControl));
            this.buttonBar = new TXTextControl.ButtonBar();
            this.rulerBar = new TXTextControl.RulerBar();
            this.textControl = new TXTextControl.TextControl();
            this.ContextMenu_Text = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContextMenu_Text_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenu_Text_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenu_Text_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenu_Text_Character = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenu_Text_Paragraph = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenu_Text_BulletsAndNumbering = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.ContextMenu_Text_Table = new System.Windows.Forms.ToolStripMenuItem();
            this.insertTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableInsertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnToTheLeftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnToTheRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowAboveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowBelowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableDeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnDeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowsDeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.belowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableSelectToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.rowSelectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cellSelectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridLinesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.insertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.variableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stylesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenu_Images = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContextMenu_Images_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenu_Images_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenu_Images_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.ContextMenu_Images_FormatImage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonDecreseIndent = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonIncreseIndent = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonInsertTable = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRemoveTable = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonInsertColumnLeft = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonColumnRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRemoveColumn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonInsertRowAbove = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonInsertRowBelow = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRemoveRow = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButtonVariables = new System.Windows.Forms.ToolStripDropDownButton();
            this.txTextControlAdapter1 = new Keyoti.RapidSpell.TXTextControlAdapter(this.components);
            this.rapidSpellAsYouType1 = new Keyoti.RapidSpell.RapidSpellAsYouType(this.components);
            this.ContextMenu_Text.SuspendLayout();
            this.ContextMenu_Images.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBar
            // 
            this.buttonBar.BorderStyle = TXTextControl.ButtonBarBorderStyle.FixedSingle;
            this.buttonBar.ButtonOffsets = new int[]
                {
                0,
                0,
                0,
                10,
                0,
                0,
                10,
                0,
                0,
                0,
                10,
                0,
                10,
                10,
                0,
                0,
                0,
                0,
                0,
                0,
                0};
            this.buttonBar.ButtonStyle = TXTextControl.ButtonStyle.FlatExtented;
            this.buttonBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonBar.Location = new System.Drawing.Point(0, 25);
            this.buttonBar.Name = "buttonBar";
            this.buttonBar.Size = new System.Drawing.Size(603, 28);
            this.buttonBar.TabIndex = 2;
            // 
            // rulerBar
            // 
            this.rulerBar.BorderStyle = TXTextControl.RulerBarBorderStyle.OutlookStyle;
            this.rulerBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.rulerBar.Location = new System.Drawing.Point(0, 53);
            this.rulerBar.Name = "rulerBar";
            this.rulerBar.Size = new System.Drawing.Size(603, 25);
            this.rulerBar.TabIndex = 3;
            // 
            // textControl
            // 
            this.textControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textControl.Font = new System.Drawing.Font("Arial", 10F);
            this.textControl.Location = new System.Drawing.Point(0, 78);
            this.textControl.Name = "textControl";
            this.textControl.Size = new System.Drawing.Size(603, 308);
            this.textControl.TabIndex = 0;
            this.textControl.ViewMode = TXTextControl.ViewMode.Normal;
            // 
            // ContextMenu_Text
            // 
            this.ContextMenu_Text.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextMenu_Text_Cut,
            this.ContextMenu_Text_Copy,
            this.ContextMenu_Text_Paste,
            this.ContextMenu_Text_Character,
            this.ContextMenu_Text_Paragraph,
            this.ContextMenu_Text_BulletsAndNumbering,
            this.menuItem1,
            this.ContextMenu_Text_Table,
            this.toolStripSeparator1,
            this.insertToolStripMenuItem,
            this.stylesToolStripMenuItem});
            this.ContextMenu_Text.Name = "ContextMenu_Text";
            this.ContextMenu_Text.Size = new System.Drawing.Size(193, 214);
            // 
            // ContextMenu_Text_Cut
            // 
            this.ContextMenu_Text_Cut.MergeIndex = 0;
            this.ContextMenu_Text_Cut.Name = "ContextMenu_Text_Cut";
            this.ContextMenu_Text_Cut.Size = new System.Drawing.Size(192, 22);
            this.ContextMenu_Text_Cut.Text = "Cu&t";
            this.ContextMenu_Text_Cut.Click += new System.EventHandler(this.ContextMenu_Text_Cut_Click);
            // 
            // ContextMenu_Text_Copy
            // 
            this.ContextMenu_Text_Copy.MergeIndex = 1;
            this.ContextMenu_Text_Copy.Name = "ContextMenu_Text_Copy";
            this.ContextMenu_Text_Copy.Size = new System.Drawing.Size(192, 22);
            this.ContextMenu_Text_Copy.Text = "&Copy";
            this.ContextMenu_Text_Copy.Click += new System.EventHandler(this.ContextMenu_Text_Copy_Click);
            // 
            // ContextMenu_Text_Paste
            // 
            this.ContextMenu_Text_Paste.MergeIndex = 2;
            this.ContextMenu_Text_Paste.Name = "ContextMenu_Text_Paste";
            this.ContextMenu_Text_Paste.Size = new System.Drawing.Size(192, 22);
            this.ContextMenu_Text_Paste.Text = "&Paste";
            this.ContextMenu_Text_Paste.Click += new System.EventHandler(this.ContextMenu_Text_Paste_Click);
            // 
            // ContextMenu_Text_Character
            // 
            this.ContextMenu_Text_Character.MergeIndex = 4;
            this.ContextMenu_Text_Character.Name = "ContextMenu_Text_Character";
            this.ContextMenu_Text_Character.Size = new System.Drawing.Size(192, 22);
            this.ContextMenu_Text_Character.Text = "C&haracter...";
            this.ContextMenu_Text_Character.Click += new System.EventHandler(this.ContextMenu_Text_Character_Click);
            // 
            // ContextMenu_Text_Paragraph
            // 
            this.ContextMenu_Text_Paragraph.MergeIndex = 5;
            this.ContextMenu_Text_Paragraph.Name = "ContextMenu_Text_Paragraph";
            this.ContextMenu_Text_Paragraph.Size = new System.Drawing.Size(192, 22);
            this.ContextMenu_Text_Paragraph.Text = "Pa&ragraph...";
            this.ContextMenu_Text_Paragraph.Click += new System.EventHandler(this.ContextMenu_Text_Paragraph_Click);
            // 
            // ContextMenu_Text_BulletsAndNumbering
            // 
            this.ContextMenu_Text_BulletsAndNumbering.MergeIndex = 6;
            this.ContextMenu_Text_BulletsAndNumbering.Name = "ContextMenu_Text_BulletsAndNumbering";
            this.ContextMenu_Text_BulletsAndNumbering.Size = new System.Drawing.Size(192, 22);
            this.ContextMenu_Text_BulletsAndNumbering.Text = "Bullets and &Numbering...";
            this.ContextMenu_Text_BulletsAndNumbering.Click += new System.EventHandler(this.ContextMenu_Text_BulletsAndNumbering_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.MergeIndex = 7;
            this.menuItem1.Name = "menuItem1";
            this.menuItem1.Size = new System.Drawing.Size(189, 6);
            // 
            // ContextMenu_Text_Table
            // 
            this.ContextMenu_Text_Table.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertTableToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.splitToolStripMenuItem,
            this.selectToolStripMenuItem,
            this.gridLinesToolStripMenuItem,
            this.propertiesToolStripMenuItem});
            this.ContextMenu_Text_Table.MergeIndex = 9;
            this.ContextMenu_Text_Table.Name = "ContextMenu_Text_Table";
            this.ContextMenu_Text_Table.Size = new System.Drawing.Size(192, 22);
            this.ContextMenu_Text_Table.Text = "T&able";
            // 
            // insertTableToolStripMenuItem
            // 
            this.insertTableToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tableInsertToolStripMenuItem,
            this.columnToTheLeftToolStripMenuItem,
            this.columnToTheRightToolStripMenuItem,
            this.rowAboveToolStripMenuItem,
            this.rowBelowToolStripMenuItem});
            this.insertTableToolStripMenuItem.Name = "insertTableToolStripMenuItem";
            this.insertTableToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.insertTableToolStripMenuItem.Text = "&Insert";
            // 
            // tableInsertToolStripMenuItem
            // 
            this.tableInsertToolStripMenuItem.Name = "tableInsertToolStripMenuItem";
            this.tableInsertToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.tableInsertToolStripMenuItem.Text = "&Table";
            this.tableInsertToolStripMenuItem.Click += new System.EventHandler(this.tableInsertToolStripMenuItem_Click);
            // 
            // columnToTheLeftToolStripMenuItem
            // 
            this.columnToTheLeftToolStripMenuItem.Name = "columnToTheLeftToolStripMenuItem";
            this.columnToTheLeftToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.columnToTheLeftToolStripMenuItem.Text = "Column to the left";
            this.columnToTheLeftToolStripMenuItem.Click += new System.EventHandler(this.columnToTheLeftToolStripMenuItem_Click);
            // 
            // columnToTheRightToolStripMenuItem
            // 
            this.columnToTheRightToolStripMenuItem.Name = "columnToTheRightToolStripMenuItem";
            this.columnToTheRightToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.columnToTheRightToolStripMenuItem.Text = "Column to the right";
            this.columnToTheRightToolStripMenuItem.Click += new System.EventHandler(this.columnToTheRightToolStripMenuItem_Click);
            // 
            // rowAboveToolStripMenuItem
            // 
            this.rowAboveToolStripMenuItem.Name = "rowAboveToolStripMenuItem";
            this.rowAboveToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.rowAboveToolStripMenuItem.Text = "Row above";
            this.rowAboveToolStripMenuItem.Click += new System.EventHandler(this.rowAboveToolStripMenuItem_Click);
            // 
            // rowBelowToolStripMenuItem
            // 
            this.rowBelowToolStripMenuItem.Name = "rowBelowToolStripMenuItem";
            this.rowBelowToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.rowBelowToolStripMenuItem.Text = "Row below";
            this.rowBelowToolStripMenuItem.Click += new System.EventHandler(this.rowBelowToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tableDeleteToolStripMenuItem,
            this.columnDeleteToolStripMenuItem,
            this.rowsDeleteToolStripMenuItem});
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            // 
            // tableDeleteToolStripMenuItem
            // 
            this.tableDeleteToolStripMenuItem.Name = "tableDeleteToolStripMenuItem";
            this.tableDeleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.tableDeleteToolStripMenuItem.Text = "&Table";
            this.tableDeleteToolStripMenuItem.Click += new System.EventHandler(this.tableDeleteToolStripMenuItem_Click);
            // 
            // columnDeleteToolStripMenuItem
            // 
            this.columnDeleteToolStripMenuItem.Name = "columnDeleteToolStripMenuItem";
            this.columnDeleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.columnDeleteToolStripMenuItem.Text = "&Column";
            this.columnDeleteToolStripMenuItem.Click += new System.EventHandler(this.columnDeleteToolStripMenuItem_Click);
            // 
            // rowsDeleteToolStripMenuItem
            // 
            this.rowsDeleteToolStripMenuItem.Name = "rowsDeleteToolStripMenuItem";
            this.rowsDeleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.rowsDeleteToolStripMenuItem.Text = "&Rows";
            this.rowsDeleteToolStripMenuItem.Click += new System.EventHandler(this.rowDeleteToolStripMenuItem_Click);
            // 
            // splitToolStripMenuItem
            // 
            this.splitToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboveToolStripMenuItem,
            this.belowToolStripMenuItem});
            this.splitToolStripMenuItem.Name = "splitToolStripMenuItem";
            this.splitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.splitToolStripMenuItem.Text = "&Split";
            // 
            // aboveToolStripMenuItem
            // 
            this.aboveToolStripMenuItem.Name = "aboveToolStripMenuItem";
            this.aboveToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.aboveToolStripMenuItem.Text = "&Above";
            this.aboveToolStripMenuItem.Click += new System.EventHandler(this.aboveToolStripMenuItem_Click);
            // 
            // belowToolStripMenuItem
            // 
            this.belowToolStripMenuItem.Name = "belowToolStripMenuItem";
            this.belowToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.belowToolStripMenuItem.Text = "&Below";
            this.belowToolStripMenuItem.Click += new System.EventHandler(this.belowToolStripMenuItem_Click);
            // 
            // selectToolStripMenuItem
            // 
            this.selectToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tableSelectToolStripMenuItem1,
            this.rowSelectToolStripMenuItem,
            this.cellSelectToolStripMenuItem});
            this.selectToolStripMenuItem.Name = "selectToolStripMenuItem";
            this.selectToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.selectToolStripMenuItem.Text = "&Select";
            // 
            // tableSelectToolStripMenuItem1
            // 
            this.tableSelectToolStripMenuItem1.Name = "tableSelectToolStripMenuItem1";
            this.tableSelectToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.tableSelectToolStripMenuItem1.Text = "&Table";
            this.tableSelectToolStripMenuItem1.Click += new System.EventHandler(this.tableSelectToolStripMenuItem1_Click);
            // 
            // rowSelectToolStripMenuItem
            // 
            this.rowSelectToolStripMenuItem.Name = "rowSelectToolStripMenuItem";
            this.rowSelectToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.rowSelectToolStripMenuItem.Text = "&Row";
            this.rowSelectToolStripMenuItem.Click += new System.EventHandler(this.rowSelectToolStripMenuItem_Click);
            // 
            // cellSelectToolStripMenuItem
            // 
            this.cellSelectToolStripMenuItem.Name = "cellSelectToolStripMenuItem";
            this.cellSelectToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.cellSelectToolStripMenuItem.Text = "&Cell";
            this.cellSelectToolStripMenuItem.Click += new System.EventHandler(this.cellSelectToolStripMenuItem_Click);
            // 
            // gridLinesToolStripMenuItem
            // 
            this.gridLinesToolStripMenuItem.Name = "gridLinesToolStripMenuItem";
            this.gridLinesToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.gridLinesToolStripMenuItem.Text = "&Grid Lines";
            this.gridLinesToolStripMenuItem.Click += new System.EventHandler(this.gridLinesToolStripMenuItem_Click);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.propertiesToolStripMenuItem.Text = "&Properties...";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(189, 6);
            // 
            // insertToolStripMenuItem
            // 
            this.insertToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.imageToolStripMenuItem,
            this.variableToolStripMenuItem});
            this.insertToolStripMenuItem.Name = "insertToolStripMenuItem";
            this.insertToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.insertToolStripMenuItem.Text = "&Insert";
            // 
            // imageToolStripMenuItem
            // 
            this.imageToolStripMenuItem.Name = "imageToolStripMenuItem";
            this.imageToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.imageToolStripMenuItem.Text = "&Image";
            this.imageToolStripMenuItem.Click += new System.EventHandler(this.imageToolStripMenuItem_Click);
            // 
            // variableToolStripMenuItem
            // 
            this.variableToolStripMenuItem.Name = "variableToolStripMenuItem";
            this.variableToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.variableToolStripMenuItem.Text = "Variable";
            // 
            // stylesToolStripMenuItem
            // 
            this.stylesToolStripMenuItem.Name = "stylesToolStripMenuItem";
            this.stylesToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.stylesToolStripMenuItem.Text = "&Styles...";
            this.stylesToolStripMenuItem.Click += new System.EventHandler(this.stylesToolStripMenuItem_Click);
            // 
            // ContextMenu_Images
            // 
            this.ContextMenu_Images.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextMenu_Images_Cut,
            this.ContextMenu_Images_Copy,
            this.ContextMenu_Images_Paste,
            this.menuItem2,
            this.ContextMenu_Images_FormatImage});
            this.ContextMenu_Images.Name = "ContextMenu_Images";
            this.ContextMenu_Images.Size = new System.Drawing.Size(154, 98);
            // 
            // ContextMenu_Images_Cut
            // 
            this.ContextMenu_Images_Cut.MergeIndex = 0;
            this.ContextMenu_Images_Cut.Name = "ContextMenu_Images_Cut";
            this.ContextMenu_Images_Cut.Size = new System.Drawing.Size(153, 22);
            this.ContextMenu_Images_Cut.Text = "Cu&t";
            this.ContextMenu_Images_Cut.Click += new System.EventHandler(this.ContextMenu_Images_Cut_Click);
            // 
            // ContextMenu_Images_Copy
            // 
            this.ContextMenu_Images_Copy.MergeIndex = 1;
            this.ContextMenu_Images_Copy.Name = "ContextMenu_Images_Copy";
            this.ContextMenu_Images_Copy.Size = new System.Drawing.Size(153, 22);
            this.ContextMenu_Images_Copy.Text = "&Copy";
            this.ContextMenu_Images_Copy.Click += new System.EventHandler(this.ContextMenu_Images_Copy_Click);
            // 
            // ContextMenu_Images_Paste
            // 
            this.ContextMenu_Images_Paste.MergeIndex = 2;
            this.ContextMenu_Images_Paste.Name = "ContextMenu_Images_Paste";
            this.ContextMenu_Images_Paste.Size = new System.Drawing.Size(153, 22);
            this.ContextMenu_Images_Paste.Text = "&Paste";
            this.ContextMenu_Images_Paste.Click += new System.EventHandler(this.ContextMenu_Images_Paste_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MergeIndex = 3;
            this.menuItem2.Name = "menuItem2";
            this.menuItem2.Size = new System.Drawing.Size(150, 6);
            // 
            // ContextMenu_Images_FormatImage
            // 
            this.ContextMenu_Images_FormatImage.MergeIndex = 4;
            this.ContextMenu_Images_FormatImage.Name = "ContextMenu_Images_FormatImage";
            this.ContextMenu_Images_FormatImage.Size = new System.Drawing.Size(153, 22);
            this.ContextMenu_Images_FormatImage.Text = "Format &Image...";
            this.ContextMenu_Images_FormatImage.Click += new System.EventHandler(this.ContextMenu_Images_FormatImage_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonDecreseIndent,
            this.toolStripButtonIncreseIndent,
            this.toolStripSeparator2,
            this.toolStripButtonInsertTable,
            this.toolStripButtonRemoveTable,
            this.toolStripSeparator3,
            this.toolStripButtonInsertColumnLeft,
            this.toolStripButtonColumnRight,
            this.toolStripButtonRemoveColumn,
            this.toolStripSeparator4,
            this.toolStripButtonInsertRowAbove,
            this.toolStripButtonInsertRowBelow,
            this.toolStripButtonRemoveRow,
            this.toolStripSeparator5,
            this.toolStripDropDownButtonVariables});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(603, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonDecreseIndent
            // 
            this.toolStripButtonDecreseIndent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDecreseIndent.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDecreseIndent.Image")));
            this.toolStripButtonDecreseIndent.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDecreseIndent.Name = "toolStripButtonDecreseIndent";
            this.toolStripButtonDecreseIndent.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonDecreseIndent.Text = "DecreseIndent";
            this.toolStripButtonDecreseIndent.Click += new System.EventHandler(this.toolStripButtonDecreseIndent_Click);
            // 
            // toolStripButtonIncreseIndent
            // 
            this.toolStripButtonIncreseIndent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonIncreseIndent.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonIncreseIndent.Image")));
            this.toolStripButtonIncreseIndent.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonIncreseIndent.Name = "toolStripButtonIncreseIndent";
            this.toolStripButtonIncreseIndent.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonIncreseIndent.Text = "IncreseIndent";
            this.toolStripButtonIncreseIndent.Click += new System.EventHandler(this.toolStripButtonIncreseIndent_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonInsertTable
            // 
            this.toolStripButtonInsertTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonInsertTable.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonInsertTable.Image")));
            this.toolStripButtonInsertTable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonInsertTable.Name = "toolStripButtonInsertTable";
            this.toolStripButtonInsertTable.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonInsertTable.Text = "Insert Table";
            this.toolStripButtonInsertTable.Click += new System.EventHandler(this.toolStripButtonInsertTable_Click);
            // 
            // toolStripButtonRemoveTable
            // 
            this.toolStripButtonRemoveTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRemoveTable.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRemoveTable.Image")));
            this.toolStripButtonRemoveTable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRemoveTable.Name = "toolStripButtonRemoveTable";
            this.toolStripButtonRemoveTable.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonRemoveTable.Text = "toolStripButton1";
            this.toolStripButtonRemoveTable.ToolTipText = "Delete Table";
            this.toolStripButtonRemoveTable.Click += new System.EventHandler(this.toolStripButtonRemoveTable_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonInsertColumnLeft
            // 
            this.toolStripButtonInsertColumnLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonInsertColumnLeft.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonInsertColumnLeft.Image")));
            this.toolStripButtonInsertColumnLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonInsertColumnLeft.Name = "toolStripButtonInsertColumnLeft";
            this.toolStripButtonInsertColumnLeft.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonInsertColumnLeft.Text = "Insert column to the left";
            this.toolStripButtonInsertColumnLeft.Click += new System.EventHandler(this.toolStripButtonInsertColumnLeft_Click);
            // 
            // toolStripButtonColumnRight
            // 
            this.toolStripButtonColumnRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonColumnRight.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonColumnRight.Image")));
            this.toolStripButtonColumnRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonColumnRight.Name = "toolStripButtonColumnRight";
            this.toolStripButtonColumnRight.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonColumnRight.Text = "Insert column to the right";
            this.toolStripButtonColumnRight.Click += new System.EventHandler(this.toolStripButtonColumnRight_Click);
            // 
            // toolStripButtonRemoveColumn
            // 
            this.toolStripButtonRemoveColumn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRemoveColumn.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRemoveColumn.Image")));
            this.toolStripButtonRemoveColumn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRemoveColumn.Name = "toolStripButtonRemoveColumn";
            this.toolStripButtonRemoveColumn.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonRemoveColumn.Text = "Delete column";
            this.toolStripButtonRemoveColumn.Click += new System.EventHandler(this.toolStripButtonRemoveColumn_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonInsertRowAbove
            // 
            this.toolStripButtonInsertRowAbove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonInsertRowAbove.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonInsertRowAbove.Image")));
            this.toolStripButtonInsertRowAbove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonInsertRowAbove.Name = "toolStripButtonInsertRowAbove";
            this.toolStripButtonInsertRowAbove.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonInsertRowAbove.Text = "Insert row above";
            this.toolStripButtonInsertRowAbove.Click += new System.EventHandler(this.toolStripButtonInsertRawAbove_Click);
            // 
            // toolStripButtonInsertRowBelow
            // 
            this.toolStripButtonInsertRowBelow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonInsertRowBelow.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonInsertRowBelow.Image")));
            this.toolStripButtonInsertRowBelow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonInsertRowBelow.Name = "toolStripButtonInsertRowBelow";
            this.toolStripButtonInsertRowBelow.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonInsertRowBelow.Text = "Insert row below";
            this.toolStripButtonInsertRowBelow.Click += new System.EventHandler(this.toolStripButtonInsertRawBelow_Click);
            // 
            // toolStripButtonRemoveRow
            // 
            this.toolStripButtonRemoveRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRemoveRow.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRemoveRow.Image")));
            this.toolStripButtonRemoveRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRemoveRow.Name = "toolStripButtonRemoveRow";
            this.toolStripButtonRemoveRow.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonRemoveRow.Text = "Delete raw";
            this.toolStripButtonRemoveRow.ToolTipText = "Delete row";
            this.toolStripButtonRemoveRow.Click += new System.EventHandler(this.toolStripButtonRemoveRaw_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripDropDownButtonVariables
            // 
            this.toolStripDropDownButtonVariables.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonVariables.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButtonVariables.Image")));
            this.toolStripDropDownButtonVariables.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonVariables.Name = "toolStripDropDownButtonVariables";
            this.toolStripDropDownButtonVariables.Size = new System.Drawing.Size(29, 22);
            this.toolStripDropDownButtonVariables.Text = "Insert variable";
            // 
            // txTextControlAdapter1
            // 
            this.txTextControlAdapter1.ContextMenuDefault = null;
            this.txTextControlAdapter1.ContextMenuStripDefault = this.ContextMenu_Text;
            this.txTextControlAdapter1.HeaderFooter = null;
            this.txTextControlAdapter1.IgnoreAllFields = false;
            this.txTextControlAdapter1.IgnoreReadOnlyFields = false;
            this.txTextControlAdapter1.IgnoreTextChanged = false;
            this.txTextControlAdapter1.TextControl = this.textControl;
            this.txTextControlAdapter1.TextFrame = null;
            this.txTextControlAdapter1.UnderlineYOffset = 1;
            this.txTextControlAdapter1.WorkWithCurrentlyActiveElementOnly = false;
            // 
            // rapidSpellAsYouType1
            // 
            this.rapidSpellAsYouType1.AddMenuText = "Add";
            this.rapidSpellAsYouType1.AllowAnyCase = false;
            this.rapidSpellAsYouType1.AllowMixedCase = false;
            this.rapidSpellAsYouType1.AutoCorrectEnabled = true;
            this.rapidSpellAsYouType1.CheckAsYouType = true;
            this.rapidSpellAsYouType1.CheckCompoundWords = false;
            this.rapidSpellAsYouType1.CheckDisabledTextBoxes = false;
            this.rapidSpellAsYouType1.CheckReadOnlyTextBoxes = false;
            this.rapidSpellAsYouType1.ConsiderationRange = 500;
            this.rapidSpellAsYouType1.ContextMenuStripEnabled = true;
            this.rapidSpellAsYouType1.DictFilePath = null;
            this.rapidSpellAsYouType1.FindCapitalizedSuggestions = false;
            this.rapidSpellAsYouType1.GUILanguage = Keyoti.RapidSpell.LanguageType.English;
            this.rapidSpellAsYouType1.IgnoreAllMenuText = "Ignore All";
            this.rapidSpellAsYouType1.IgnoreCapitalizedWords = false;
            this.rapidSpellAsYouType1.IgnoreURLsAndEmailAddresses = true;
            this.rapidSpellAsYouType1.IgnoreWordsWithDigits = true;
            this.rapidSpellAsYouType1.IgnoreXML = false;
            this.rapidSpellAsYouType1.IncludeUserDictionaryInSuggestions = false;
            this.rapidSpellAsYouType1.LanguageParser = Keyoti.RapidSpell.LanguageType.English;
            this.rapidSpellAsYouType1.LookIntoHyphenatedText = true;
            this.rapidSpellAsYouType1.OptionsEnabled = true;
            this.rapidSpellAsYouType1.OptionsFileName = "RapidSpell_UserSettings.xml";
            this.rapidSpellAsYouType1.OptionsStorageLocation = Keyoti.RapidSpell.Options.UserOptions.StorageType.Local;
            this.rapidSpellAsYouType1.RemoveDuplicateWordText = "Remove duplicate word";
            this.rapidSpellAsYouType1.SeparateHyphenWords = false;
            this.rapidSpellAsYouType1.ShowAddMenuOption = true;
            this.rapidSpellAsYouType1.ShowSuggestionsContextMenu = true;
            this.rapidSpellAsYouType1.ShowSuggestionsWhenTextIsSelected = false;
            this.rapidSpellAsYouType1.SuggestionsMethod = Keyoti.RapidSpell.SuggestionsMethodType.HashingSuggestions;
            this.rapidSpellAsYouType1.SuggestSplitWords = true;
            this.rapidSpellAsYouType1.TextComponent = this.txTextControlAdapter1;
            this.rapidSpellAsYouType1.UnderlineColor = System.Drawing.Color.Red;
            this.rapidSpellAsYouType1.UnderlineStyle = Keyoti.RapidSpell.UnderlineStyle.DotDash;
            this.rapidSpellAsYouType1.UpdateAllTextBoxes = true;
            this.rapidSpellAsYouType1.UserDictionaryFile = null;
            this.rapidSpellAsYouType1.V2Parser = true;
            this.rapidSpellAsYouType1.WarnDuplicates = true;
            // 
            // RtfControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textControl);
            this.Controls.Add(this.rulerBar);
            this.Controls.Add(this.buttonBar);
            this.Controls.Add(this.toolStrip1);
            this.Name = "RtfControl";
            this.Size = new System.Drawing.Size(603, 386);
            this.ContextMenu_Text.ResumeLayout(false);
            this.ContextMenu_Images.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Parameterless form used by the designer: variables that need a source stay in the menus.
        /// </summary>
        public RtfControl()
            : this(false)
        {
        }

        public RtfControl(bool sectionPurpose)
        {
            // Stored before anything else because CreateVariableMenuItem reads it later, during
            // OnLoad.
            this.sectionPurpose = sectionPurpose;
            this.textControlCache = null;
            // Must run before the image assignments and before InitSpellChecker, since both
            // overwrite values the designer code sets.
            this.InitializeComponent();
            // Replaces the images the designer loaded from resources with workbench icons resolved
            // from descriptor strings.
            this.toolStripButtonIncreseIndent.Image = ImageDescriptor.FromXmlAttribute(null, "ireg:WorkbenchIcons/Text-indent").CreateImage();
            this.toolStripButtonDecreseIndent.Image = ImageDescriptor.FromXmlAttribute(null, "ireg:WorkbenchIcons/Text-indent-remove").CreateImage();
            this.toolStripButtonInsertTable.Image = ImageDescriptor.FromXmlAttribute(null, "ireg:WorkbenchIcons/Table-add").CreateImage();
            this.toolStripButtonRemoveTable.Image = ImageDescriptor.FromXmlAttribute(null, "ireg:WorkbenchIcons/Table-delete").CreateImage();
            this.toolStripDropDownButtonVariables.Image = ImageDescriptor.FromXmlAttribute(null, "ireg:WorkbenchIcons/Textfield").CreateImage();
            // The column and row buttons use composed descriptors that place arrow or delete icons
            // over the table icon.
            this.toolStripButtonColumnRight.Image = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Table}+bc(0,5){ireg:WorkbenchIcons/Arrow-down}+tr(3,-9){ireg:WorkbenchIcons/Arrow-down}").CreateImage();
            this.toolStripButtonInsertColumnLeft.Image = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Table}+bc(0,5){ireg:WorkbenchIcons/Arrow-down}+tl(-3,-9){ireg:WorkbenchIcons/Arrow-down}").CreateImage();
            this.toolStripButtonRemoveColumn.Image = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Table}+bc(0,5){ireg:WorkbenchIcons/Arrow-down}+tr(5,4){ireg:WorkbenchIcons/Bullet-delete}").CreateImage();
            this.toolStripButtonInsertRowAbove.Image = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Table}+mr(5,0){ireg:WorkbenchIcons/Arrow-right}+tl(-9,-3){ireg:WorkbenchIcons/Arrow-right}").CreateImage();
            this.toolStripButtonInsertRowBelow.Image = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Table}+mr(5,0){ireg:WorkbenchIcons/Arrow-right}+bl(-9,3){ireg:WorkbenchIcons/Arrow-right}").CreateImage();
            this.toolStripButtonRemoveRow.Image = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Table}+mr(5,0){ireg:WorkbenchIcons/Arrow-right}+tr(5,4){ireg:WorkbenchIcons/Bullet-delete}").CreateImage();

            // Инициализация RapidSpell
            InitSpellChecker();
        }

        /// <summary>
        /// Chooses the main dictionary by probing culture-specific directories. It then switches to
        /// German rules when a dictionary was found and the UI is German, and points the user
        /// dictionary at a writable state directory.
        /// </summary>
        private void InitSpellChecker()
        {
            CultureInfo uiCulture = Platform.UICulture;

            // Expanding the culture variable can yield several candidate paths; the loop takes the
            // first one where the dictionary file exists and remembers its index.
            IPath[] dictFilePath = Platform.ExpandPathVariables(DocumentationGuiPlugin.Instance.InstallLocation.Append("${uiCulture}").Append(dictFileNameOnDisk));
            string dictFullFileName = null;
            // Stays -1 when no candidate file exists, which sends the user dictionary to the
            // fallback location below.
            int activeIndex = -1;
            for(int i = 0, l = dictFilePath.Length; i < l; i++)
            {
                IPath dictFile = dictFilePath[i];

                if(File.Exists(dictFile.ToOSString()))
                {
                    dictFullFileName = dictFile.ToOSString();
                    activeIndex = i;
                    break;
                }
            }
            // Null when nothing was found, which leaves the checker without a main dictionary and
            // skips the language switch.
            rapidSpellAsYouType1.DictFilePath = dictFullFileName;

            if(rapidSpellAsYouType1.DictFilePath != null)
            {
                // Only German is handled; every other language keeps the English parser and GUI
                // language from the designer code.
                switch(uiCulture.TwoLetterISOLanguageName.ToLowerInvariant())
                {
                case TwoLetterISOGerman:
                    rapidSpellAsYouType1.LanguageParser = LanguageType.German;
                    rapidSpellAsYouType1.GUILanguage = LanguageType.German;
                    // Compound-word checking is turned on only for German.
                    rapidSpellAsYouType1.CheckCompoundWords = true;
                    break;
                }
            }

            // Expanded the same way as the dictionary path and indexed with activeIndex, so the
            // two candidate lists are paired by position. For example, if the second dictionary
            // candidate matched, the second state directory is used.
            IPath[] userDictionaryDir = Platform.ExpandPathVariables(DocumentationGuiPlugin.Instance.StateLocation.Append("${uiCulture}"));
            if(activeIndex != -1)
            {
                IPath userDictionaryTypedDir = userDictionaryDir[activeIndex];
                if(!Directory.Exists(userDictionaryTypedDir.ToOSString()))
                {
                    // A failure to create the directory is logged and not rethrown; the user
                    // dictionary path is assigned either way.
                    try
                    {
                        Directory.CreateDirectory(userDictionaryTypedDir.ToOSString());
                    }
                    catch(Exception ex)
                    {
                        DocumentationGuiPlugin.Log(ex);
                    }
                }
                rapidSpellAsYouType1.UserDictionaryFile = userDictionaryTypedDir.Append(userDictionaryFileNameOnDisk).ToOSString();
            }
            else
            {
                // With no main dictionary found, the user dictionary goes straight into the plugin
                // state location, not into a culture directory.
                rapidSpellAsYouType1.UserDictionaryFile = DocumentationGuiPlugin.Instance.StateLocation.Append(userDictionaryFileNameOnDisk).ToOSString();
            }
            // Replaces the designer's fixed "Add" text with the localized menu label.
            rapidSpellAsYouType1.AddMenuText = DocumentationGuiPlugin.Message.GetString("SpellChecker.AddWordInDictionaryMenu.Name");
        }

        /// <summary>
        /// Gives callers the inner editor directly; changes made through it do not go through
        /// RtfContents or the cache.
        /// </summary>
        public TextControl TextControl
        {
            get
            {
                return textControl;
            }
        }

        /// <summary>
        /// Plain storage: reading it does not ask the editor, so it reflects only the last ReDo,
        /// UnDo or assignment.
        /// </summary>
        public string UndoName
        {
            get
            {
                return undoName;
            }
            set
            {
                undoName = value;
            }
        }

        #region internal methods and properties
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // OnLoad can run more than once for a control. Only the first run appends the
            // variable items and adds these handlers.
            bool firstLoad = !this.loadedOnce;
            this.loadedOnce = true;
            if(firstLoad)
                this.FillVariablesMenu();

            // The button bar and ruler are bound on every load, not only the first one.
            textControl.ButtonBar = buttonBar;
            textControl.RulerBar = rulerBar;

            // Restores text cached when the handle was destroyed, or set through RtfContents
            // before the editor had a handle.
            if(textControlCache != null)
            {
                textControl.Load(textControlCache, StringStreamType.RichTextFormat);
            }

            if(!firstLoad)
                return;
            // Mouse down and mouse up together keep the keyboard layout from changing across a
            // click in the editor.
            textControl.MouseUp += new MouseEventHandler(this.textControl_MouseUp);

            textControl.Changed += new EventHandler(this.TextControl_Changed);
            textControl.GotFocus += new EventHandler(TextControl_GotFocus);
            textControl.LostFocus += new EventHandler(this.TextControl_LostFocus);
            textControl.InputPositionChanged += new EventHandler(this.textControl_InputPositionChanged);
            textControl.ImageRightClicked += new ImageEventHandler(this.textControl1_ImageRightClicked);
            textControl.MouseDown += new MouseEventHandler(this.textControl1_MouseDown);
            // The image menu and each table submenu recompute their enabled states as they open,
            // so the states follow the caret at that moment.
            ContextMenu_Images.Opening += ContextMenu_Images_Popup;
            this.ContextMenu_Text_Table.DropDownOpening	+= this.mnuTable_Popup;
            this.insertTableToolStripMenuItem.DropDownOpening+= this.mnuTable_Insert_Popup;
            this.deleteToolStripMenuItem.DropDownOpening+= this.mnuTable_Delete_Popup;
            this.selectToolStripMenuItem.DropDownOpening+= this.mnuTable_Select_Popup;
        }

        /// <summary>
        /// If the layout now differs by name from the one recorded at mouse down, switches back to
        /// the layout for the recorded culture.
        /// </summary>
        private void textControl_MouseUp(object sender, MouseEventArgs e)
        {
            InputLanguage inputLanguage = InputLanguage.CurrentInputLanguage;
            if(inputLanguageBefore != null && inputLanguage.LayoutName != inputLanguageBefore.LayoutName)
            {
                InputLanguage.CurrentInputLanguage = InputLanguage.FromCulture(inputLanguageBefore.Culture);
            }
        }

        /// <summary>
        /// Refreshes the table toolbar when focus returns, since the caret may sit in a different
        /// table by then.
        /// </summary>
        void TextControl_GotFocus(object sender, EventArgs e)
        {
            this.textControl_InputPositionChanged(sender, e);
        }

        void TextControl_LostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every caret move, keeping the table buttons in line with the table under the
        /// caret.
        /// </summary>
        private void textControl_InputPositionChanged(object sender, EventArgs e)
        {
            this.UpdateTableToolbar();
        }

        /// <summary>
        /// Insert Table depends only on whether the editor can add a table there. With no table at
        /// the caret, all other table buttons are disabled; otherwise each follows the CanAdd or
        /// CanRemove flag of the current table's rows or columns.
        /// </summary>
        private void UpdateTableToolbar()
        {
            this.toolStripButtonInsertTable.Enabled = textControl.Tables.CanAdd;

            Table tbl = textControl.Tables.GetItem();
            if(tbl == null)
            {
                this.toolStripButtonRemoveColumn.Enabled = false;
                this.toolStripButtonRemoveRow.Enabled = false;
                this.toolStripButtonRemoveTable.Enabled = false;
                this.toolStripButtonInsertColumnLeft.Enabled = false;
                this.toolStripButtonColumnRight.Enabled = false;
                this.toolStripButtonInsertRowAbove.Enabled = false;
                this.toolStripButtonInsertRowBelow.Enabled = false;
            }
            else
            {
                this.toolStripButtonRemoveColumn.Enabled = tbl.Columns.CanRemove;
                this.toolStripButtonRemoveRow.Enabled = tbl.Rows.CanRemove;
                this.toolStripButtonRemoveTable.Enabled = tbl.Columns.CanRemove;
                this.toolStripButtonInsertColumnLeft.Enabled = tbl.Columns.CanAdd;
                this.toolStripButtonColumnRight.Enabled = tbl.Columns.CanAdd;
                this.toolStripButtonInsertRowAbove.Enabled = tbl.Rows.CanAdd;
                this.toolStripButtonInsertRowBelow.Enabled = tbl.Rows.CanAdd;
            }
        }

        /// <summary>
        /// Does nothing when there is nothing to redo; after a redo, undoName takes the editor's
        /// current undo action name.
        /// </summary>
        public void ReDo()
        {
            if(this.textControl.CanRedo)
            {
                this.textControl.Redo();
                this.undoName = this.textControl.UndoActionName;
            }
        }

        /// <summary>
        /// Does nothing when there is nothing to undo; after an undo, undoName takes the editor's
        /// current undo action name.
        /// </summary>
        public void UnDo()
        {
            if(this.textControl.CanUndo)
            {
                this.textControl.Undo();
                this.undoName = this.textControl.UndoActionName;
            }
        }

        /// <summary>
        /// Caches the RTF before the handle is gone, so hiding or re-parenting the control keeps
        /// its text. Empty text with no images clears the cache, so an empty editor is not reloaded.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Cleared first so a stale cache never outlives an editor that was emptied.
            this.textControlCache = null;
            // For example, an editor with no text but one image still caches its RTF.
            if(this.textControl.Text != string.Empty || this.textControl.Images.Count > 0)
            {
                this.textControlCache = GetTextControlRTF();
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Returns an empty string rather than RTF when the editor has no handle; RtfContents uses
        /// the cache in that case instead of calling this.
        /// </summary>
        protected string GetTextControlRTF()
        {
            string textControlRTF = string.Empty;

            if(this.textControl.IsHandleCreated)
            {
                // set export attributes
                foreach(TXTextControl.Image img in textControl.Images)
                {
                    // These export settings are written onto every image right before saving, so
                    // the saved RTF uses them however the images were inserted.
                    img.ExportMaxResolution = 120;                                                  
                    img.ExportCompressionQuality = 75;                                           
                    img.ExportFilterIndex = 4;                                                       
                }

                // Saves the whole document as RTF into textControlRTF.
                this.textControl.Save(out textControlRTF, StringStreamType.RichTextFormat);
            }
            return textControlRTF;
        }

        /// <summary>
        /// Builds two separate item trees because a ToolStripItem has a single owner; reusing one
        /// array would move its items from the context menu to the toolbar button.
        /// </summary>
        private void FillVariablesMenu()
        {
            this.variableToolStripMenuItem.DropDownItems.AddRange(CreateVariableMenuItem());
            this.toolStripDropDownButtonVariables.DropDownItems.AddRange(CreateVariableMenuItem());
        }

        /// <summary>
        /// Builds one menu item per variable prefix, a submenu per type under it, and a leaf per
        /// variable that inserts the variable's token. Empty branches are pruned, and a prefix with
        /// a single type is flattened.
        /// </summary>
        private ToolStripMenuItem[] CreateVariableMenuItem()
        {
            var menuItems = new List<ToolStripMenuItem>();
            foreach(var prefix in PropertiesManager.Instance.GetVariablesPrefixes())
            {
                var prefixMenuItem = new ToolStripMenuItem();
                prefixMenuItem.Text = PropertiesManager.Instance.GetPrefixLabel(prefix);
                prefixMenuItem.Tag = prefix;
                foreach(var type in PropertiesManager.Instance.GetVariablesTypes(prefix))
                {
                    var prefixTypeMenuItem = new ToolStripMenuItem();
                    // The catch-all type id gets a localized label; every other type id is turned
                    // into a label through ShortNameManager.
                    if(type == AllTypes_Type)
                    {
                        prefixTypeMenuItem.Text = DocumentationGuiPlugin.Message.GetString("ContextMenu.Type.AllTypes");
                    }
                    else
                    {
                        prefixTypeMenuItem.Text = ShortNameManager.Instance.GetLabelById(type);
                    }
                    prefixTypeMenuItem.Tag = type;

                    foreach(var typedVariable in PropertiesManager.Instance.GetVariableObjects(prefix, type))
                    {
                        // In section mode, variables that need a source are skipped, which can
                        // leave a type group empty.
                        if(this.sectionPurpose && typedVariable.NeedSource)
                        {
                            continue;
                        }
                        var prefixTypeVariableMenuItem = new ToolStripMenuItem();
                        prefixTypeVariableMenuItem.Text = typedVariable.Label;
                        // The inserted token wraps the long id in double percent signs; a LongId
                        // of abc is stored as %%abc%%.
                        string varLongId = "%%" + typedVariable.LongId + "%%";
                        prefixTypeVariableMenuItem.Tag = varLongId;
                        prefixTypeVariableMenuItem.Click += new EventHandler(varItem_Click);

                        prefixTypeMenuItem.DropDownItems.Add(prefixTypeVariableMenuItem);
                    }

                    // Type groups with no variables, for example when every variable was skipped,
                    // are not added.
                    if(prefixTypeMenuItem.DropDownItems.Count > 0)
                    {
                        prefixMenuItem.DropDownItems.Add(prefixTypeMenuItem);
                    }
                }
                // A prefix with one type group shows that group's variables directly, so Prefix,
                // Type, Variable becomes Prefix, Variable.
                if(prefixMenuItem.DropDownItems.Count == 1)
                {
                    var innerItem = prefixMenuItem.DropDownItems[0] as ToolStripMenuItem;
                    var innerMenu = innerItem != null ? innerItem.DropDownItems : null;
                    if(innerMenu != null)
                    {
                        prefixMenuItem.DropDownItems.Clear();
                        // Copied to an array first because adding an item to a new owner removes
                        // it from innerMenu, which would change the collection while it is being
                        // read.
                        var items = new ToolStripItem[innerMenu.Count];
                        innerMenu.CopyTo(items, 0);
                        prefixMenuItem.DropDownItems.AddRange(items);
                    }
                }
                // Prefixes left without any items are not added, so the returned array may be
                // empty.
                if(prefixMenuItem.DropDownItems.Count > 0)
                {
                    menuItems.Add(prefixMenuItem);
                }
            }

            return menuItems.ToArray();
        }

        private void varItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem varItem = sender as ToolStripMenuItem;
            // Replaces the current selection with the %%-wrapped id stored in the item's Tag.
            if(varItem != null)
                this.textControl.Selection.Text = varItem.Tag.ToString();
        }

        /// <summary>
        /// Reads and writes the document as RTF, going through the cache whenever the editor has no
        /// handle.
        /// </summary>
        public string RtfContents
        {
            get
            {
                string returnVal = null;
                // Without a handle the cache is returned, which may be null; with one, fresh RTF
                // is exported from the editor.
                if(!this.textControl.IsHandleCreated)
                {
                    returnVal = this.textControlCache;
                }
                else
                {
                    returnVal = GetTextControlRTF();
                }
                return returnVal;
            }

            set
            {
                if(this.textControl.IsHandleCreated)
                {
                    if(value != null)
                    {
                        // A non-null value replaces the document at once; a null value clears the
                        // editor.
                        this.textControl.Load(value, StringStreamType.RichTextFormat);
                    }
                    else
                    {
                        this.textControl.Clear();
                    }
                }
                else
                {
                    // Held until the next OnLoad loads it, or until OnHandleDestroyed overwrites
                    // it.
                    this.textControlCache = value;
                }
            }
        }

        /// <summary>
        /// The Changed event
        /// </summary>
        private EventHandler changedHandler;
        /// <summary>
        /// The Changed event
        /// </summary>
        public event EventHandler Changed
        {
            // Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
            // calls cannot lose each other's delegate change.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.changedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.changedHandler -= value;
            }
        }

        /// <summary>
        /// Called when Changed fires
        /// </summary>
        protected void TextControl_Changed(object source, EventArgs e)
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null invocation.
            EventHandler handler = this.changedHandler;
            if(handler != null)
            {
                // Passes the editor as sender, not this control.
                handler(source, e);
            }
        }

        private void textControl1_ImageRightClicked(object sender, ImageEventArgs e)
        {
            // Shown at the mouse cursor, converted to this control's client coordinates.
            this.ContextMenu_Images.Show(this, this.PointToClient(Cursor.Position));
        }

        /// <summary>
        /// Chooses the context menu before the right-click menu opens. When the caret is neither in
        /// a text frame nor on an image, the text menu is set.
        /// </summary>
        private void textControl1_MouseDown(object sender, MouseEventArgs e)
        {
            // Recorded here so the mouse-up handler can undo a layout change that happened during
            // the click.
            inputLanguageBefore = InputLanguage.CurrentInputLanguage;

            // The text menu wins when the caret is inside a text frame, even if an image is also
            // found there.
            if(textControl.TextFrames.GetItem() != null || textControl.Images.GetItem() == null) // if the cursor is inside a text frame or not above an image
            {
                textControl.ContextMenuStrip = this.ContextMenu_Text;
            }
            else if(textControl.Images.GetItem() != null) // if the cursor is above an image
            {
                textControl.ContextMenuStrip = this.ContextMenu_Images;
            }
        }
        #endregion

        #region Image context menu
        private void ContextMenu_Images_Cut_Click(object sender, EventArgs e)
        {
            textControl.Cut();
        }

        private void ContextMenu_Images_Copy_Click(object sender, EventArgs e)
        {
            textControl.Copy();
        }

        private void ContextMenu_Images_Paste_Click(object sender, EventArgs e)
        {
            textControl.Paste();
        }

        private void ContextMenu_Images_FormatImage_Click(object sender, EventArgs e)
        {
            textControl.ImageAttributesDialog();
        }

        private void ContextMenu_Images_Popup(object sender, EventArgs e)
        {
            // Cut and Copy are both tied to CanCopy, so they are enabled together.
            this.ContextMenu_Images_Cut.Enabled = textControl.CanCopy;
            this.ContextMenu_Images_Copy.Enabled = textControl.CanCopy;
            this.ContextMenu_Images_Paste.Enabled = textControl.CanPaste;
        }
        #endregion

        #region Text context menu
        private void ContextMenu_Text_Cut_Click(object sender, EventArgs e)
        {
            textControl.Cut();
        }

        private void ContextMenu_Text_Copy_Click(object sender, EventArgs e)
        {
            textControl.Copy();
        }

        private void ContextMenu_Text_Paste_Click(object sender, EventArgs e)
        {
            textControl.Paste();
        }

        private void ContextMenu_Text_Paragraph_Click(object sender, EventArgs e)
        {
            textControl.ParagraphFormatDialog();
        }

        private void ContextMenu_Text_Character_Click(object sender, EventArgs e)
        {
            textControl.FontDialog();
        }

        private void ContextMenu_Text_BulletsAndNumbering_Click(object sender, EventArgs e)
        {
            textControl.ListFormatDialog();
        }
        #endregion

        #region Table context menu
        /// <summary>
        /// Runs as the Table submenu opens. Properties and Split need a table at the caret, and the
        /// Grid Lines check mark mirrors the editor's current setting.
        /// </summary>
        private void mnuTable_Popup(object sender, EventArgs e)
        {
            Table table = textControl.Tables.GetItem();
            this.propertiesToolStripMenuItem.Enabled = (table != null);

            this.gridLinesToolStripMenuItem.Checked = textControl.Tables.GridLines;

            if(table != null)
            {
                this.splitToolStripMenuItem.Enabled = table.CanSplit;
            }
            else
            {
                this.splitToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Inserting a table depends only on whether the editor can add one; column and row inserts
        /// also need a table at the caret and follow its CanAdd flags.
        /// </summary>
        private void mnuTable_Insert_Popup(object sender, EventArgs e)
        {
            this.tableInsertToolStripMenuItem.Enabled = textControl.Tables.CanAdd;

            Table table = textControl.Tables.GetItem();

            if(table == null)
            {
                this.columnToTheLeftToolStripMenuItem.Enabled = false;
                this.columnToTheRightToolStripMenuItem.Enabled = false;
                this.rowAboveToolStripMenuItem.Enabled = false;
                this.rowBelowToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.columnToTheLeftToolStripMenuItem.Enabled = table.Columns.CanAdd;
                this.columnToTheRightToolStripMenuItem.Enabled = table.Columns.CanAdd;
                this.rowAboveToolStripMenuItem.Enabled = table.Rows.CanAdd;
                this.rowBelowToolStripMenuItem.Enabled = table.Rows.CanAdd;
            }
        }

        /// <summary>
        /// With no table at the caret, all three delete items are disabled.
        /// </summary>
        private void mnuTable_Delete_Popup(object sender, EventArgs e)
        {
            Table table = textControl.Tables.GetItem();

            if(table == null)
            {
                this.tableDeleteToolStripMenuItem.Enabled = false;
                this.columnDeleteToolStripMenuItem.Enabled = false;
                this.rowsDeleteToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.tableDeleteToolStripMenuItem.Enabled = table.Columns.CanRemove;
                this.columnDeleteToolStripMenuItem.Enabled = table.Columns.CanRemove;
                this.rowsDeleteToolStripMenuItem.Enabled = table.Rows.CanRemove;
            }
        }

        /// <summary>
        /// Row and cell are looked up only inside a table at the caret; each Select item is enabled
        /// only when its target exists.
        /// </summary>
        private void mnuTable_Select_Popup(object sender, EventArgs e)
        {
            Table table = null;
            TableRow row = null;
            TableCell cell = null;

            table = textControl.Tables.GetItem();
            if(table != null)
            {
                row = table.Rows.GetItem();
                cell = table.Cells.GetItem();
            }
            this.tableSelectToolStripMenuItem1.Enabled = table != null;
            this.rowSelectToolStripMenuItem.Enabled = row != null;
            this.cellSelectToolStripMenuItem.Enabled = cell != null;
        }

        private void rowBelowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Adds one row below the current row of the table at the caret.
            textControl.Tables.GetItem().Rows.Add(TableAddPosition.Below, 1);
        }

        private void tableInsertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog works on the editor assigned to tx before it is shown modally.
            InsertTableDialog tbl = new InsertTableDialog();
            tbl.tx = this.textControl;
            tbl.ShowDialog();
        }

        private void columnToTheLeftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Columns.Add(TableAddPosition.Left);
        }

        private void columnToTheRightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Columns.Add(TableAddPosition.Right);
        }

        private void rowAboveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Adds one row above the current row of the table at the caret.
            textControl.Tables.GetItem().Rows.Add(TableAddPosition.Above, 1);
        }

        private void tableDeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.Remove();
        }

        private void columnDeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Columns.Remove();
        }

        private void rowDeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Rows.Remove();
        }

        private void aboveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Split(TableAddPosition.Above);
        }

        private void belowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Split(TableAddPosition.Below);
        }

        private void tableSelectToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Select();
        }

        private void rowSelectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Rows.GetItem().Select();
        }

        private void cellSelectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Cells.GetItem().Select();
        }

        private void gridLinesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles grid line display for all tables in the editor.
            textControl.Tables.GridLines = !textControl.Tables.GridLines;
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textControl.TableFormatDialog();
        }
        #endregion

        #region Insert menu
        private void imageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TXTextControl.Image image = new TXTextControl.Image();
            // Inserts an image object created without a source file, left aligned and inline.
            textControl.Images.Add(image, TXTextControl.HorizontalAlignment.Left, -1, ImageInsertionMode.Inline);
        }
        #endregion

        #region Styles menu
        private void stylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the editor's formatting styles dialog for the whole document.
            textControl.FormattingStylesDialog();
        }
        #endregion

        private void toolStripButtonDecreseIndent_Click(object sender, EventArgs e)
        {
            // Acts only when the whole selection shares one left indent of at most 10000. The step
            // is (int)(0.5 * 760) = 380, so an indent of 500 becomes 120, while one of 200 drops
            // to 0 instead of going negative.
            if(textControl.Selection.IsCommonValueSelected(ParagraphFormat.Attribute.LeftIndent) && textControl.Selection.ParagraphFormat.LeftIndent <= 10000)
            {
                if(textControl.Selection.ParagraphFormat.LeftIndent >= (int)(0.5 * 760))
                {
                    textControl.Selection.ParagraphFormat.LeftIndent -= (int)(0.5 * 760);
                }
                else
                {
                    textControl.Selection.ParagraphFormat.LeftIndent = 0;
                }
            }
        }

        private void toolStripButtonIncreseIndent_Click(object sender, EventArgs e)
        {
            if(textControl.Selection.IsCommonValueSelected(ParagraphFormat.Attribute.LeftIndent) && textControl.Selection.ParagraphFormat.LeftIndent <= 10000)
            {
                // Same guard as decreasing, adding 380 per click. For example, 9900 becomes 10280,
                // after which the 10000 limit blocks any further increase.
                textControl.Selection.ParagraphFormat.LeftIndent += (int)(0.5 * 760);
            }
        }

        private void toolStripButtonInsertTable_Click(object sender, EventArgs e)
        {
            // Same dialog as the context menu's Insert Table item, bound to this editor.
            InsertTableDialog tbl = new InsertTableDialog();
            tbl.tx = this.textControl;
            tbl.ShowDialog();
        }

        private void toolStripButtonRemoveTable_Click(object sender, EventArgs e)
        {
            textControl.Tables.Remove();
        }

        private void toolStripButtonColumnRight_Click(object sender, EventArgs e)
        {
            // Toolbar buttons repeat the context menu's table commands on the table at the caret.
            textControl.Tables.GetItem().Columns.Add(TableAddPosition.Right);
        }

        private void toolStripButtonInsertRawAbove_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Rows.Add(TableAddPosition.Above, 1);
        }

        private void toolStripButtonInsertRawBelow_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Rows.Add(TableAddPosition.Below, 1);
        }

        private void toolStripButtonInsertColumnLeft_Click(object sender, EventArgs e)
        {
            textControl.Tables.GetItem().Columns.Add(TableAddPosition.Left);
        }

        private void toolStripButtonRemoveRaw_Click(object sender, EventArgs e)
        {
            // Removing a row can change what is under the caret, so the toolbar is refreshed at
            // once instead of waiting for a caret event.
            textControl.Tables.GetItem().Rows.Remove();
            this.UpdateTableToolbar();
        }

        private void toolStripButtonRemoveColumn_Click(object sender, EventArgs e)
        {
            // Refreshed right after the removal for the same reason as after removing a row.
            textControl.Tables.GetItem().Columns.Remove();
            this.UpdateTableToolbar();
        }
    }
}
