/*
 * Pairs a page type with optional extra constructor arguments, so a page can be described by type
 * before any instance exists.
 */
using System;

namespace IxreVio.MobileCore.UserInterface.Contracts.DataContracts
{
    public class PageInfo
    {
        /// <summary>
        /// AdditionalConstructorParameters stays null with this overload.
        /// </summary>
        public PageInfo(Type pageType)
        {
            PageType = pageType;
        }

        public PageInfo(Type pageType, object[] additionalConstructorParameters)
        {
            PageType = pageType;
            // The caller's array is stored as passed, not copied.
            AdditionalConstructorParameters = additionalConstructorParameters;
        }

        public object[] AdditionalConstructorParameters { get; set; }

        public Type PageType { get; set; }
    }
}
