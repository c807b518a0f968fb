/*
 * Lets the user view and edit four pricing coefficients kept in the application's user settings,
 * two for the standard period and two for March. On load the form copies each non-empty stored
 * setting into its input box. Validating writes every box back into the settings with commas
 * turned into dots, saves, and closes, while the other button closes without saving. Each box is a
 * text box subclass that accepts only digits, backspace and a single dot, turns Enter into Tab,
 * highlights itself while focused, and warns when it is left empty or holds more than four
 * decimals.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using commun;
 

namespace configuration
{
    public class Coeff : Form
    {
        private IContainer components;
        private Button btAnnuler;
        private Button btValider;
        private GroupBox groupBox2;
        private Label label3;
        private Label label4;
        private GroupBox groupBox1;
        private Label label2;
        private Label label1;
        /// <summary>
        /// The four amount boxes map one-to-one onto the settings CoeffTrans, CoeffGeo,
        /// CoeffTransMars and CoeffGeoMars, whose names they share.
        /// </summary>
        private QUATEVIATextboxMontant CoeffTrans;
        private QUATEVIATextboxMontant CoeffGeo;
        private QUATEVIATextboxMontant CoeffTransMars;
        private QUATEVIATextboxMontant CoeffGeoMars;

        public Coeff()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the form's Load event. An empty stored value leaves the box at its designer
        /// text, which is empty, so a setting that was never filled shows as a blank box.
        /// </summary>
        private void Coeff_Load(object sender, EventArgs e)
        {
            try
            {
                OGestionInterface OInter = new OGestionInterface();
                this.BackColor = OInter.RecupBackGrdCfg();

                if (preface2008.Properties.Settings.Default.CoeffGeo != string.Empty)
                {
                    CoeffGeo.Text = preface2008.Properties.Settings.Default.CoeffGeo;
                }

                if (preface2008.Properties.Settings.Default.CoeffTrans != string.Empty)
                {
                    CoeffTrans.Text = preface2008.Properties.Settings.Default.CoeffTrans;
                }
                if (preface2008.Properties.Settings.Default.CoeffGeoMars != string.Empty)
                {
                    CoeffGeoMars.Text = preface2008.Properties.Settings.Default.CoeffGeoMars;
                }

                if (preface2008.Properties.Settings.Default.CoeffTransMars != string.Empty)
                {
                    CoeffTransMars.Text = preface2008.Properties.Settings.Default.CoeffTransMars;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure surfaces as the application's OException, carrying a loading message
                // followed by the caught exception's message.
                throw new commun.OException("Erreur lors du chargement des paramètres " + Environment.NewLine + ex.Message, ex);
            }
        }

        /// <summary>
        /// Writes all four boxes whatever their content, so an empty box is stored as an empty
        /// string and the next load leaves that box blank.
        /// </summary>
        private void btValider_Click(object sender, EventArgs e)
        {
            try
            {
                // Commas become dots so stored values keep the dot-only form the boxes accept;
                // "1,25" is stored as "1.25".
                preface2008.Properties.Settings.Default.CoeffGeo = CoeffGeo.Text.Replace(",", ".");
                preface2008.Properties.Settings.Default.CoeffTrans = CoeffTrans.Text.Replace(",", ".");
                preface2008.Properties.Settings.Default.CoeffGeoMars = CoeffGeoMars.Text.Replace(",", ".");
                preface2008.Properties.Settings.Default.CoeffTransMars = CoeffTransMars.Text.Replace(",", ".");
                // Save persists the user settings; Close runs only after it returns, so a failing
                // save leaves the dialog open while the exception propagates.
                preface2008.Properties.Settings.Default.Save();
                this.Close();
            }
            catch (System.Exception ex)
            {
                throw new commun.OException("Erreur lors de la validation de la borne geographique pour la tarification DMI " + Environment.NewLine + ex.Message, ex);
            }
        }
        /// <summary>
        /// Closes without touching the settings, discarding any edits.
        /// </summary>
        private void btAnnuler_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btAnnuler = new Button();
            this.btValider = new Button();
            this.groupBox2 = new GroupBox();
            this.CoeffTransMars = new QUATEVIATextboxMontant();
            this.CoeffGeoMars = new QUATEVIATextboxMontant();
            this.label3 = new Label();
            this.label4 = new Label();
            this.groupBox1 = new GroupBox();
            this.CoeffGeo = new QUATEVIATextboxMontant();
            this.CoeffTrans = new QUATEVIATextboxMontant();
            this.label2 = new Label();
            this.label1 = new Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btAnnuler
            // 
            this.btAnnuler.Font = new Font("Microsoft Sans Serif", 11.25F);
            this.btAnnuler.Location = new Point(95, 281);
            this.btAnnuler.Name = "btAnnuler";
            this.btAnnuler.Size = new Size(75, 23);
            this.btAnnuler.TabIndex = 6;
            this.btAnnuler.Text = "";
            this.btAnnuler.UseVisualStyleBackColor = true;
            this.btAnnuler.Click += new EventHandler(this.btAnnuler_Click);
            // 
            // btValider
            // 
            this.btValider.Font = new Font("Microsoft Sans Serif", 11.25F);
            this.btValider.Location = new Point(241, 281);
            this.btValider.Name = "btValider";
            this.btValider.Size = new Size(75, 23);
            this.btValider.TabIndex = 7;
            this.btValider.Text = "";
            this.btValider.UseVisualStyleBackColor = true;
            this.btValider.Click += new EventHandler(this.btValider_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.CoeffTransMars);
            this.groupBox2.Controls.Add(this.CoeffGeoMars);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new Point(30, 149);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(361, 113);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "";
            // 
            // CoeffTransMars
            // 
            this.CoeffTransMars.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.CoeffTransMars.Location = new Point(188, 72);
            this.CoeffTransMars.Name = "CoeffTransMars";
            this.CoeffTransMars.Size = new Size(100, 20);
            this.CoeffTransMars.TabIndex = 5;
            this.CoeffTransMars.Text = "";
            // 
            // CoeffGeoMars
            // 
            this.CoeffGeoMars.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.CoeffGeoMars.Location = new Point(188, 28);
            this.CoeffGeoMars.Name = "CoeffGeoMars";
            this.CoeffGeoMars.Size = new Size(100, 20);
            this.CoeffGeoMars.TabIndex = 4;
            this.CoeffGeoMars.Text = "";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(55, 79);
            this.label3.Name = "label3";
            this.label3.Size = new Size(121, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(55, 35);
            this.label4.Name = "label4";
            this.label4.Size = new Size(127, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CoeffGeo);
            this.groupBox1.Controls.Add(this.CoeffTrans);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new Point(30, 30);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(361, 113);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "";
            // 
            // CoeffGeo
            // 
            this.CoeffGeo.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.CoeffGeo.Location = new Point(188, 32);
            this.CoeffGeo.Name = "CoeffGeo";
            this.CoeffGeo.Size = new Size(100, 20);
            this.CoeffGeo.TabIndex = 1;
            this.CoeffGeo.Text = "";
            // 
            // CoeffTrans
            // 
            this.CoeffTrans.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.CoeffTrans.Location = new Point(188, 72);
            this.CoeffTrans.Name = "CoeffTrans";
            this.CoeffTrans.Size = new Size(100, 20);
            this.CoeffTrans.TabIndex = 2;
            this.CoeffTrans.Text = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(55, 79);
            this.label2.Name = "label2";
            this.label2.Size = new Size(121, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(55, 35);
            this.label1.Name = "label1";
            this.label1.Size = new Size(127, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "";
            // 
            // Coeff
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(429, 332);
            this.Controls.Add(this.btAnnuler);
            this.Controls.Add(this.btValider);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximumSize = new Size(437, 359);
            this.MinimumSize = new Size(437, 359);
            this.Name = "Coeff";
            this.Text = "";
            this.Load += new EventHandler(this.Coeff_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }

    public class QUATEVIATextboxMontant : TextBox
    {
        /// <summary>
        /// Maximum number of digits allowed after the dot; fixed at 4 by the constructor and used
        /// by both warning checks.
        /// </summary>
        int _ApresVirgule;

        /// <summary>
        /// The font, location and size set here are only defaults; the dialog's InitializeComponent
        /// overrides them for each box.
        /// </summary>
        public QUATEVIATextboxMontant()
        {
            _ApresVirgule = 4;
            this.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(72, 336);
            this.Size = new Size(24, 20);
            this.Leave += new EventHandler(QUATEVIATextboxMontant_Leave);
            this.Validating += new CancelEventHandler(QUATEVIATextboxMontant_Validating);
            this.Enter += new EventHandler(QUATEVIATextboxMontant_Enter);
            this.KeyPress += new KeyPressEventHandler(QUATEVIATextboxMontant_KeyPress);
            this.KeyDown += new KeyEventHandler(QUATEVIATextboxMontant_KeyDown);
  
        }
        /// <summary>
        /// Filters characters before they reach the text; setting Handled discards the key.
        /// </summary>
        public void QUATEVIATextboxMontant_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ',')
            {
                if (this.Text.IndexOf(".") > 0 || this.Text == "")
                {
                    e.Handled = true;
                }
            }

            // A dot is refused when the box is empty or already holds a dot, wherever it stands:
            // with "1.5" or ".5", a second dot is dropped. The test looks at the whole text, not
            // at the caret position.
            if (e.KeyChar == '.')
            {
                if (this.Text.IndexOf(".") >= 0 || this.Text == "")
                {
                    e.Handled = true;
                }
            }

            // only allow function keys, numeric keys and decimal separator keys.
            if (!Char.IsDigit(e.KeyChar) && (e.KeyChar != '\b' && e.KeyChar != '.'))
            {
                e.Handled = true;
            }
            // Enter has already been discarded by the filter above; it is replayed as Tab so focus
            // moves to the next control, which raises Leave and Validating on this box.
            if (e.KeyChar == '\r')
            {
                SendKeys.Send("{tab}");
            }
        }
      
        /// <summary>
        /// The Aqua background marks the focused box; Leave sets Color.Empty, which restores the
        /// default color.
        /// </summary>
        private void QUATEVIATextboxMontant_Enter(object sender, EventArgs e)
        {
            this.BackColor = Color.Aqua;
        }

        private void QUATEVIATextboxMontant_Leave(object sender, EventArgs e)
        {
            this.BackColor = Color.Empty;
        }

        /// <summary>
        /// Runs when focus leaves the box. deci holds _ApresVirgule zeros ("0000") and is only used
        /// to build the sample format in the message.
        /// </summary>
        private void QUATEVIATextboxMontant_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                string deci = "";
                for (int i = 0; i < _ApresVirgule; i++)
                {
                    deci += "0";
                }
                if (this.Text == "")
                {
                    MessageBox.Show("La valeur du montant ne peut etre vide" + Environment.NewLine + "Le montant doit etre de la forme 0.0" + deci, "CMPP", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.Select();
                }
                else
                {
                    // Everything after the first dot is counted: for "1.23456", nom is 1, the
                    // substring starts at 2 with length 7-1-1=5, and 5 > 4 triggers the warning.
                    // With no dot, nom is -1 and no limit applies.
                    int nom = this.Text.IndexOf(".");

                    if (nom != -1 && (this.Text.Substring(nom + 1, this.Text.Length - 1 - nom)).Length > _ApresVirgule)
                    {
                        MessageBox.Show("La valeur du montant doit avoir au maximum " + _ApresVirgule + " decimales" + Environment.NewLine + "Le montant doit etre de la forme 0.0" + deci, "CMPP", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.Select();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Repeats the Validating checks whenever a key is pressed with Ctrl held, so the same
        /// warnings can appear without focus leaving the box.
        /// </summary>
        private void QUATEVIATextboxMontant_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control == true)
                {
                    string deci = "";
                    for (int i = 0; i < _ApresVirgule; i++)
                    {
                        deci += "0";
                    }
                    if (this.Text == "")
                    {
                        MessageBox.Show("La valeur du montant ne peut etre vide" + Environment.NewLine + "Le montant doit etre de la forme 0.0" + deci, "CMPP", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.Select();
                    }
                    else
                    {
                        int nom = this.Text.IndexOf(".");

                        if (nom != -1 && (this.Text.Substring(nom + 1, this.Text.Length - 1 - nom)).Length > _ApresVirgule)
                        {
                            MessageBox.Show("La valeur du montant doit avoir au maximum " + _ApresVirgule + " decimales" + Environment.NewLine + "Le montant doit etre de la forme 0.0" + deci, "CMPP", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            this.Select();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        
    }
}
