/*
 * General report window (menu Visualisation > Rapport général, and after each run). ViewLog reads
 * the Rapport.xml written by OLog.GenereLog and shows, for each LOG, its NOM as a heading and its
 * CONT text in a read-only box, then each FICERR as a link (text: its name attribute) that opens
 * the file named in its content. GenereLog writes the file with Encoding.Default whatever encoding
 * its header declares, so the file is read back with that same encoding.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace preface2008.traitement.rapport
{
    /// <summary>
    /// Report viewer whose content is built at run time: ViewLog stacks one block per LOG node in
    /// the scrolling panel, each block placed below the previous one by a running top offset.
    /// </summary>
    public class OFrmLog : Form
    {
        private Panel pnlRapport;
        private Panel pnlBas;
        private Button btnFermer;

        public OFrmLog(string sTitre)
        {
            InitializeComponent();
            this.Text = sTitre;
        }

        /// <summary>
        /// Affiche le rapport XML généré par OLog.GenereLog.
        /// </summary>
        /// <param name="sFicXML">chemin du fichier Rapport.xml</param>
        public void ViewLog(string sFicXML)
        {
            // Loading through a reader with a fixed encoding means the encoding declared in the
            // XML header is not used to decode the file; loading from the path would follow the
            // header instead.
            XmlDocument oXml = new XmlDocument();
            using (StreamReader srXml = new StreamReader(sFicXML, System.Text.Encoding.Default))
            {
                oXml.Load(srXml);
            }

            int iHaut = 10;
            // The 30 pixels cover the 10 pixel left margin plus space on the right; controls are
            // anchored left and right, so they follow later resizes of the panel.
            int iLarg = pnlRapport.ClientSize.Width - 30;
            foreach (XmlNode oLog in oXml.SelectNodes("/RAPPORT/LOG"))
            {
                Label lblNom = new Label();
                lblNom.Font = new Font(this.Font, FontStyle.Bold);
                lblNom.Location = new Point(10, iHaut);
                lblNom.Size = new Size(iLarg, 18);
                lblNom.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // ViewLog expects NOM and CONT in every LOG: without one, SelectSingleNode returns
                // null and reading InnerText throws.
                lblNom.Text = oLog.SelectSingleNode("NOM").InnerText;
                pnlRapport.Controls.Add(lblNom);
                iHaut += 22;

                string[] lstLignes = oLog.SelectSingleNode("CONT").InnerText.Trim('\r', '\n').Split('\n');
                TextBox txtCont = new TextBox();
                txtCont.Multiline = true;
                txtCont.ReadOnly = true;
                txtCont.ScrollBars = ScrollBars.Both;
                txtCont.WordWrap = false;
                txtCont.Location = new Point(10, iHaut);
                // Height grows with the line count but stops at 12 lines: 3 lines give 3*15+25 =
                // 70 pixels, 20 lines give 12*15+25 = 205, and the scrollbars show the rest.
                txtCont.Size = new Size(iLarg, Math.Min(lstLignes.Length, 12) * 15 + 25);
                txtCont.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                txtCont.Lines = lstLignes;
                pnlRapport.Controls.Add(txtCont);
                iHaut += txtCont.Height + 5;

                foreach (XmlNode oFicErr in oLog.SelectNodes("FICERR"))
                {
                    LinkLabel lnkFicErr = new LinkLabel();
                    lnkFicErr.AutoSize = true;
                    lnkFicErr.Location = new Point(10, iHaut);
                    // Each FICERR needs a name attribute; the path in the node text travels in Tag
                    // to the click handler.
                    lnkFicErr.Text = oFicErr.Attributes["name"].Value;
                    lnkFicErr.Tag = oFicErr.InnerText;
                    lnkFicErr.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkFicErr_LinkClicked);
                    pnlRapport.Controls.Add(lnkFicErr);
                    iHaut += 20;
                }
                // An extra 15 pixels separate one LOG block from the next.
                iHaut += 15;
            }
        }

        /// <summary>
        /// Ouvre le fichier du lien.
        /// </summary>
        private void lnkFicErr_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string sFic = (string)((LinkLabel)sender).Tag;
            try
            {
                // An empty, null or missing path gives the information message instead of a launch
                // attempt; errors raised by the launch itself are shown by the catch.
                if (File.Exists(sFic))
                {
                    commun.ODocument.Ouvrir(sFic);
                    return;
                }
                MessageBox.Show("Ce fichier n'a pas été généré ou n'existe pas", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (System.Exception excep)
            {
                MessageBox.Show(excep.Message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void InitializeComponent()
        {
            this.pnlRapport = new Panel();
            this.pnlBas = new Panel();
            this.btnFermer = new Button();
            this.pnlBas.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlRapport
            // 
            this.pnlRapport.AutoScroll = true;
            this.pnlRapport.BackColor = Color.White;
            this.pnlRapport.Dock = DockStyle.Fill;
            this.pnlRapport.Name = "pnlRapport";
            this.pnlRapport.TabIndex = 1;
            // 
            // pnlBas
            // 
            this.pnlBas.Controls.Add(this.btnFermer);
            this.pnlBas.Dock = DockStyle.Bottom;
            this.pnlBas.Name = "pnlBas";
            this.pnlBas.Size = new Size(700, 40);
            this.pnlBas.TabIndex = 0;
            // 
            // btnFermer
            // 
            this.btnFermer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnFermer.DialogResult = DialogResult.OK;
            this.btnFermer.Location = new Point(613, 9);
            this.btnFermer.Name = "btnFermer";
            this.btnFermer.Size = new Size(75, 23);
            this.btnFermer.TabIndex = 0;
            this.btnFermer.Text = "Fermer";
            this.btnFermer.UseVisualStyleBackColor = true;
            // 
            // OFrmLog
            // 
            this.AcceptButton = this.btnFermer;
            this.CancelButton = this.btnFermer;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(700, 560);
            this.Controls.Add(this.pnlRapport);
            this.Controls.Add(this.pnlBas);
            this.Name = "OFrmLog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.pnlBas.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
