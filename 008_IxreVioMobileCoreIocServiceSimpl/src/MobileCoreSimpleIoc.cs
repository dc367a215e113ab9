/*
 * Exposes the MvvmLight SimpleIoc container through the IIocService contract, so callers depend on
 * the interface rather than on the library. Every member forwards its arguments unchanged to
 * GalaSoft.MvvmLight.Ioc.SimpleIoc.Default and returns that container's result. The class keeps no
 * registrations of its own, so all state lives in that one process-wide container.
 */
using GalaSoft.MvvmLight.Ioc;
using IxreVio.MobileCore.IocService.Contracts;
using System;
namespace IxreVio.MobileCore.IocService.SimpleIoc
{
    /// <summary>
    /// Any instance, whether reached through Default or built with the implicit public constructor,
    /// acts on the same shared container.
    /// </summary>
    public class MobileCoreSimpleIoc : IIocService
    {
        /// <summary>
        /// Created once during type initialization, so every read of Default returns this same
        /// object.
        /// </summary>
        private static readonly IIocService mIocService = new MobileCoreSimpleIoc();
        public static IIocService Default
        {
            get
            {
                return mIocService;
            }
        }
        /// <summary>
        /// The keyless overload and the keyed overload below each pass straight through, so a key
        /// must match the one used at registration.
        /// </summary>
        public bool ContainsCreated<TClass>() =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<TClass>();

        public bool ContainsCreated<TClass>(string key) =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<TClass>(key);

        /// <summary>
        /// The untyped and generic overloads query the same container and differ only in the
        /// element type they return.
        /// </summary>
        public System.Collections.Generic.IEnumerable<object> GetAllInstances(Type serviceType) =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetAllInstances(serviceType);

        public System.Collections.Generic.IEnumerable<TService> GetAllInstances<TService>() =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetAllInstances<TService>();

        /// <summary>
        /// Resolution semantics for unregistered types or unknown keys are those of
        /// SimpleIoc.Default; nothing here adds checks.
        /// </summary>
        public object GetInstance(Type serviceType) =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(serviceType);

        public object GetInstance(Type serviceType, string key) =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(serviceType, key);

        public TService GetInstance<TService>() =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TService>();

        public TService GetInstance<TService>(string key) =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TService>(key);

        /// <summary>
        /// Forwards to the library's non-caching resolve rather than to GetInstance.
        /// </summary>
        public TService GetInstanceWithoutCaching<TService>() =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstanceWithoutCaching<TService>();

        /// <summary>
        /// Untyped lookup by Type, handled entirely by the container.
        /// </summary>
        public object GetService(Type serviceType) =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetService(serviceType);

        public bool IsRegistered<T>() =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<T>();

        public bool IsRegistered<T>(string key) =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<T>(key);

        /// <summary>
        /// Each Register overload passes its factory, key and createInstanceImmediately flag
        /// through untouched, so duplicate or conflicting registrations behave as the library
        /// decides.
        /// </summary>
        public void Register<TClass>() where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TClass>();

        public void Register<TClass>(Func<TClass> factory) where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TClass>(factory);

        public void Register<TClass>(bool createInstanceImmediately) where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TClass>(createInstanceImmediately);

        public void Register<TClass>(Func<TClass> factory, bool createInstanceImmediately) where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TClass>(factory, createInstanceImmediately);

        public void Register<TClass>(Func<TClass> factory, string key) where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TClass>(factory, key);

        public void Register<TClass>(Func<TClass> factory, string key, bool createInstanceImmediately) where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TClass>(factory, key, createInstanceImmediately);

        /// <summary>
        /// The constraint TClass : class, TInterface makes the compiler reject a mapping to a class
        /// that does not implement the interface.
        /// </summary>
        public void Register<TInterface, TClass>() 
            where TInterface : class 
            where TClass : class, TInterface =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TInterface, TClass>();

        public void Register<TInterface, TClass>(bool createInstanceImmediately) 
            where TInterface : class 
            where TClass : class, TInterface =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<TInterface, TClass>(createInstanceImmediately);

        /// <summary>
        /// Clears the shared container, which also affects code that uses SimpleIoc.Default
        /// directly.
        /// </summary>
        public void Reset() =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Reset();

        /// <summary>
        /// The three Unregister overloads target all registrations of a type, one instance, or one
        /// key.
        /// </summary>
        public void Unregister<TClass>() where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Unregister<TClass>();

        public void Unregister<TClass>(TClass instance) where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Unregister<TClass>(instance);

        public void Unregister<TClass>(string key) where TClass : class =>
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Unregister<TClass>(key);        
    }
}
