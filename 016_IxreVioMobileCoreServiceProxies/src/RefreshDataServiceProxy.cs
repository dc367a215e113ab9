/*
 * Runs the shared load callback under the inherited lock and returns its result, or false when no
 * callback is set, so a caller can tell nothing was loaded.
 */
namespace IxreVio.MobileCore.ServiceProxies
{
    using IxreVio.MobileCore.Interfaces.RefreshData;

    public class RefreshDataServiceProxy : BaseRefreshDataServiceProxy, IRefreshDataServiceProxy
    {
        public bool LoadData(object data)
        {
            lock (this.PadLock)
            {
                var result = false;
                if (this.LoadDataFunction != null)
                {
                    result = this.LoadDataFunction.Invoke(data);
                }

                return result;
            }
        }
    }
}
