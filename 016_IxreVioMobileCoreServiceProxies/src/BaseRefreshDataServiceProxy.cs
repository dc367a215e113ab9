/*
 * Holds one swappable load callback for subclasses to run, plus a shared lock object to serialize
 * that work; the callback stays null until set and can be cleared again.
 */
namespace IxreVio.MobileCore.ServiceProxies
{
    using System;

    public abstract class BaseRefreshDataServiceProxy
    {
        #region Data Storage

        protected Func<object, bool> LoadDataFunction = null;

        #endregion

        public void ClearLoadDataFunction()
        {
            this.LoadDataFunction = null;
        }

        public void SetLoadDataFunction(Func<object, bool> loadDataFunction)
        {
            this.LoadDataFunction = loadDataFunction;
        }

        protected object PadLock = new object();
    }
}
