/*
 * Chooses one of four contact cell layouts for a list item by combining two flags on the contact
 * view model: whether it is the default contact and whether it is first in its grouping. Each
 * layout's DataTemplate is built once in the constructor, so every call returns one of those four
 * shared instances.
 */
using System;

using Xamarin.Forms;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Managers;
using Acr.UserDialogs;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Settings;
using IxreVio.MobileCore.Location;

namespace IxreVio.Tims.Views
{
    public class MyContactsDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate mContactFirstViewCellTemplate;
        readonly DataTemplate mContactViewCellTemplate;
        readonly DataTemplate mDefaultContactFirstViewCellTemplate;
        readonly DataTemplate mDefaultContactViewCellTemplate;

        public MyContactsDataTemplateSelector()
        {
            mDefaultContactFirstViewCellTemplate = new DataTemplate(typeof(DefaultContactFirstViewCell));
            mDefaultContactViewCellTemplate = new DataTemplate(typeof(DefaultContactViewCell));
            mContactViewCellTemplate = new DataTemplate(typeof(ContactViewCell));
            mContactFirstViewCellTemplate = new DataTemplate(typeof(ContactFirstViewCell));
        }

        /// <summary>
        /// Works as a two-flag truth table, for example default=false and first=true gives
        /// ContactFirstViewCell, and default=true and first=true gives DefaultContactFirstViewCell.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var contactViewModel = item as ICustomerContactViewModel;

            // Any item that is not an ICustomerContactViewModel, null included, throws here rather
            // than falling back to a template.
            if (contactViewModel == null)
            {
                throw new NullReferenceException("Null customer contact view model");
            }

            if (!contactViewModel.IsDefaultContact && !contactViewModel.IsFirstInGrouping)
            {
                return mContactViewCellTemplate;
            }
            if (!contactViewModel.IsDefaultContact)
            {
                return mContactFirstViewCellTemplate;
            }
            if (!contactViewModel.IsFirstInGrouping)
            {
                return mDefaultContactViewCellTemplate;
            }
            return mDefaultContactFirstViewCellTemplate;
        }
    }
}
