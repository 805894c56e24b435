/*
 * Checks a typed PIN against the value read from LocalStorage and closes with DialogResult.OK on a
 * match; on a mismatch it shows the invalid-PIN label, which the timer hides after POPUP_TIMEOUT.
 * Two picture boxes act as OK and Cancel buttons. Shared mouse handlers swap their images from
 * lists stored in each box's Tag. Enter and Escape in the text box reach the same click handlers.
 * Closing this form by any path also closes the overlay form given to the constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JalriBex.Browser.Properties;
using JalriBex.Consts;

namespace JalriBex.Browser.Forms
{
    public partial class PINForm : Form
    {
        /// <summary>
        /// Image order is the state index the mouse handlers rely on: 0 idle, 1 hover, 2 pressed.
        /// </summary>
        private ArrayList listOK;
        private ArrayList listCancel;
        /// <summary>
        /// Closed in PINForm_FormClosing, so it must be non-null.
        /// </summary>
        private Form Overlay;

        public PINForm(Form overlayForm)
        {
            InitializeComponent();

            // Replaces the designer's 1700 ms interval.
            timerLabel.Interval = Misc.POPUP_TIMEOUT;
            labelCaption.BackColor =  Color.FromArgb(238, 237, 223);
            labelCaption.ForeColor = Color.FromArgb(146, 145, 130);
            labelWrong.BackColor = labelCaption.BackColor;
            labelWrong.ForeColor = Color.FromArgb(255, 98, 98);
            txtBox_PIN.ForeColor = Color.FromArgb(50, 50, 50);
            txtBox_PIN.PasswordChar = '∗';
            TransparencyKey = Color.FromArgb(224, 37, 37);
            
            listOK = new ArrayList();
            listOK.Add(Resources.Batton_OK_passiv);
            listOK.Add(Resources.Batton_OK_navedenie);
            listOK.Add(Resources.Batton_OK_nazhatie);
            listCancel = new ArrayList();
            listCancel.Add(Resources.Batton_Cancel_passiv);
            listCancel.Add(Resources.Batton_Cancel_navedenie);
            listCancel.Add(Resources.Batton_Cancel_nazhatie);
            // Tag ties each box to its own list, so one set of handlers serves both buttons.
            picBox_OK.Tag = listOK;
            picBox_Cancel.Tag = listCancel;
            Overlay = overlayForm;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string pinCode = LocalStorage.ReadData(Consts.LocalStorage.PIN_CODE);

            // If the stored value is null, CompareTo returns 1 and no input matches.
            if (txtBox_PIN.Text.CompareTo(pinCode) == 0)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                this.labelWrong.Show();
                this.timerLabel.Start();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void timerLabel_Tick(object sender, EventArgs e)
        {
            // The handler stops the timer itself, so each wrong attempt hides the label once.
            this.BeginInvoke((Action)(() =>
            {
                this.labelWrong.Hide();
                this.timerLabel.Stop();
            }));
        }

        private void button_MouseEnter(object sender, EventArgs e)
        {
            PictureBox button = sender as PictureBox;
            button.BackgroundImage = (button.Tag as ArrayList)[1] as Bitmap;
        }
        private void button_MouseLeave(object sender, EventArgs e)
        {
            PictureBox button = sender as PictureBox;
            button.BackgroundImage = (button.Tag as ArrayList)[0] as Bitmap;
        }
        private void button_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox button = sender as PictureBox;
            button.BackgroundImage = (button.Tag as ArrayList)[2] as Bitmap;
        }
        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            PictureBox button = sender as PictureBox;
            // Returns to the hover image, since the pointer is still over the button.
            button.BackgroundImage = (button.Tag as ArrayList)[1] as Bitmap;
        }

        private void txtBox_PIN_KeyUp(object sender, KeyEventArgs e)
        {
            // The click handlers ignore sender and args, so passing null is harmless.
            if (e.KeyCode == Keys.Return)
                btnOK_Click(null, null);
            if (e.KeyCode == Keys.Escape)
                btnCancel_Click(null, null);
        }

        private void PINForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Overlay.Close();
        }
    }
}
