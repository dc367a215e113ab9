/*
 * Lets a model carry optional decimal latitude and longitude, null when unset.
 */
namespace IxreVio.Tims.Models
{
    public interface ICoordinatesModel
    {
        decimal? Latitude { get; set; }
        decimal? Longitude { get; set; }
    }
}
