namespace IXTADOR.AM.GUI.Documentation.Preferences
{
  partial class PreferencesControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
      this.groupBoxGallerySettings = new System.Windows.Forms.GroupBox();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.textBoxGalleryFolderPath = new System.Windows.Forms.TextBox();
      this.labelGalleryFolderPath = new System.Windows.Forms.Label();
      this.buttonSetDefault = new System.Windows.Forms.Button();
      this.groupBoxGallerySettings.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxGallerySettings
      // 
      this.groupBoxGallerySettings.Controls.Add(this.buttonSetDefault);
      this.groupBoxGallerySettings.Controls.Add(this.buttonBrowse);
      this.groupBoxGallerySettings.Controls.Add(this.textBoxGalleryFolderPath);
      this.groupBoxGallerySettings.Controls.Add(this.labelGalleryFolderPath);
      this.groupBoxGallerySettings.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBoxGallerySettings.Location = new System.Drawing.Point(0, 0);
      this.groupBoxGallerySettings.Name = "groupBoxGallerySettings";
      this.groupBoxGallerySettings.Size = new System.Drawing.Size(435, 226);
      this.groupBoxGallerySettings.TabIndex = 0;
      this.groupBoxGallerySettings.TabStop = false;
      this.groupBoxGallerySettings.Text = "Parts Library Settings";
      // 
      // buttonBrowse
      // 
      this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonBrowse.Location = new System.Drawing.Point(342, 30);
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.Size = new System.Drawing.Size(87, 23);
      this.buttonBrowse.TabIndex = 2;
      this.buttonBrowse.Text = "Browse...";
      this.buttonBrowse.UseVisualStyleBackColor = true;
      this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
      // 
      // textBoxGalleryFolderPath
      // 
      this.textBoxGalleryFolderPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxGalleryFolderPath.Location = new System.Drawing.Point(9, 32);
      this.textBoxGalleryFolderPath.Name = "textBoxGalleryFolderPath";
      this.textBoxGalleryFolderPath.Size = new System.Drawing.Size(327, 20);
      this.textBoxGalleryFolderPath.TabIndex = 1;
      // 
      // labelGalleryFolderPath
      // 
      this.labelGalleryFolderPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelGalleryFolderPath.AutoSize = true;
      this.labelGalleryFolderPath.Location = new System.Drawing.Point(6, 16);
      this.labelGalleryFolderPath.Name = "labelGalleryFolderPath";
      this.labelGalleryFolderPath.Size = new System.Drawing.Size(144, 13);
      this.labelGalleryFolderPath.TabIndex = 0;
      this.labelGalleryFolderPath.Text = "Parts Library Folder Location:";
      // 
      // buttonSetDefault
      // 
      this.buttonSetDefault.Location = new System.Drawing.Point(9, 58);
      this.buttonSetDefault.Name = "buttonSetDefault";
      this.buttonSetDefault.Size = new System.Drawing.Size(87, 23);
      this.buttonSetDefault.TabIndex = 3;
      this.buttonSetDefault.Text = "Set Default";
      this.buttonSetDefault.UseVisualStyleBackColor = true;
      this.buttonSetDefault.Click += new System.EventHandler(this.buttonSetDefault_Click);
      // 
      // PreferencesControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBoxGallerySettings);
      this.Name = "PreferencesControl";
      this.Size = new System.Drawing.Size(435, 226);
      this.groupBoxGallerySettings.ResumeLayout(false);
      this.groupBoxGallerySettings.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox groupBoxGallerySettings;
    private System.Windows.Forms.Button buttonBrowse;
    private System.Windows.Forms.TextBox textBoxGalleryFolderPath;
    private System.Windows.Forms.Label labelGalleryFolderPath;
    private System.Windows.Forms.Button buttonSetDefault;
  }
}
