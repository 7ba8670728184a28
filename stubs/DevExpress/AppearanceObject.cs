// Stand-in for DevExpress.Utils.AppearanceObject (DevExpress is not served by any registry here):
// the colours that elmeTia.Utilities sets.
using System.Drawing;

namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get; set; }
    }
}
