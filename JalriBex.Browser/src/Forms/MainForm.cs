/*
 * Provides the browser's window frame: a top bar with back, home and mode picture-box buttons, a
 * centred title with a loader icon to its left and a blocked-resource icon to its right, and a
 * panel whose handle creation and resizing are passed on as renderer events. The public methods
 * queue their UI work with BeginInvoke, so they return without waiting for it to run. Button
 * clicks raise the FormActionHandler events, and in child mode the mode button first shows a PIN
 * dialog over a dimmed overlay. Layout changes end in realignIndicators, which recentres the title
 * and places the two icons against its edges.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JalriBex.Browser.Instance;
using JalriBex.Browser;
using JalriBex.Browser.Properties;
using JalriBex.Consts;

namespace JalriBex.Browser.Forms
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Offset of the current mode's three images in imgList_MODE, following the designer keys:
        /// 0 selects the KIDSmode passive, hover and pressed images, and 3 selects the PARENTSmode
        /// ones.
        /// </summary>
        private int imageMODE_base_index;
        /// <summary>
        /// Set once from the command line and read on every mode-button click to choose between
        /// switching straight away and asking for a PIN.
        /// </summary>
        private readonly bool isChildMode;

        public MainForm(CommandLine cmdLine)
        {
            InitializeComponent();

            // Goes through the Text override, so the caption is just the fixed prefix.
            Text = "";
            // Replaces the designer's 75 ms interval; the timer's first tick hides alerterBox, so
            // this is how long the blocked-resource icon stays visible.
            timerBlocked.Interval = Misc.POPUP_TIMEOUT;
            titleLabel.ForeColor = Color.FromArgb(72,73,74);

            isChildMode = cmdLine.isChildMode;

            if (cmdLine.NoWindowBorder)
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.WindowState = FormWindowState.Maximized;
            }

            // Buttons start on their passive image, index 0 of their own list.
            picBox_BACK.Image = imgList_BACK.Images[0];
            picBox_HOME.Image = imgList_HOME.Images[0];
            
            if (isChildMode)
            {
                this.imageMODE_base_index = 3;
            }
            else
            {
                this.imageMODE_base_index = 0;
            }

            picBox_MODE.Image = imgList_MODE.Images[this.imageMODE_base_index];

            // The shared mouse handlers cast Tag back to ImageList to pick each image, so every
            // button wired to them needs its list stored here.
            this.picBox_BACK.Tag = this.imgList_BACK;
            this.picBox_HOME.Tag = this.imgList_HOME;
            this.picBox_MODE.Tag = this.imgList_MODE;

            // Lays out the title and indicators for the initial client size before the form is
            // shown.
            realignIndicators();
        }

        // Events
        public event EventHandler RendererContextCreated;
        public event EventHandler RendererContextResize;

        public event FormActionHandler BrowserGoHomePage;
        public event FormActionHandler BrowserGoBack;
        public event FormActionHandler BrowserGoChildMode;
        public event FormActionHandler BrowserGoParentMode;


        // Overrides
        public override string Text { 
            get
            {
                return base.Text;
            }
            set
            {
                // The prefix is always kept, and an empty value drops the separator: "News" gives
                // "TelnoTro (beta version) - News" and "" gives only the prefix.
                base.Text = "TelnoTro (beta version)" + (value == "" ? "" : " - ") +  value;
            }
        }


        // Control events
        private void MainForm_Resize(object sender, EventArgs e)
        {
            realignIndicators();
        }

        private void browserPanel_HandleCreated(object sender, EventArgs e)
        {
            // Passes the panel on as sender; does nothing if there are no subscribers.
            if (RendererContextCreated != null)
                RendererContextCreated(sender, e);
        }

        private void browserPanel_Resize(object sender, EventArgs e)
        {
            if (RendererContextResize != null)
                RendererContextResize(sender, e);
        }


        // Public methods
        public void homeCaptionChanged(string caption)
        {
            Action<string> onCaption = (title) =>
            {
                titleLabel.Text = title;
                // A null Tag marks the title as a fixed home caption, so startNavigation stops
                // overwriting it. The designer starts Tag at "0", so until this runs every
                // navigation label replaces the title.
                titleLabel.Tag = null;
                realignIndicators();
            };
            // Queues the update on the form's UI thread and returns at once.
            BeginInvoke(onCaption, caption);
        }

        public void titleChanged(string newTitle)
        {
            Action<string> onHomePage = (title) =>
            {
                Text = title;
            };
            BeginInvoke(onHomePage, newTitle);
        }

        public void startNavigation(string newLabel)
        {
            Action<string> onNewLabel = (caption) =>
            {
                // For example, after homeCaptionChanged("Home"), startNavigation("News") keeps
                // "Home" and only realigns.
                if (titleLabel.Tag == null)
                    titleLabel.Text = caption;
                realignIndicators();
            };
            BeginInvoke(onNewLabel, newLabel);
        }

        public void showLoader()
        {
            Action onShow = () =>
            {
                loaderBox.Show();
                loaderBox.Invalidate();
            };
            BeginInvoke(onShow);
         }
        
        public void hideLoader()
        {
            Action onHide = () =>
            {
                loaderBox.Hide();
                loaderBox.Invalidate();
            };
            BeginInvoke(onHide);
        }

        private void doReset()
        {
            Action onReset = () =>
            {
                // Turns the mode button back on after btChangeMode_Click has disabled it.
                picBox_MODE.Enabled = true;
            };
            
            BeginInvoke(onReset);
        }

        public void afterUserLoggedIn()
        {
            Action onLoggedIn = () =>
            {
                // The designer creates the mode button disabled, so it first becomes usable here.
                picBox_MODE.Enabled = true;
                
                // Expand window after login
                this.WindowState = FormWindowState.Maximized;
            };

            BeginInvoke(onLoggedIn);
        }

        public void blockedResource(string resorce)
        {
            Action onBlocked = () =>
            {
                alerterBox.Show();
                timerBlocked.Start();
            };

            BeginInvoke(onBlocked);
        }

        // Handlers
        private void btHome_Click(object sender, EventArgs e)
        {
            if (BrowserGoHomePage != null)
                BrowserGoHomePage();
        }

        private void btChangeMode_Click(object sender, EventArgs e)
        {
            if (!isChildMode)
            {
                // Stays disabled until doReset or afterUserLoggedIn turns it on again.
                picBox_MODE.Enabled = false;
                
                if (BrowserGoChildMode != null)
                {
                    BrowserGoChildMode();
                }
            }
            else
            {
                // The overlay is shown without blocking, the PIN dialog then blocks, and
                // BrowserGoParentMode is raised only when the dialog returns OK.
                Form overlay = new OverlayForm();
                overlay.Location = new Point(5, 5);
                overlay.Size = this.Size;

                overlay.Show();

                Form pin = new PINForm(overlay);

                if (pin.ShowDialog() == DialogResult.OK)
                {
                    if (BrowserGoParentMode != null)
                    {
                        BrowserGoParentMode();
                    }
                }

                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here whatever the result.
                pin.Dispose();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            if (BrowserGoBack != null)
                BrowserGoBack();
        }

        private void button_MouseEnter(object sender, EventArgs e)
        {
            PictureBox btn = (sender as PictureBox);
            int baseidx = 0;

            if (sender == picBox_MODE)
            {
                baseidx = imageMODE_base_index;
            }

            // Every list is laid out as base+0 passive, base+1 hover and base+2 pressed; only the
            // mode button has a base other than 0.
            btn.Image = (btn.Tag as ImageList).Images[baseidx + 1]; // navedenyje
        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
            PictureBox btn = (sender as PictureBox);
            int baseidx = 0;

            if (sender == picBox_MODE)
            {
                baseidx = imageMODE_base_index;
            }

            btn.Image = (btn.Tag as ImageList).Images[baseidx]; // passive
        }

        private void button_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox btn = (sender as PictureBox);
            int baseidx = 0;

            if (sender == picBox_MODE)
            {
                baseidx = imageMODE_base_index;
            }

            btn.Image = (btn.Tag as ImageList).Images[baseidx + 2]; // Nazhatyje
        }

        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            PictureBox btn = (sender as PictureBox);
            int baseidx = 0;
            int shift = 0;

            if (sender == picBox_MODE)
            {
                baseidx = imageMODE_base_index;
            }

            // A release outside the button's bounds goes back to the passive image, and one inside
            // goes to hover. For example, with base 3 the mode button gets index 4 inside and 3
            // outside.
            if (e.Location.X < 0 ||
                e.Location.Y < 0 ||
                e.Location.X > btn.Size.Width ||
                e.Location.Y > btn.Size.Height)
            {
                shift = -1;
            }

            btn.Image = (btn.Tag as ImageList).Images[baseidx + shift + 1];
        }

        private void timerBlocked_Tick(object sender, EventArgs e)
        {
            // The tick already runs on the UI thread, so this only queues the hide and stop. After
            // one tick the icon is hidden and the timer no longer fires.
            Action onTimerStop = () =>
            {
                alerterBox.Hide();
                timerBlocked.Stop();
            };

            BeginInvoke(onTimerStop);
        }

        // Private methods
        private void realignIndicators()
        {
            this.titleLabel.Hide();

            // Width left for the title after the three buttons, the back button's margin and both
            // indicators. At a client width of 784 this is 784 − (37+7) − 37 − 37 − 42 − 60 = 564.
            int maxTitleWidth = this.ClientSize.Width - (picBox_BACK.Width + picBox_BACK.Left) - (picBox_HOME.Width) - (picBox_MODE.Width) - loaderBox.Width - alerterBox.Width;
            this.titleLabel.MaximumSize = new Size(maxTitleWidth, this.titleLabel.MaximumSize.Height);
            
            // Centres the auto-sized label. A 140-pixel label gives (784−140)×0.5 = 322, which
            // puts the loader at 280 and the alerter at 462.
            this.titleLabel.Left = (int)((this.ClientSize.Width - this.titleLabel.Width) * 0.5);
            this.loaderBox.Left = this.titleLabel.Left - loaderBox.Width;
            this.alerterBox.Left = this.titleLabel.Left + this.titleLabel.Width;

            this.titleLabel.Show();
        }
    }
}
