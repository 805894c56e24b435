/*
 * Borderless black form at 70% opacity, shown behind the PIN dialog.
 */
using System.Windows.Forms;

namespace JalriBex.Browser.Forms
{
    public partial class OverlayForm : Form
    {
        public OverlayForm()
        {
            InitializeComponent();
        }
    }
}
