/*
 * Contracts for records that carry three string identifiers, optionally exposing a wrapped model
 * through a read-only, covariant property.
 */
namespace IxreVio.MobileCore.Interfaces.Sqlite
{
    public interface ISqliteIdentifiable
    {
        string Id { get; set; }
        string SecondaryId { get; set; }
        string TertiaryId { get; set; }
    }

    public interface ISqliteIdentifiableModel<out TModel> : ISqliteIdentifiable
    {
        TModel Model { get; }
    }
}
