/*
 * A Windows Forms form with no members beyond those of Form.
 */
using System.Windows.Forms;

namespace JalriBex.Browser.Forms
{
    public class SplashForm : Form
    {
    }
}
