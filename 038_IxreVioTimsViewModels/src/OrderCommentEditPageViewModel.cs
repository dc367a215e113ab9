/*
 * Edits or adds one comment within a list passed in by the caller and hands the changed list back
 * through Back. Initialize must run first with that list and comment. It treats the comment as new
 * when its Id is not already in the list, and it seeds the picker and body fields without change
 * notifications. Saving replaces any comment with the same Id by the edited one, while deleting
 * removes it; save first passes the action lock and delete first passes a confirmation dialog.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class OrderCommentEditPageViewModel : BasePageViewModel
    {
        #region Fields and Properties

        private string mBody;

        public string Body
        {
            get => mBody;
            set
            {
                // Null is not stored, but save availability is still re-evaluated.
                if (value != null)
                {
                    // A value ending in a newline is not stored, and raising PropertyChanged
                    // pushes the stored text back to the view, so Enter cannot add lines.
                    if (value.EndsWith(Environment.NewLine))
                    {
                        RaisePropertyChanged(() => Body);
                    }
                    else
                    {
                        Set(ref mBody, value);
                    }
                }

                // Save depends on Body through _CanSave, so its enabled state is checked again on
                // every set.
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        // ReSharper disable once InconsistentNaming
        private string mCommentTypePickerSelectedItem;

        public string CommentTypePickerSelectedItem
        {
            get => mCommentTypePickerSelectedItem;
            set => Set(() => CommentTypePickerSelectedItem, ref mCommentTypePickerSelectedItem, value);
        }

        // ReSharper disable once InconsistentNaming
        private List<string> mCommentTypePickerValues;

        public List<string> CommentTypePickerValues
        {
            get => mCommentTypePickerValues;
            set => Set(() => CommentTypePickerValues, ref mCommentTypePickerValues, value);
        }

        private bool mIsKeyboardUp;

        public bool IsKeyboardUp
        {
            get => mIsKeyboardUp;
            set => Set(ref mIsKeyboardUp, value);
        }

        public bool IsNewComment { get; set; }

        private TimsRelayCommand mSaveCommand;

        public TimsRelayCommand SaveCommand
        {
            get
            {
                return mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
                {
                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name))) return;

                    // Comments are matched by Id only; an edited comment is removed and then
                    // re-added, so it moves to the end of the list.
                    var existingComment = mComments.FirstOrDefault(comment => comment.Id == mOrderComment.Id);

                    if (existingComment != null)
                    {
                        mComments.Remove(existingComment);
                    }

                    // The picker holds description strings, which are converted back to the enum
                    // here.
                    mOrderComment.CommentType = CommentTypePickerSelectedItem.ToEnum<OrderCommentType>();
                    mOrderComment.Comment = Body;
                    mComments.Add(mOrderComment);

                    Back(mComments);
                }, _CanSave));
            }
        }

        private List<OrderComment> mComments;

        private OrderComment mOrderComment;

        private string mOriginalBody;

        #endregion

        #region Overrides

        /// <summary>
        /// Leaving with a non-empty, changed body asks for confirmation first.
        /// </summary>
        protected override bool ConfirmOnBack => _CanSave();

        public override Task ExecuteRightNavBarIcon()
        {
            DialogManager.Show(new DialogQuestion
            {
                Title = "Delete Comment",
                Message = "Are you sure you want to delete this comment?",
                IsYesNoAlert = true,
                AcceptAction = () =>
                {
                    // Removes the comment by Id, as save does, then returns the list to the
                    // previous page.
                    var existingComment = mComments.FirstOrDefault(cmt => cmt.Id == mOrderComment.Id);

                    if (existingComment != null)
                    {
                        mComments.Remove(existingComment);
                    }

                    Back(mComments);
                }
            });

            return Task.FromResult(true);
        }

        public void Initialize(Tuple<List<OrderComment>, OrderComment> data)
        {
            ShowBackIcon = false;
            PageTitle = "Edit Comment";
            RightNavBarImageSource = "TrashCanWhite.svg";

            // Only comment types for which IsForTia holds are offered, listed by their
            // descriptions.
            mCommentTypePickerValues = MobileCore.Models.Extensions.EnumExtensions.ToDescriptionStringList<OrderCommentType>(type => type.IsForTia());

            mOrderComment = data.Item2;
            mComments = data.Item1;

            RightNavBarImageSource = "TrashCanWhite.svg";
            // The delete icon appears only for a comment already in the list; any other comment is
            // flagged as new.
            ShowRightNavBarIcon = mComments.Any(cmt => cmt.Id == mOrderComment.Id);

            if (!ShowRightNavBarIcon)
            {
                IsNewComment = true;
                mOrderComment.OrderCommentState = OrderCommentState.New;
            }

            // An empty comment text gives the Add title, even for a comment already in the list.
            PageTitle = string.IsNullOrEmpty(mOrderComment.Comment) ? "Add Comment" : "Edit Comment";

            mCommentTypePickerSelectedItem = mOrderComment.CommentType.ToDescription();
            mBody = mOrderComment.Comment;
            // The starting body is kept so that _CanSave refuses to save unchanged text.
            mOriginalBody = mBody;
        }

        #endregion

        #region Private Methods

        private bool _CanSave()
        {
            return !string.IsNullOrEmpty(Body) && !string.Equals(Body, mOriginalBody);
        }

        #endregion
    }
}
