/*
 * A modal Windows Forms dialog for editing the .docx file name held in the XmlOptions object given
 * to the constructor. When shown, it copies the name from the options into the text box; OK copies
 * it back before the form closes. The Options>> button opens a menu to reset the options or load
 * and save them as .scannersettings files. After the dialog closes, the caller reads the result
 * through getOptionsXml.
 */
using System;
using System.Windows.Forms;
using DocxScanner.Properties;

namespace DocxScanner
{
	/// <summary>
	/// Options dialog utilized in DOCX Scanner.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class OptionsDialog : Form
    {
        /// <summary>
        /// Holds components such as the context menu, so that Dispose releases them with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel panelHeader;
        private Label labelInfo;
        private PictureBox pictureBoxAlnotix;
        private Label label2;
        private TextBox textBoxFileName;
        private Button buttonBrowse;
        private Button buttonHelp;
        private Button buttonOptions;
        private Button buttonCancel;
        private Button buttonOK;
        private OpenFileDialog openFileDialogDocx;
        private OpenFileDialog openFileDialogOptions;
        private SaveFileDialog saveFileDialogOptions;

        /// <summary>
        /// Options as editable xml. Has methods for loading and saving the options.
        /// </summary>
        private XmlOptions options;

        private ContextMenuStrip contextMenuStripOptions;
        private ToolStripMenuItem defaultToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem loadToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;

        #region Initialize and Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion Initialize and Dispose

        #region Form Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (OptionsDialog));
            panelHeader = new Panel();
            labelInfo = new Label();
            pictureBoxAlnotix = new PictureBox();
            label2 = new Label();
            textBoxFileName = new TextBox();
            buttonBrowse = new Button();
            buttonHelp = new Button();
            buttonOptions = new Button();
            buttonCancel = new Button();
            buttonOK = new Button();
            openFileDialogDocx = new OpenFileDialog();
            openFileDialogOptions = new OpenFileDialog();
            saveFileDialogOptions = new SaveFileDialog();
            contextMenuStripOptions = new ContextMenuStrip(components);
            defaultToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            loadToolStripMenuItem = new ToolStripMenuItem();
            saveToolStripMenuItem = new ToolStripMenuItem();
            panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (pictureBoxAlnotix)).BeginInit();
            contextMenuStripOptions.SuspendLayout();
            SuspendLayout();
            // 
            // panelHeader
            // 
            panelHeader.BackColor = System.Drawing.Color.White;
            panelHeader.Controls.Add(labelInfo);
            panelHeader.Controls.Add(pictureBoxAlnotix);
            panelHeader.Dock = DockStyle.Top;
            panelHeader.Location = new System.Drawing.Point(0, 0);
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new System.Drawing.Size(543, 63);
            panelHeader.TabIndex = 0;
            // 
            // labelInfo
            // 
            labelInfo.AutoSize = true;
            labelInfo.Location = new System.Drawing.Point(74, 9);
            labelInfo.Name = "labelInfo";
            labelInfo.Size = new System.Drawing.Size(308, 17);
            labelInfo.TabIndex = 1;
            labelInfo.Text = "Configure here the options for localizing docx files";
            // 
            // pictureBoxAlnotix
            // 
            pictureBoxAlnotix.Dock = DockStyle.Left;
            pictureBoxAlnotix.Image = Resources.App_icon;
            pictureBoxAlnotix.Location = new System.Drawing.Point(0, 0);
            pictureBoxAlnotix.Name = "pictureBoxAlnotix";
            pictureBoxAlnotix.Size = new System.Drawing.Size(68, 63);
            pictureBoxAlnotix.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxAlnotix.TabIndex = 0;
            pictureBoxAlnotix.TabStop = false;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(14, 86);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(69, 17);
            label2.TabIndex = 1;
            label2.Text = "File name:";
            // 
            // textBoxFileName
            // 
            textBoxFileName.Anchor = ((AnchorStyles)
                                      (((AnchorStyles.Top | AnchorStyles.Left)
                                        | AnchorStyles.Right)));
            textBoxFileName.Location = new System.Drawing.Point(12, 102);
            textBoxFileName.Name = "textBoxFileName";
            textBoxFileName.Size = new System.Drawing.Size(486, 24);
            textBoxFileName.TabIndex = 2;
            // 
            // buttonBrowse
            // 
            buttonBrowse.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
            buttonBrowse.FlatStyle = FlatStyle.Flat;
            buttonBrowse.Location = new System.Drawing.Point(504, 102);
            buttonBrowse.Margin = new Padding(0);
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Size = new System.Drawing.Size(25, 25);
            buttonBrowse.TabIndex = 3;
            buttonBrowse.Text = "...";
            buttonBrowse.UseVisualStyleBackColor = true;
            buttonBrowse.Click += new System.EventHandler(buttonBrowse_Click);
            // 
            // buttonHelp
            // 
            buttonHelp.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonHelp.Location = new System.Drawing.Point(428, 394);
            buttonHelp.Name = "buttonHelp";
            buttonHelp.Size = new System.Drawing.Size(101, 33);
            buttonHelp.TabIndex = 4;
            buttonHelp.Text = "Help";
            buttonHelp.UseVisualStyleBackColor = true;
            buttonHelp.Click += new System.EventHandler(buttonHelp_Click);
            // 
            // buttonOptions
            // 
            buttonOptions.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonOptions.Location = new System.Drawing.Point(321, 394);
            buttonOptions.Name = "buttonOptions";
            buttonOptions.Size = new System.Drawing.Size(101, 33);
            buttonOptions.TabIndex = 5;
            buttonOptions.Text = "Options>>";
            buttonOptions.UseVisualStyleBackColor = true;
            buttonOptions.Click += new System.EventHandler(buttonOptions_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(214, 394);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(101, 33);
            buttonCancel.TabIndex = 6;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(107, 394);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(101, 33);
            buttonOK.TabIndex = 7;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new System.EventHandler(buttonOK_Click);
            // 
            // openFileDialogDocx
            // 
            openFileDialogDocx.Filter = "Docx files (*.docx)|*.docx";
            // 
            // openFileDialogOptions
            // 
            openFileDialogOptions.Filter = "DocxScanner settings (*.scannersettings)|*.scannersettings";
            // 
            // saveFileDialogOptions
            // 
            saveFileDialogOptions.DefaultExt = "scannersettings";
            saveFileDialogOptions.Filter = "DocxScanner settings (*.scannersettings)|*.scannersettings";
            // 
            // contextMenuStripOptions
            // 
            contextMenuStripOptions.Items.AddRange(new ToolStripItem[]
                                                       {
                                                           defaultToolStripMenuItem,
                                                           toolStripMenuItem1,
                                                           loadToolStripMenuItem,
                                                           saveToolStripMenuItem
                                                       });
            contextMenuStripOptions.Name = "contextMenuStripOptions";
            contextMenuStripOptions.Size = new System.Drawing.Size(181, 82);
            // 
            // defaultToolStripMenuItem
            // 
            defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
            defaultToolStripMenuItem.ShortcutKeys = ((Keys) ((Keys.D | Keys.Control)));
            defaultToolStripMenuItem.Size = new System.Drawing.Size(180, 24);
            defaultToolStripMenuItem.Text = "Default";
            defaultToolStripMenuItem.Click += new System.EventHandler(defaultToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(177, 6);
            // 
            // loadToolStripMenuItem
            // 
            loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            loadToolStripMenuItem.ShortcutKeys = ((Keys) ((Keys.L | Keys.Control)));
            loadToolStripMenuItem.Size = new System.Drawing.Size(180, 24);
            loadToolStripMenuItem.Text = "Load...";
            loadToolStripMenuItem.Click += new System.EventHandler(loadToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            saveToolStripMenuItem.ShortcutKeys = ((Keys) ((Keys.S | Keys.Control)));
            saveToolStripMenuItem.Size = new System.Drawing.Size(180, 24);
            saveToolStripMenuItem.Text = "Save...";
            saveToolStripMenuItem.Click += new System.EventHandler(saveToolStripMenuItem_Click);
            // 
            // OptionsDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(543, 439);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOptions);
            Controls.Add(buttonHelp);
            Controls.Add(buttonBrowse);
            Controls.Add(textBoxFileName);
            Controls.Add(label2);
            Controls.Add(panelHeader);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                                           System.Drawing.GraphicsUnit.Point, ((byte) (204)));
            Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            KeyPreview = true;
            Name = "OptionsDialog";
            Text = "DocX Scanner options";
            Shown += new System.EventHandler(OptionsDialog_Shown);
            KeyUp += new KeyEventHandler(OptionsDialog_KeyUp);
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (pictureBoxAlnotix)).EndInit();
            contextMenuStripOptions.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Form Designer generated code

        /// <summary>
        /// InitializeComponent must run first so the controls exist. The options are only read into
        /// them later, on Shown.
        /// </summary>
        public OptionsDialog(XmlOptions xmlOptions)
        {
            InitializeComponent();
            options = xmlOptions;
        }

        #region Methods

        /// <summary>
        /// Gives the options object as a string type.
        /// </summary>
        public string getOptionsXml()
        {
            // After OK this includes the text box's file name. After Cancel it does not, though a
            // Default or Load done earlier still counts.
            return options.getAsString();
        }

        private void loadOptions()
        {
            // Overwrites whatever is typed in the text box.
            textBoxFileName.Text = options.getFileName();
        }

        private void saveOptions()
        {
            // Runs only on OK and before saving to a file. Cancel therefore leaves typed text out
            // of the options.
            options.setFileName(textBoxFileName.Text);
        }

        #endregion Methods

        private void buttonOptions_Click(object sender, EventArgs e)
        {
            // MousePosition is in screen coordinates, which is what this Show overload expects.
            contextMenuStripOptions.Show(MousePosition);
        }


        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // Starts the browse dialog from the current name.
            openFileDialogDocx.FileName = textBoxFileName.Text;
            if (openFileDialogDocx.ShowDialog() == DialogResult.OK)
                textBoxFileName.Text = openFileDialogDocx.FileName;
        }

        #region Maintenance Menu

        private void defaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The default options have no children, which leaves an empty file name.
            options.setAsString("");
            // Refreshes the text box so it shows the now-empty name.
            loadOptions();
        }

        private void loadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialogOptions.ShowDialog() == DialogResult.OK)
            {
                // Replaces the options wholesale, and the next line shows the loaded name.
                options.loadFromFile(openFileDialogOptions.FileName);
                loadOptions();
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (saveFileDialogOptions.ShowDialog() == DialogResult.OK)
            {
                // Writes the typed name into the options first, so the saved file matches what is
                // on screen.
                saveOptions();
                options.saveToFile(saveFileDialogOptions.FileName);
            }
        }

        #endregion Maintenance Menu
        
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            MessageBox.Show("File name: the .docx document to localize. Each language is built into a subfolder, " +
                            "named after the language, beside that document.\n\n" +
                            "Options>>: Default resets the options; Load... and Save... read and write them " +
                            "as .scannersettings files.",
                            "DocX Scanner help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void OptionsDialog_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see F1 even while a child control has focus.
            if (e.KeyCode == Keys.F1) buttonHelp.PerformClick();
        }

        private void OptionsDialog_Shown(object sender, EventArgs e)
        {
            // Fills the text box once the form is displayed.
            loadOptions();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Because buttonOK has DialogResult.OK, the form closes after this handler returns,
            // with the options already updated.
            saveOptions();
        }
    }
}
