using System.Threading.Tasks;
using IxreVio.MobileCore.Models.Location;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// The device position kept for cylinder work.
	/// </summary>
	public interface ILocationManager
	{
		void Reset();

		Task<LocationResult> RetrieveCylinderGeocoordinates();
	}
}
