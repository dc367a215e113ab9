/*
 * Adds a direct LoadData call that matches the Func<object, bool> shape of the base setter.
 */
namespace IxreVio.MobileCore.Interfaces.RefreshData
{
    public interface IRefreshDataServiceProxy : IBaseRefreshDataServiceProxy
    {
        bool LoadData(object data);
    }
}
