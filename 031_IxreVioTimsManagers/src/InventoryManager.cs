/*
 * Wraps the inventory service proxy and local data stores for the mobile client. Most public
 * methods send a request through InventoryServiceProxy inside ProcessResultMethodAsync, then
 * adjust the returned Result: they set ValidationFailureType from empty data or GUID codes in
 * Message, or fill values from local tables. RetrievePhysicalInventoryHardgoodDetails resets a
 * count header and then calls _RetrievePhysicalInventoryHardgoodDetailsPage repeatedly. That
 * helper saves each page's details and updates paging fields on the shared header object, until no
 * pages remain or the CountId leaves CountIdsDownloading. Refresh outcomes go to
 * RefreshDataServiceProxy.LoadData or out through MessengerService.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.Models.RefreshData;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.Managers
{
	public class InventoryManager : BaseManager, IInventoryManager
	{
		#region Member Variables

		/// <summary>
		/// In-memory copy of the last list passed to CacheInventoryResults. It is null until the
		/// first call, and GetCachedInventoryResults turns that null into an empty list.
		/// </summary>
		private List<Inventory> mLocalCache;

		/// <summary>
		/// Compared against the Message of an add-detail result; a match turns the result into an
		/// AlreadyOnFile failure.
		/// </summary>
		private const string PHYSICAL_INVENTORY_DETAIL_ALREADY_ON_FILE = "06613a65-c7d3-4485-a5ff-1a90f0785a27";

		/// <summary>
		/// Compared against the Message of an update-detail result; a match sets
		/// RecordUpdatedByAnotherSource.
		/// </summary>
		private const string PHYSICAL_INVENTORY_DETAIL_NOT_CURRENT = "b4e2778d-1720-4084-b278-2be6753e93a3";

		/// <summary>
		/// Also checked on update-detail results; a match sets NotOnFile.
		/// </summary>
		private const string PHYSICAL_INVENTORY_DETAIL_NOT_ON_FILE = "5b304691-d189-4f6c-99ff-c076f3ad659c";

		#region Dependencies

		/// <summary>
		/// Dependencies are held lazily and are reached only through the protected properties
		/// below.
		/// </summary>
		private readonly LazyDependency<IBackgroundManager> mBackgroundManager = new LazyDependency<IBackgroundManager>();

		private readonly LazyDependency<IInventoryDataAccess> mInventoryDataAccess = new LazyDependency<IInventoryDataAccess>();

		private readonly LazyDependency<IInventoryServiceProxy> mInventoryServiceProxy = new LazyDependency<IInventoryServiceProxy>();

		private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();

		private readonly LazyDependency<IPhysicalInventoryHardgoodDataAccess> mPhysicalInventoryHardgoodDataAccess = new LazyDependency<IPhysicalInventoryHardgoodDataAccess>();

		private readonly LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess> mPhysicalInventoryHardgoodDetailDataAccess = new LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess>();

		private readonly LazyDependency<IRefreshDataServiceProxy> mRefreshDataServiceProxy =
			new LazyDependency<IRefreshDataServiceProxy>();

		#endregion



		#endregion



		#region Properties

		protected IBackgroundManager BackgroundManager => mBackgroundManager.Value;

		protected IInventoryDataAccess InventoryDataAccess => mInventoryDataAccess.Value;

		protected IInventoryServiceProxy InventoryServiceProxy => mInventoryServiceProxy.Value;

		protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

		protected IPhysicalInventoryHardgoodDataAccess PhysicalInventoryHardgoodDataAccess => mPhysicalInventoryHardgoodDataAccess.Value;

		protected IPhysicalInventoryHardgoodDetailDataAccess PhysicalInventoryHardgoodDetailDataAccess => mPhysicalInventoryHardgoodDetailDataAccess.Value;

		protected IRefreshDataServiceProxy RefreshDataServiceProxy => mRefreshDataServiceProxy.Value;

		#endregion



		/// <summary>
		/// Starts with an empty download list so RetrievePhysicalInventoryHardgoodDetails can test
		/// and add CountIds without a null check.
		/// </summary>
		public InventoryManager()
		{
			CountIdsDownloading = new List<string>();
		}

		/// <summary>
		/// CountIds whose detail download loop is running. The loop checks this list before
		/// fetching each further page, so removing a CountId from outside stops that download after
		/// the page in progress.
		/// </summary>
		public List<string> CountIdsDownloading { get; set; }

		public async Task<Result<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail(
			PhysicalInventoryHardgoodDetail detail)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				// Forced to Hardgood before sending, whatever the caller set.
				detail.ItemType = ItemType.Hardgood;

				var result = await InventoryServiceProxy.AddPhysicalInventoryHardgoodDetail(detail);

				// The service reports some outcomes as a GUID in Message. The already-on-file GUID
				// is mapped to an AlreadyOnFile failure so callers can tell it apart from other errors.
				if (!string.IsNullOrEmpty(result.Message)
					&& Guid.TryParse(result.Message, out var guid)
					&& guid.ToString().Matches(PHYSICAL_INVENTORY_DETAIL_ALREADY_ON_FILE))
				{
					result.ValidationFailureType = ValidationFailureType.AlreadyOnFile;
				}

				return result;
			}, detail).ConfigureAwait(false);
		}

		/// <summary>
		///     Prioritize the inventory results that match on
		///     RetrieveMatchingInventoryType.HardgoodSerialNumber if any exist.
		///     If not, use the results matching on RetrieveMatchingInventoryType.UniversalProductCode,
		///     then RetrieveMatchingInventoryType.ManufacturersNumber,
		///     then RetrieveMatchingInventoryType.SupplierPart.
		///     If none of these exist the inventory is returned unchanged.
		/// </summary>
		public List<Inventory> ApplyMultipleMatchInventoryHierarchy(List<Inventory> inventory)
		{
			// Example: take item A flagged UniversalProductCode | SupplierPart and item B flagged
			// SupplierPart. Neither has a serial-number match, so the UPC branch keeps only A.
			// Because HasFlag is used, an item carrying several flags counts under each of them.
			// An empty list, or one with none of these flags, comes back as the same list
			// instance; the other branches return a new list.
			List<Inventory> inventoryResult;

			if (inventory.Any(item => item.RetrieveMatchingInventoryType.HasFlag(RetrieveMatchingInventoryType.HardgoodSerialNumber)))
			{
				inventoryResult = inventory
					.Where(item => item.RetrieveMatchingInventoryType
						.HasFlag(RetrieveMatchingInventoryType.HardgoodSerialNumber))
					.ToList();
			}
			else if (inventory.Any(item => item.RetrieveMatchingInventoryType.HasFlag(RetrieveMatchingInventoryType.UniversalProductCode)))
			{
				inventoryResult = inventory
					.Where(item => item.RetrieveMatchingInventoryType
					.HasFlag(RetrieveMatchingInventoryType.UniversalProductCode))
					.ToList();
			}
			else if (inventory.Any(item => item.RetrieveMatchingInventoryType.HasFlag(RetrieveMatchingInventoryType.ManufacturersNumber)))
			{
				inventoryResult = inventory.Where(item => item.RetrieveMatchingInventoryType
					.HasFlag(RetrieveMatchingInventoryType.ManufacturersNumber))
					.ToList();
			}
			else if (inventory.Any(item => item.RetrieveMatchingInventoryType.HasFlag(RetrieveMatchingInventoryType.SupplierPart)))
			{
				inventoryResult = inventory.Where(item => item.RetrieveMatchingInventoryType
					.HasFlag(RetrieveMatchingInventoryType.SupplierPart))
					.ToList();
			}
			else
			{
				inventoryResult = inventory;
			}

			return inventoryResult;
		}

		public void CacheInventoryResults(List<Inventory> items)
		{
			// Replaces rather than appends. A fresh list is built on each call, so later changes
			// to the caller's list don't reach the cache, though the Inventory objects themselves
			// are shared.
			mLocalCache = new List<Inventory>();
			mLocalCache.AddRange(items);
		}

		public async Task<Result<InventoryLocation>> CreateLocationFromStandard(InventoryLocation inventoryLocation)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				var result = await InventoryServiceProxy.CreateLocationFromStandard(inventoryLocation);

				// Success also requires a non-null Value, so a successful call that returns no
				// location is reported as a failure carrying the service's message.
				return new Result<InventoryLocation>
				{
					Success =
						result.Success
	                    && result.Value != null,
                    Message = result.Message,
                    ValidationFailureType = result.ValidationFailureType,
                    Value = result.Value
                };
			}, inventoryLocation).ConfigureAwait(false);
		}

		public Inventory CreatPhysicalInventorySearchInventory(string physicalInventoryLocation)
		{
			// Builds a search probe that asks for matches on all four identifiers at the given
			// location.
			var inventoryResult = new Inventory
			{
				Locations = new List<InventoryLocation>
				{
					new InventoryLocation
					{
						Location = physicalInventoryLocation
					}
				},

				RetrieveMatchingInventoryType =
					RetrieveMatchingInventoryType.UniversalProductCode
					| RetrieveMatchingInventoryType.ManufacturersNumber
					| RetrieveMatchingInventoryType.SupplierPart
					| RetrieveMatchingInventoryType.HardgoodSerialNumber,
			};

			// When the requested location doesn't match the standard location, the standard one is
			// added as a second entry so the search covers both; otherwise the list holds one
			// entry.
			if (!physicalInventoryLocation.Matches(StaticConfiguration.Application.StandardLocation))
			{
				inventoryResult.Locations.Add(new InventoryLocation
				{
					Location = StaticConfiguration.Application.StandardLocation
				});
			}

			return inventoryResult;
		}

		public List<Inventory> GetCachedInventory()
		{
			// Reads the persisted inventory table, unlike GetCachedInventoryResults, which returns
			// the in-memory list.
			var results = InventoryDataAccess.SelectAll();

			return results;
		}

		public List<Inventory> GetCachedInventoryResults()
		{
			return mLocalCache ?? new List<Inventory>();
		}

		public async Task<Result<CustomerPrice>> PriceOrderLine(OrderLine orderLine, List<OrderLine> componentLines, string location,
			Guid customerId)
		{
			// Starts as a failure; only a successful response with at least one price changes it.
			var priceResult = new Result<CustomerPrice>
			{
				Success = false
			};
			// The order line itself is always the first criterion, and component criteria follow
			// in list order.
			var request = new PriceRequest
			{
				CustomerId = customerId,
                Criterias = new List<PriceCriteria>
                {
                    new PriceCriteria
                    {
                        Location = location,
                        Part = orderLine.Part,
                        Supplier = orderLine.Supplier,
                        Quantity = orderLine.QuantityOrdered,
                        UnitOfMeasure = orderLine.UnitOfMeasure,
                    }
                }
			};

			if (componentLines.HasData())
			{
				foreach (var componentLine in componentLines)
				{
					// Each component is priced at the assembly's quantity, e.g.
					// QuantityPerAssembly 2 and an order line quantity of 3 give 6. The component
					// line's QuantityOrdered is overwritten in place with that product.
					componentLine.QuantityOrdered = componentLine.QuantityPerAssembly.Value * orderLine.QuantityOrdered;

					request.Criterias.Add(new PriceCriteria
					{
						Location = location,
						Part = componentLine.Part,
						Supplier = componentLine.Supplier,
						Quantity = componentLine.QuantityOrdered,
						UnitOfMeasure = componentLine.UnitOfMeasure,
					});
				}
			}

			var result = await PriceTimsInventory(request).ConfigureAwait(false);

			if (result.Success && result.Value.Prices.HasData())
			{
				priceResult.Success = true;

				// Only the first price is used, although the request may carry several criteria.
				var price = result.Value.Prices.First();

				if (price != null)
				{
					priceResult.Value = price;

					// The price is written back to the item location whose Location matches the
					// order line's location, and from there onto the order line.
					var inventoryLocationToUpdate = orderLine.Item.Locations
							.FirstOrDefault(loc => loc.Location.Matches(orderLine.Location));

					inventoryLocationToUpdate?.SavePrice(price);

					inventoryLocationToUpdate.TranslateInventoryLocationToOrderLine(orderLine, orderLine.QuantityOrdered);
				}

				// A PriceRefreshedMessage is sent on both paths so listeners learn the outcome; on
				// failure it also flags authorization failures from the ErrorCode.
				MessengerService.Send(new PriceRefreshedMessage
				{
					CustomerPrice = price,
					IsSuccess = true,
					Value = new List<PriceResponse> { result.Value },
					Message = result.Message.NullTrim()
				});
			}
			else
			{
				MessengerService.Send(new PriceRefreshedMessage
				{
					IsSuccess = false,
					IsAuthorizationFailure = result.ErrorCode == ErrorCode.AuthorizationFailure,
					Message = result.Message.NullTrim()
				});

				// Failure keeps Success false and carries the service message; no Value is set.
				priceResult.Message = result.Message;
			}

			return priceResult;
		}

		public async Task<Result<PriceResponse>> PriceTimsInventory(PriceRequest request)
		{
			// Calls the proxy directly, without the ProcessResultMethodAsync wrapper used by most
			// other methods.
			return await InventoryServiceProxy.PriceTimsInventory(request);
		}

		public Location ResolveCylinderDefaultLocation()
		{
			var locations = LocationDataAccess.SelectAll();

			// When location entry isn't allowed, the standard location is used; otherwise the one
			// marked default is used. Either way null comes back if no location carries that flag.
			return !StaticConfiguration.Application.DoAllowLocationEntry
				? locations.FirstOrDefault(loc => loc.IsStandard)
				: locations.FirstOrDefault(loc => loc.IsDefault);
		}

		public async Task<Result<CustomerPrice>> RetrieveCustomerPrice(CustomerPrice customerPrice)
		{
			var result = await InventoryServiceProxy.RetrieveCustomerPrice(customerPrice).ConfigureAwait(false);
			return result;
		}

		public async Task<Result<List<Cylinder>>> RetrieveCylinder(Cylinder cylinder)
		{
			var result = await InventoryServiceProxy.RetrieveCylinder(cylinder).ConfigureAwait(false);

			// Value is never null here: an empty or missing list from the service becomes an empty
			// list, and Success and ErrorCode are copied unchanged.
			return new Result<List<Cylinder>>
			{
				Message = result.Message,
				ErrorCode = result.ErrorCode,
				Success = result.Success,
				Value = result.Value.HasData() ? result.Value : new List<Cylinder>(),
			};
		}

		public async Task<Result<List<Inventory>>> RetrieveExactInventory(ExactInventoryRequest request)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				return await InventoryServiceProxy.RetrieveExactInventory(request).ConfigureAwait(false);
			}, request).ConfigureAwait(false);
		}

		public async Task<Result<Inventory>> RetrieveInventory(Inventory inventory)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				// Reuses the list overload with a one-item request and reduces its result to a
				// single value.
				var result = (await RetrieveInventory(new List<Inventory> {inventory}).ConfigureAwait(false))
					.TranslateListResultToSingleResult();

				// Neither flag below changes Success, so callers must read ValidationFailureType
				// to tell found from not found.
				if (result.Success)
				{
					if (result.Value == null)
					{
						// Nothing returned for the item means NotOnFile.
						result.ValidationFailureType = ValidationFailureType.NotOnFile;
					}
					else if (inventory.Locations.HasData()
						&& inventory.Locations.Count == 1
						&& !result.Value.Locations.HasData()
						)
					{
						// Exactly one location was asked for and the item came back with none, so
						// the item exists but not at that location.
						result.ValidationFailureType = ValidationFailureType.LocationNotOnFile;
					}
				}

				return result;
			}, inventory).ConfigureAwait(false);
		}

		public async Task<Result<List<Inventory>>> RetrieveInventory(List<Inventory> inventory)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				var result = await InventoryServiceProxy
					.RetrieveInventory(new Request<Inventory>
					{
						Values = inventory.ToArray()
					})
					.ConfigureAwait(false);

				// A successful call with no data is flagged NotOnFile but still reports
				// success.
				if (result.Success && !result.Value.HasData())
				{
					result.ValidationFailureType = ValidationFailureType.NotOnFile;
				}

				return result;
			}, inventory).ConfigureAwait(false);
		}

		public async Task<Result<List<InventoryLocation>>> RetrieveInventoryLocations(
			List<InventoryLocation> inventoryLocations)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				var result = await InventoryServiceProxy
					.RetrieveInventoryLocations(new Request<InventoryLocation>
					{
						Values = inventoryLocations.ToArray()
					})
					.ConfigureAwait(false);

				// Each returned location takes its Description from the local location table when
				// a LocationCode equals it, ignoring case under the current culture. Unmatched
				// locations keep what the service sent.
				if (result.Success
					&& result.Value.HasData())
				{
					// Local locations are read once per call, not once per returned location.
					var locations = LocationDataAccess.SelectAll();

					foreach (var inventoryLocation in result.Value)
					{
						var getMatchingLocation = locations.FirstOrDefault(location =>
							String.Equals(location.LocationCode, inventoryLocation.Location,
								StringComparison.CurrentCultureIgnoreCase));

						if (getMatchingLocation != null)
						{
							inventoryLocation.Description = getMatchingLocation.Description;
						}
					}
				}

				return result;
			}, inventoryLocations).ConfigureAwait(false);
		}

		/// <summary>
		/// The matched items of the response come back as a list, empty when none matched.
		/// </summary>
		public async Task<Result<List<Inventory>>> RetrieveMatchingInventory(MatchingInventoryRequest request)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				var result = await InventoryServiceProxy.RetrieveMatchingInventory(request).ConfigureAwait(false);

				return new Result<List<Inventory>>
				{
					ErrorCode = result.ErrorCode,
					Message = result.Message,
					Success = result.Success,
					ValidationFailureType = result.ValidationFailureType,
					Value = result.Value?.InventoryItems?.ToList() ?? new List<Inventory>()
				};
			}, request).ConfigureAwait(false);
		}

		public async Task<Result<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgood(PhysicalInventoryHardgood physicalInventoryHardgood)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				// The single count is found by fetching the whole list and picking the entry whose
				// CountId matches the request.
				var listResult = await InventoryServiceProxy
					.RetrievePhysicalInventoryHardgoodList(physicalInventoryHardgood)
					.ConfigureAwait(false);

				// A validation failure turns an otherwise successful list call into a failure.
				listResult.Success = listResult.Success
					&& listResult.ValidationFailureType == ValidationFailureType.None;

				// Success depends on the list being non-null, not on a matching entry being found.
				// Success can therefore be true with a null Value when no CountId matches.
				var result = new Result<PhysicalInventoryHardgood>
				{
					Message = listResult.Message,
					ValidationFailureType = listResult.ValidationFailureType,
					Value = listResult.Value?.FirstOrDefault(value => value.CountId.Matches(physicalInventoryHardgood.CountId)),
					Success = listResult.Success
						&& listResult.ValidationFailureType == ValidationFailureType.None
						&& listResult.Value != null
				};

				return result;
			}, physicalInventoryHardgood).ConfigureAwait(false);
		}

		public async Task<Result<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgoodDetails(PhysicalInventoryHardgood physicalInventoryHardgood)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				// Start an iOS background task to run this in the background.
				var taskId = Guid.NewGuid();
				var taskDescription = "RetrievePhysicalInventoryHardgoodDetails-" + physicalInventoryHardgood.CountId;
				BackgroundManager.StartIosBackgroundOperation(taskId, taskDescription);

				// Clears the paging and progress fields so the loop starts at page 0 and the page
				// helper recomputes TotalCount and PagesLeftToDownload from the first response.
				// Stored details for this CountId are deleted so the download rebuilds them.
				physicalInventoryHardgood.LastDetailsRefresh = null;
				physicalInventoryHardgood.CountedQuantity = 0;
				physicalInventoryHardgood.TotalCount = null;
				physicalInventoryHardgood.PageNumber = null;
                physicalInventoryHardgood.PagesLeftToDownload = null;
                physicalInventoryHardgood.PageSize = null;
				physicalInventoryHardgood.CountOfDetailsDownloaded = 0;
				physicalInventoryHardgood.MaxPresentationIndex = 0;
                PhysicalInventoryHardgoodDetailDataAccess.DeleteByIndex(physicalInventoryHardgood.CountId);

				var result = new Result<PhysicalInventoryHardgood>();

				// Guarding the add keeps a single entry per CountId, so the one Remove after the
				// loop clears it.
				if (!CountIdsDownloading.Contains(physicalInventoryHardgood.CountId))
				{
					CountIdsDownloading.Add(physicalInventoryHardgood.CountId);
				}

				do
				{
					// PageSize is null only on the first pass after the reset above, so the local
					// setting is read once per download.
					if (!physicalInventoryHardgood.PageSize.HasValue)
					{
						physicalInventoryHardgood.PageSize = LocalSettings.PhysicalInventoryPageSize;
					}

					// PageNumber runs 0, 1, 2 and so on, one value per pass.
					physicalInventoryHardgood.PageNumber = physicalInventoryHardgood.PageNumber.HasValue
						? physicalInventoryHardgood.PageNumber + 1
						: 0;

					// The header is saved with the new page number before that page is requested.
					PhysicalInventoryHardgoodDataAccess.Save(physicalInventoryHardgood);

					// Each page's refresh message is loaded into RefreshDataServiceProxy as soon
					// as it arrives.
					var refreshMessage = await _RetrievePhysicalInventoryHardgoodDetailsPage(physicalInventoryHardgood);
					RefreshDataServiceProxy.LoadData(refreshMessage);

					// The loop ends on a failed page, when the CountId has been removed from
					// CountIdsDownloading, or when PagesLeftToDownload is null or no longer above
					// zero. Example: TotalCount 250 with PageSize 100 fetches pages 0, 1 and 2.
					result.Success = refreshMessage.IsSuccess;
				} while (CountIdsDownloading.Contains(physicalInventoryHardgood.CountId) &&
						 result.Success &&
						 physicalInventoryHardgood.PagesLeftToDownload != null &&
						 physicalInventoryHardgood.PagesLeftToDownload > 0);

				// Reached on every exit from the loop, including a failed page.
				CountIdsDownloading.Remove(physicalInventoryHardgood.CountId);

				// Now that the task is completed we stop the background operation.
				BackgroundManager.StopIosBackgroundOperation(taskId, taskDescription);

				return result;
			}, physicalInventoryHardgood).ConfigureAwait(false);
		}

		public async Task<Result<List<PhysicalInventoryHardgood>>> RetrievePhysicalInventoryHardgoodList(PhysicalInventoryHardgood physicalInventoryHardgood)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				// The service call is started before the local tables are cleared and is awaited
				// afterwards.
				var result =  InventoryServiceProxy.RetrievePhysicalInventoryHardgoodList(physicalInventoryHardgood).ConfigureAwait(false);

				var refreshMessage = new PhysicalInventoryHardgoodListRefreshMessage { IsSuccess = false };
				// A header record with a fixed CountId and the current time is saved on every
				// call, whether or not the server returned data.
				var headerRecord = new PhysicalInventoryHardgood
				{
					IsHeaderRecord = true,
					LastRefreshDate = DateTime.Now,
					CountId = "COUNT_HEADER"
				};

				// Both the count list and all stored details are cleared, so counts missing from
				// the server response are dropped locally.
				PhysicalInventoryHardgoodDataAccess.DeleteAll();
				PhysicalInventoryHardgoodDetailDataAccess.DeleteAll();

				var serverResult = await result;

				serverResult.Success = serverResult.Success
					&& serverResult.ValidationFailureType == ValidationFailureType.None;

				if (serverResult.Success)
				{
					// On success the header is appended to the server list, so both the returned
					// Value and the refresh message include it.
					serverResult.Value = serverResult.Value ?? new List<PhysicalInventoryHardgood>();
					serverResult.Value.Add(headerRecord);

					PhysicalInventoryHardgoodDataAccess.Save(serverResult.Value);

					refreshMessage.Value = serverResult.Value;
					refreshMessage.IsSuccess = true;
				}
				else
				{
					// On failure only the header is stored and reported.
					refreshMessage.Value = new List<PhysicalInventoryHardgood>
					{
						headerRecord
					};
					PhysicalInventoryHardgoodDataAccess.Save(headerRecord);
				}

				refreshMessage.Message = serverResult.Message;
				refreshMessage.IsAuthorizationFailure = serverResult.ErrorCode == ErrorCode.AuthorizationFailure;

				// The refresh message is loaded on both paths, carrying the service message and
				// whether the failure came from authorization.
				RefreshDataServiceProxy.LoadData(refreshMessage);
				return serverResult;
			}, physicalInventoryHardgood).ConfigureAwait(false);
		}

		public async Task<Result<List<Inventory>>> SearchInventory(Inventory inventory)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				var result = await InventoryServiceProxy.SearchInventory(inventory).ConfigureAwait(false);

				if (result.Success && result.Value.HasData())
				{
					// Keeps only items whose ItemType allows inventory search, passing whether the
					// item has a non-zero FeeType.
					result.Value = result.Value
						.Where(item => item.ItemType.IsAllowedInventorySearchType((int)item.FeeType != 0, false))
						.ToList();

					foreach (var inventoryItem in result.Value)
					{
						// Only items matched purely on UPC get a unit marked, because this
						// compares with == rather than HasFlag. The first unit holding a UPC whose
						// text matches the search text is flagged IsUpcMatch.
						if (inventoryItem.RetrieveMatchingInventoryType == RetrieveMatchingInventoryType.UniversalProductCode
							&& inventoryItem.UnitsOfMeasure.HasData())
						{
							var matchingUnitOfMeasure = inventoryItem.UnitsOfMeasure.FirstOrDefault(uom =>
							{
								if (uom.Upcs.HasData())
								{
									return uom.Upcs.Any(upc => upc.ToString().Matches(inventory.SearchText));
								}

								return false;
							});

							if (matchingUnitOfMeasure != null)
							{
								matchingUnitOfMeasure.IsUpcMatch = true;
							}
						}
					}
				}
				else
				{
					// A failed or empty search still returns an empty list as Value, with Success
					// left as the service set it.
					result.Value = new List<Inventory>();
				}

				return result;
			}, inventory).ConfigureAwait(false);
		}

		public async Task<Result<List<Inventory>>> SearchInventoryLocations(Inventory inventory)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				// Goes through SearchInventory, so its type filter and UPC marking apply before
				// items without locations are dropped.
				var result = await SearchInventory(inventory).ConfigureAwait(false);

				if (result.Success && result.Value.HasData())
				{
					result.Value = result.Value.Where(item => item.Locations.HasData())
						.ToList();
				}
				else
				{
					result.Value = new List<Inventory>();
				}

				

				return result;
			}, inventory).ConfigureAwait(false);
		}

		public async Task<Result<Lot>> SearchLot(string supplier, string part, string location, string lotNumber)
		{
			var lotResult = new Result<Lot>();
			var result = await _SearchLot(supplier, part, location, lotNumber).ConfigureAwait(false);

			// On failure Success stays false, and neither Message nor ValidationFailureType is
			// copied from the search result.
			if (result.Success)
			{
				lotResult.Success = true;
				// The lot is taken from the first lot of the first location of the first item. A
				// successful search with nothing found gives Success true with NotOnFile.
				var firstInventoryItem = result.Value.HasData() ? result.Value.First() : null;
				var firstInventoryLocation = firstInventoryItem != null && firstInventoryItem.Locations.HasData()
					? firstInventoryItem.Locations.First()
					: null;

				if (firstInventoryItem != null && firstInventoryLocation != null
					&& firstInventoryLocation.Lots.HasData())
				{
					lotResult.Value = firstInventoryLocation.Lots.First();
				}
				else
				{
					lotResult.ValidationFailureType = ValidationFailureType.NotOnFile;
				}
			}

			return lotResult;
		}

		public async Task<Result<PhysicalInventoryHardgoodDetail>> UpdatePhysicalInventoryHardgoodDetail(
			PhysicalInventoryHardgoodDetail detail)
		{
			return await ProcessResultMethodAsync(async () =>
			{
				// Forced to Hardgood before sending, as in AddPhysicalInventoryHardgoodDetail.
				detail.ItemType = ItemType.Hardgood;

				var result = await InventoryServiceProxy.UpdatePhysicalInventoryHardgoodDetail(detail);

				// GUID codes in Message are mapped to validation types: the not-current GUID
				// becomes RecordUpdatedByAnotherSource and the not-on-file GUID becomes NotOnFile. Any other
				// message leaves the type unchanged.
				if (!string.IsNullOrEmpty(result.Message)
					&& Guid.TryParse(result.Message, out var guid))
				{
					if (guid.ToString().Matches(PHYSICAL_INVENTORY_DETAIL_NOT_CURRENT))
					{
						result.ValidationFailureType = ValidationFailureType.RecordUpdatedByAnotherSource;
					}
					else if (guid.ToString().Matches(PHYSICAL_INVENTORY_DETAIL_NOT_ON_FILE))
					{
						result.ValidationFailureType = ValidationFailureType.NotOnFile;
					}
				}

				return result;
			}, detail).ConfigureAwait(false);
		}

		public void UpdateQuantityControlled(out bool isAcmCustomerWithAcmActivated, Inventory inventoryItem, Order order, CylinderTrackingMethod cylinderTrackingMethod)
		{
			// The out flag is true only when the application is configured for Acm and the
			// tracking method is AdvancedCylinderTracking.
			isAcmCustomerWithAcmActivated = StaticConfiguration.Application.IsAcmConfigured &&
								cylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking;

			// In that case, and for transfer-mode orders, quotes and new warehouse transfers,
			// every location that requires a tag id stops being quantity controlled. In all other
			// cases the item is left untouched.
			if (isAcmCustomerWithAcmActivated ||
				order.MobileOrderMode == MobileOrderMode.Transfer ||
				order.IsQuote ||
				order.IsNewWarehouseTransfer())
			{
				if (inventoryItem.Locations.HasData())
				{
					foreach (var location in inventoryItem.Locations.Where(location =>
						location.IsTagIdRequired))
					{
						location.IsQuantityControlled = false;
					}
				}
			}
		}

		/// <summary>
		/// Fetches one page of details using the header's current PageNumber and PageSize and saves
		/// the hardgood details. It updates the header's running totals and paging fields in place,
		/// and the caller's loop reads those fields to decide whether to continue.
		/// </summary>
		private async Task<PhysicalInventoryHardgoodRefreshMessage> _RetrievePhysicalInventoryHardgoodDetailsPage(PhysicalInventoryHardgood physicalInventoryHardgood)
		{
			// Each page after the first reduces PagesLeftToDownload by this amount.
			var initialPagesLeftToDownload = 1;
			var refreshMessage = new PhysicalInventoryHardgoodRefreshMessage
			{
				IsSuccess = false
			};

			// Details held on the header are cleared before the request.
			physicalInventoryHardgood.PhysicalInventoryHardgoodDetails = new List<PhysicalInventoryHardgoodDetail>();

			var result = await InventoryServiceProxy
					.RetrievePhysicalInventoryHardgoodDetails(physicalInventoryHardgood)
					.ConfigureAwait(false);

			var serverPhysicalInventoryHardgood = result.Value;

			if (result.Success
				&& serverPhysicalInventoryHardgood != null)
			{
				var previousMaxPresentationIndex = physicalInventoryHardgood.MaxPresentationIndex;

				if (serverPhysicalInventoryHardgood.PhysicalInventoryHardgoodDetails.HasData())
				{
					// CountedQuantity counts the details that have a counted quantity, not the sum
					// of their quantities. Both it and CountOfDetailsDownloaded include every item
					// type, since the hardgood filter runs afterwards.
					physicalInventoryHardgood.CountedQuantity += serverPhysicalInventoryHardgood.PhysicalInventoryHardgoodDetails
						.Where(state => state.CountedQuantity.HasValue)
						.Count();

					physicalInventoryHardgood.CountOfDetailsDownloaded += serverPhysicalInventoryHardgood.PhysicalInventoryHardgoodDetails.Count();

					// Holds the page's highest PresentationIndex, which replaces the header's
					// MaxPresentationIndex below only when larger.
					previousMaxPresentationIndex = serverPhysicalInventoryHardgood.PhysicalInventoryHardgoodDetails
					   .Max(detail =>
						   detail.PresentationIndex);

					serverPhysicalInventoryHardgood.PhysicalInventoryHardgoodDetails = serverPhysicalInventoryHardgood.PhysicalInventoryHardgoodDetails
						.Where(detail =>
							detail.ItemType == ItemType.Hardgood)
						.ToList();

					foreach (var detail in serverPhysicalInventoryHardgood.PhysicalInventoryHardgoodDetails)
					{
						detail.BinLocation = detail.BinLocation.NullTrim();
					}

					// result.Value is the same object as serverPhysicalInventoryHardgood, so the
					// filtered hardgood list is what gets saved.
					PhysicalInventoryHardgoodDetailDataAccess.Save(result.Value.PhysicalInventoryHardgoodDetails);
				}

				refreshMessage.IsSuccess = true;

				// TotalCount is taken only from the first successful page, because the reset
				// clears it before each download.
				if (physicalInventoryHardgood.TotalCount == null)
				{
					physicalInventoryHardgood.TotalCount = serverPhysicalInventoryHardgood.TotalCount;
				}

				if (physicalInventoryHardgood.PagesLeftToDownload == null
					&& physicalInventoryHardgood.TotalCount != null
					&& physicalInventoryHardgood.PageSize != null)
				{
					// The first page computes the pages still to fetch as ceiling(TotalCount /
					// PageSize - 1). Example: 250 and 100 give ceiling(1.5) = 2, so two pages
					// follow page 0. A TotalCount of 0 gives -1, which ends the loop.
					physicalInventoryHardgood.PagesLeftToDownload = Convert.ToDecimal(Math.Ceiling(
						(Convert.ToDouble(physicalInventoryHardgood.TotalCount.Value) /
						 Convert.ToDouble(physicalInventoryHardgood.PageSize.Value)) - 1));

				}
				else if (physicalInventoryHardgood.PagesLeftToDownload != null)
				{
					// Later pages count down by one: 2 becomes 1, then 0.
					physicalInventoryHardgood.PagesLeftToDownload =
						physicalInventoryHardgood.PagesLeftToDownload - initialPagesLeftToDownload;
				}

				if (previousMaxPresentationIndex > physicalInventoryHardgood.MaxPresentationIndex)
				{
					physicalInventoryHardgood.MaxPresentationIndex = previousMaxPresentationIndex;
				}
            }

            // The refresh time is stamped and the header saved even when the page failed.
            physicalInventoryHardgood.LastDetailsRefresh = DateTime.Now;

			PhysicalInventoryHardgoodDataAccess.Save(physicalInventoryHardgood);

			// The message carries the server's header object, which is null when the service
			// returned no value.
			refreshMessage.Value = new List<PhysicalInventoryHardgood>
			{
				result.Value
			};
			refreshMessage.Message = result.Message;
			refreshMessage.IsAuthorizationFailure = result.ErrorCode == ErrorCode.AuthorizationFailure;

			return refreshMessage;
		}

		private async Task<Result<List<Inventory>>> _SearchLot(string supplier, string part, string location,
			string lotNumber)
		{
			// Searches by lot number within one supplier and part, and only at the single location
			// given.
			return await InventoryServiceProxy.SearchInventory(new Inventory
			{
				Locations = new List<InventoryLocation>
				{
					new InventoryLocation
					{
						Location = location
					}
				},
				Part = part,
				RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.LotNumber,
				SearchText = lotNumber,
				Supplier = supplier
			}).ConfigureAwait(false);
		}
	}
}
