/*
 * Plain data for one main-menu entry: a command with its parameter, display position, image and
 * label text.
 */
namespace IxreVio.MobileCore.UserInterface.Contracts.DataContracts
{
    public class MainMenuViewModel
    {
        public string Command { get; set; }

        public object CommandParameter { get; set; }

        public int DisplayIndex { get; set; }

        public string ImageSource { get; set; }

        public string Label { get; set; }

        public string[] LabelList { get; set; }
    }
}
