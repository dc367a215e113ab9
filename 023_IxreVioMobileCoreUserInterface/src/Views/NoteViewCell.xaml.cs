/*
 * A list cell whose layout is built from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public partial class NoteViewCell : ViewCell
    {
        public NoteViewCell()
        {
            InitializeComponent();
        }
    }
}
