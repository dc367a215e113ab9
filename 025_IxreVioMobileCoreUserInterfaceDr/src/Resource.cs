// The ids aapt would generate (Resource.Designer.cs) for this part's resources under Resources/.
namespace IxreVio.MobileCore.UserInterface.Droid
{
	public partial class Resource
	{
		public partial class Id
		{
			// aapt resource value: 0x7F0A0000
			public const int btnCancel = 2131361792;

			// aapt resource value: 0x7F0A0001
			public const int btnSave = 2131361793;

			// aapt resource value: 0x7F0A0002
			public const int rootView = 2131361794;

			// aapt resource value: 0x7F0A0003
			public const int signatureView = 2131361795;
		}

		public partial class Layout
		{
			// aapt resource value: 0x7F0D0000
			public const int SignaturePad = 2131558400;
		}

		public partial class Style
		{
			// aapt resource value: 0x7F130000
			public const int AlertDialogTheme = 2131951616;
		}
	}
}
