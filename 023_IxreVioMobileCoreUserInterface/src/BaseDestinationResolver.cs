/*
 * Maps each destination value to page info and builds pages from it. Subclasses register pairs
 * with Add, and ResolveDestination then creates the page type by reflection, passing the optional
 * data and any extra constructor arguments, and calls Initialize before returning the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Contracts;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface
{
    public abstract class BaseDestinationResolver : IDestinationResolver
    {
        private readonly Dictionary<DestinationMappings, Contracts.DataContracts.PageInfo> mMappings;

        protected BaseDestinationResolver()
        {
            mMappings = new Dictionary<DestinationMappings, Contracts.DataContracts.PageInfo>();
        }

        public NavigationPage CreateNavigationPage(Page childPage)
        {
            return new NavigationPage(childPage);
        }

        public Type GetPageType(DestinationMappings target)
        {
            // Throws KeyNotFoundException for an unregistered target, unlike ResolveDestination,
            // which checks first and throws ArgumentException.
            return mMappings[target].PageType;
        }

        public IPage ResolveDestination(DestinationMappings target, object data)
        {
            if (!mMappings.ContainsKey(target))
            {
                throw new ArgumentException("Invalid destination");
            }

            var pageInfo = mMappings[target];

            // Arguments go in this order: data first, then the extra arguments. For example, data
            // d with extras [a, b] needs a constructor (d, a, b). Null data is left out, not
            // passed as null.
            var parameters = new List<object>();
            if (data != null)
            {
                parameters.Add(data);
            }

            if (pageInfo.AdditionalConstructorParameters?.Any() ?? false)
            {
                parameters.AddRange(pageInfo.AdditionalConstructorParameters);
            }

            IPage resolvedPage;
            if (parameters.Any())
            {
                resolvedPage = (IPage)Activator.CreateInstance(pageInfo.PageType, parameters.ToArray());
            }
            else
            {
                resolvedPage = (IPage)Activator.CreateInstance(pageInfo.PageType);
            }

            resolvedPage.Initialize();

            return resolvedPage;
        }

        protected void Add(DestinationMappings desitination, Contracts.DataContracts.PageInfo pageInfo)
        {
            // Dictionary.Add throws on a duplicate destination, so each destination can be
            // registered once.
            mMappings.Add(desitination, pageInfo);
        }
    }
}
