/*
 * Declares the container in two groups: Register overloads that take a concrete type, a factory,
 * an interface-to-class mapping, or an eager-creation flag, and GetInstance calls that resolve a
 * service, with or without caching.
 */
using System;

namespace IxreVio.MobileCore.IocService.Contracts
{
    /// <summary>
    /// The app's service container: registrations at start-up, lookups through IocServiceProvider.Current.
    /// </summary>
    public interface IIocService
    {
        #region Registration

        void Register<TClass>() where TClass : class;

        void Register<TClass>(Func<TClass> factory) where TClass : class;

        /// <summary>
        /// The bool chooses whether an instance is created at registration time rather than on
        /// first request.
        /// </summary>
        void Register<TClass>(bool createInstanceImmediately) where TClass : class;

        void Register<TInterface, TClass>()
            where TInterface : class
            where TClass : class, TInterface;

        /// <summary>
        /// Grouped with registration, so it clears registrations made through the overloads above.
        /// </summary>
        void Reset();

        #endregion

        #region Resolution

        TService GetInstance<TService>();

        /// <summary>
        /// This is the non-caching counterpart of GetInstance.
        /// </summary>
        TService GetInstanceWithoutCaching<TService>();

        #endregion
    }
}
