namespace IxreVio.Tims.Pages
{
	using IxreVio.MobileCore.UserInterface.Pages;
	using IxreVio.MobileCore.ViewModels.Contracts;
	using IxreVio.Tims.ViewModels;

	public partial class JsonLoggingPage : BaseContentPage
	{
		#region Private members

		/// <summary>
		/// Each page instance owns its own view model, created in the constructor and never
		/// replaced.
		/// </summary>
		private readonly JsonLoggingPageViewModel mViewModel;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonLoggingPage"/> class.
		/// </summary>
		public JsonLoggingPage()
		{
			InitializeComponent();

			this.mViewModel = new JsonLoggingPageViewModel();
			// Initialize before assigning BindingContext so the XAML bindings (JsonLogs,
			// IsJsonLoggingActivated, mode flags) first read an initialized view model.
			this.mViewModel.Initialize();
			this.BindingContext = this.mViewModel;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the ViewModel bound to this view.
		/// </summary>
		public override IPageViewModel ViewModel
		{
			get { return this.mViewModel; }
		}

		#endregion
	}
}
