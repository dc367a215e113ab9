/*
 * Holds a replaceable load function taking an object and returning bool, plus a call to clear it.
 */
using System;

namespace IxreVio.MobileCore.Interfaces.RefreshData
{
    public interface IBaseRefreshDataServiceProxy
    {
        void ClearLoadDataFunction();

        void SetLoadDataFunction(Func<object, bool> loadDataFunction);
    }
}
