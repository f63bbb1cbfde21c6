using System.Windows;
using System.Windows.Documents;

namespace SyreDor.Views
{
    /// <summary>
    /// Interaction logic for PrintPreview.xaml
    /// </summary>
    public partial class PrintPreview : Window
    {
        public PrintPreview()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Passes straight through to the viewer, so the preview shows exactly the document
        /// assigned here.
        /// </summary>
        public IDocumentPaginatorSource Document
        {
            get => this._viewer.Document;
            set => this._viewer.Document = value;
        }

        /// <summary>
        /// Closes the preview confirmed, so the document goes to the PC printer.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
