/*
 * A SearchBar subclass that adds no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class TimsSearchBar: SearchBar
    {
        public TimsSearchBar()
        {
        }
    }
}
