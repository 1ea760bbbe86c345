// Stand-in for the WpfDocumentPreviewer library, which can't be had here. It does not render the
// file: it shows the file's path as text.
using System.Windows.Controls;

namespace WpfDocumentPreviewer
{
    public class PreviewerControl : ContentControl
    {
        public string FileName
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }
}
