/*
 * Decides whether cached customer or truck data of a given kind should be fetched again. Each
 * public check first requires the entity's RefreshTypes flag for that kind to be false. It then
 * maps the kind to a Daily, Hourly or TwoHours strategy and tests the entity's last refresh date
 * against it. A date of DateTime.MinValue counts as never refreshed.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System;
namespace IxreVio.Tims.Managers
{
  [ExportDependency(typeof(IDataSynchronizationManager), DependencyScope.Singleton, true)]
  public class DataSynchronizationManager : BaseManager, IDataSynchronizationManager
  {
    /// <summary>
    /// Short-circuits: when the flag for this kind is true the result is false and the last refresh
    /// date is not read.
    /// </summary>
    public bool IsRefreshRequired(Customer customer, RefreshType type)
    {
      return (!customer.RefreshTypes[type] && _TypeNeedsRefresh(type, customer.LastRefreshDates[type]));
    }

    public bool IsRefreshRequired(Truck truck, RefreshType type)
    {
      return (!truck.RefreshTypes[type] && _TypeNeedsRefresh(type, truck.LastRefreshDates[type]));
    }

    private static RefreshStrategy _GetTypeRefreshStrategy(RefreshType type)
    {
      // Types not listed fall back to Daily, meaning once per calendar day.
      RefreshStrategy strategy = RefreshStrategy.Daily;
      switch (type)
      {
        case RefreshType.App:
        case RefreshType.PriceGroup:
        case RefreshType.LookupsGeneral:
        case RefreshType.PriceReason:
        case RefreshType.ImageConfiguration:
        case RefreshType.EisReasonsAppliesTo:
        case RefreshType.RouteControl:
        case RefreshType.InvoiceReason:
          strategy = RefreshStrategy.Daily;
          break;
        case RefreshType.Customer:
          strategy = RefreshStrategy.Hourly;
          break;
        case RefreshType.Promo:
        case RefreshType.PromoFutures:
          strategy = RefreshStrategy.TwoHours;
          break;
        case RefreshType.PromoHistory:
          strategy = RefreshStrategy.Hourly;
          break;
      }
      return strategy;
    }

    private static bool _TypeNeedsRefresh(RefreshType type, DateTime lastRefreshDate)
    {
      bool needsRefresh = false;
      RefreshStrategy strategy = _GetTypeRefreshStrategy(type);
      switch (strategy)
      {
        case RefreshStrategy.Daily:
          // Stale as soon as the calendar date changes: refreshed at 23:50 yesterday and checked
          // at 00:05 today gives true.
          needsRefresh = (lastRefreshDate == DateTime.MinValue || DateTime.Today.Date != lastRefreshDate.Date);
          break;
        case RefreshStrategy.TwoHours:
          // Within one calendar day the gap is under 24 hours, so Hours is the whole-hour count.
          // Refreshed at 09:10 and checked at 10:55 gives 1 and false; checked at 11:15 it gives 2
          // and true. A change of date also forces true.
          needsRefresh = (lastRefreshDate == DateTime.MinValue || (DateTime.Now - lastRefreshDate).Hours >= 2 || DateTime.Today.Date != lastRefreshDate.Date);
          break;
        case RefreshStrategy.Hourly:
          // Same rule as TwoHours but with a threshold of one hour, so types mapped to Hourly
          // refresh more often than TwoHours ones.
          needsRefresh = (lastRefreshDate == DateTime.MinValue || (DateTime.Now - lastRefreshDate).Hours >= 1 || DateTime.Today.Date != lastRefreshDate.Date);
          break;
      }
      return needsRefresh;
    }
  }
}
