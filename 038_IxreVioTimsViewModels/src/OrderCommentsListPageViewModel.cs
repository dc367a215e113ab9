namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Core;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Enums;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class OrderCommentsListPageViewModel : BaseListPageViewModel<IOrderCommentViewModel>
    {
        private TimsRelayCommand mAddCommentCommand;
        private string mTieLine;

        /// <summary>
        /// Gets the add comment command.
        /// </summary>
        public TimsRelayCommand AddCommentCommand
        {
            get
            {
                // The command is created on first access and cached, so the lambda can read
                // mAddCommentCommand.Name after construction.
                return mAddCommentCommand ?? (mAddCommentCommand = new TimsRelayCommand(() =>
                {
                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mAddCommentCommand.Name), true))
                    {
                        return;
                    }

                    //creating structure to hold comments and passing that to new page
                    var listInformation = new Tuple<List<OrderComment>, OrderComment>(ListItems.Select(viewModel => viewModel.OrderComment).ToList(), new OrderComment() { OrderTieLine = mTieLine, CommentType = OrderCommentType.General });

                    NavigateForward(DestinationMappings.OrderCommentEditPage, listInformation);
                }));
            }
        }

        // The type of comments in the list

        /// <summary>
        /// Gets the type of the comments.
        /// </summary>
        /// <value>
        /// The type of the comments.
        /// </value>
        public string CommentsType
        {
            get
            {
                // Tie line "000" marks comments for the whole order; any other value is a single
                // order line.
                return mTieLine == "000" ? "Order comments" : "Order line comments";
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether this contains the full list of comments.
        /// </summary>
        public bool IsFullCommentsList
        {
            get
            {
                return mTieLine == "000";
            }
        }

        /// <summary>
        /// Gets the search bar placeholder text.
        /// </summary>
        /// <value>
        /// The search bar placeholder text.
        /// </value>
        public override string SearchBarPlaceholderText
        {
            get
            {
                return "Filter comments";
            }
        }

        public void Initialize(Tuple<string, List<OrderComment>> data)
        {
            PageTitle = "Comments";
            // mTieLine has to be set before the loop, because IsFullCommentsList reads it for each
            // comment.
            mTieLine = data.Item1;
            // Gets a list of OrderCommentViewModel in collection of the given comments
            if (data.Item2 != null)
            {
                foreach (var orderComment in data.Item2)
                {
                    // Create the view model
                    var viewModel = new OrderCommentViewModel(orderComment);

                    // Does this list have the entire comments list?
                    if (IsFullCommentsList)
                    {
                        // Are the comments from individual line items?
                        if (viewModel.OrderComment.OrderTieLine != "000")
                        {
                            // Find the line item
                            var line = CurrentOrder.Instance.OrderLines.FirstOrDefault(l => l.LineNumber.Matches(viewModel.OrderComment.OrderTieLine));

                            // Is there a line item that matches?
                            if (line != null)
                            {
                                // Set the supplier and part
                                viewModel.SupplierPart = DataFormatter.FormatSupplierPart(line.Supplier, line.Part);
                            }
                        }
                    }

                    ListItems.Add(viewModel);
                }
            }

            // Finalizing runs even when no comments were passed in, so the list and its grouping
            // always get built.
            FinalizeListItems();
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            var comments = data as List<OrderComment>;
            // Data that is not a comment list leaves the current items unchanged.
            if (comments != null)
            {
                ListItems.Clear();

                foreach (var orderComment in comments)
                {
                    var viewModel = new OrderCommentViewModel(orderComment);

                    // Line comments in the full order list get their supplier and part again.
                    if (IsFullCommentsList && viewModel.OrderComment.OrderTieLine != "000")
                    {
                        var line = CurrentOrder.Instance.OrderLines.FirstOrDefault(l => l.LineNumber.Matches(viewModel.OrderComment.OrderTieLine));

                        if (line != null)
                        {
                            viewModel.SupplierPart = DataFormatter.FormatSupplierPart(line.Supplier, line.Part);
                        }
                    }

                    ListItems.Add(viewModel);
                }

                FinalizeListItems();
            }
        }

        protected override void Back(object data = null)
        {
            // Any data passed in is ignored, and the current comments are always sent back to the
            // previous page.
            base.Back(ListItems.Select(viewModel => viewModel.OrderComment).ToList());
        }

        protected override List<IOrderCommentViewModel> GetFilteredListItems()
        {
            return ListItems.Where(comment => comment.Comment.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Defines the action to execute when an item in the list is selected.
        /// </summary>
        protected override void ItemSelectedAction()
        {
            if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction)), true))
            {
                return;
            }

            var data = new Tuple<List<OrderComment>, OrderComment>(ListItems.Select(viewModel => viewModel.OrderComment).ToList(), SelectedViewModel.OrderComment);

            NavigateForward(DestinationMappings.OrderCommentEditPage, data);

            // Clearing the selection lets the same comment be opened again later.
            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        /// <summary>
        /// Defines the logic to be executed after the list is done finalizing.
        /// </summary>
        protected override void PostFinalizationProcessing()
        {
            // Starting from an empty string makes the first item always open a group, because the
            // IsNullOrEmpty check is true until a tie line has been recorded.
            var previousOrderLineNumber = string.Empty;
            foreach (var viewModel in FinalizedListItems)
            {
                // The flag is reset on every pass because the same view models are reused on each
                // filter or refresh, and an old header flag would otherwise remain.
                viewModel.IsFirstInGrouping = false;

                // Only a change of tie line between neighbours starts a new group, so comments for
                // one line must be next to each other after finalizing to appear as a single
                // group.
                if (string.IsNullOrEmpty(previousOrderLineNumber) || !previousOrderLineNumber.Matches(viewModel.OrderComment.OrderTieLine))
                {
                    previousOrderLineNumber = viewModel.OrderComment.OrderTieLine;
                    viewModel.IsFirstInGrouping = true;
                }
            }

            base.PostFinalizationProcessing();
        }
    }
}
