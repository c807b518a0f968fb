/*
 * "A propos" window (menu ? > A propos): the product name and version of the program, and the
 * application and ePop signatures that ClassPp sets before showing it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace configuration
{
    /// <summary>
    /// About box whose labels are filled at load time from the two signature properties, so both
    /// must be set before the window is shown; a value set afterwards is not displayed.
    /// </summary>
    public class frmAPropos : Form
    {
        private Label lblProduit;
        private Label lblVersion;
        private Label lblSignatureApplication;
        private Label lblSignatureEPop;
        private Button btnOK;

        public frmAPropos()
        {
            InitializeComponent();
        }

        public string SignatureApplication { get; set; }

        public string SignatureEPop { get; set; }

        private void frmAPropos_Load(object sender, EventArgs e)
        {
            OGestionInterface OInter = new OGestionInterface();
            // The background colour is the one returned by OGestionInterface.RecupBackGrdCfg.
            this.BackColor = OInter.RecupBackGrdCfg();

            lblProduit.Text = Application.ProductName;
            lblVersion.Text = "Version " + Application.ProductVersion;
            // A null signature shows as the label prefix alone, since string concatenation treats
            // null as empty.
            lblSignatureApplication.Text = "Signature de l'application : " + SignatureApplication;
            lblSignatureEPop.Text = "Signature ePop : " + SignatureEPop;
        }

        private void InitializeComponent()
        {
            this.lblProduit = new Label();
            this.lblVersion = new Label();
            this.lblSignatureApplication = new Label();
            this.lblSignatureEPop = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // lblProduit
            // 
            this.lblProduit.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblProduit.Location = new Point(12, 15);
            this.lblProduit.Name = "lblProduit";
            this.lblProduit.Size = new Size(400, 22);
            this.lblProduit.TabIndex = 0;
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new Point(12, 45);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(400, 18);
            this.lblVersion.TabIndex = 1;
            // 
            // lblSignatureApplication
            // 
            this.lblSignatureApplication.Location = new Point(12, 75);
            this.lblSignatureApplication.Name = "lblSignatureApplication";
            this.lblSignatureApplication.Size = new Size(400, 18);
            this.lblSignatureApplication.TabIndex = 2;
            // 
            // lblSignatureEPop
            // 
            this.lblSignatureEPop.Location = new Point(12, 100);
            this.lblSignatureEPop.Name = "lblSignatureEPop";
            this.lblSignatureEPop.Size = new Size(400, 18);
            this.lblSignatureEPop.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(337, 132);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // frmAPropos
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(424, 167);
            this.Controls.Add(this.lblProduit);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblSignatureApplication);
            this.Controls.Add(this.lblSignatureEPop);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAPropos";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "A propos";
            this.Load += new EventHandler(this.frmAPropos_Load);
            this.ResumeLayout(false);
        }
    }
}
