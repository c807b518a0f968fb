/*
 * Folder settings dialog (menu Paramétrage > Paramétrage des dossiers, and at start while the
 * AffichParam setting is on). It hosts the ucParamRep control, which checks and saves the working
 * folder and then calls ParamRepertoire.MethodeDelegEnregistrer: this dialog sets that delegate to
 * Enregistrer, which turns AffichParam off (the folder settings are no longer asked at start),
 * saves the settings and closes the dialog. Closing it any other way changes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.Commun.ParametrageRepertoire;

namespace configuration
{
    public class OParamOpt : Form
    {
        private ucParamRep ucParamRep1;
        private OConfig CnfCurr;

        public OParamOpt()
        {
            InitializeComponent();
            ParamRepertoire.MethodeDelegEnregistrer = new ParamRepertoire.DelegEnregistrer(Enregistrer);
        }

        public OConfig OCnf
        {
            get { return CnfCurr; }
            set { CnfCurr = value; }
        }

        /// <summary>
        /// Appelée par ucParamRep après l'enregistrement des répertoires : fermer la fenêtre de paramétrage.
        /// </summary>
        private void Enregistrer()
        {
            preface2008.Properties.Settings.Default.AffichParam = false;
            preface2008.Properties.Settings.Default.Save();
            this.Close();
        }

        private void OParamOpt_Load(object sender, EventArgs e)
        {
            OGestionInterface OInter = new OGestionInterface();
            this.BackColor = OInter.RecupBackGrdCfg();
        }

        private void InitializeComponent()
        {
            this.ucParamRep1 = new ucParamRep();
            this.SuspendLayout();
            // 
            // ucParamRep1
            // 
            this.ucParamRep1.Dock = DockStyle.Fill;
            this.ucParamRep1.Location = new Point(12, 12);
            this.ucParamRep1.Name = "ucParamRep1";
            this.ucParamRep1.Size = new Size(626, 83);
            this.ucParamRep1.TabIndex = 0;
            // 
            // OParamOpt
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(650, 107);
            this.Controls.Add(this.ucParamRep1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OParamOpt";
            this.Padding = new Padding(12);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Paramétrage des dossiers";
            this.Load += new EventHandler(this.OParamOpt_Load);
            this.ResumeLayout(false);
        }
    }
}
