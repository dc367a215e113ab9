/*
 * Row shape for ApplicationDataAccess: a string Id key, a Model holding the stored text, and
 * optional SecondaryId and TertiaryId columns. The constructors fill these through the two
 * ResetModel overloads.
 */
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Interfaces.Sqlite;

namespace IxreVio.MobileCore.Models.Sqlite
{
    public class ApplicationDataEntity : ISqliteIdentifiable
    {
        public ApplicationDataEntity()
        {
        }

        public ApplicationDataEntity(string key, string value)
        {
            ResetModel(key, value);
        }

        /// <summary>
        /// The key becomes the enum member's name, the same string the enum-keyed lookups query.
        /// </summary>
        public ApplicationDataEntity(ApplicationDataAccessKeyType key, string value)
        {
            ResetModel(key.ToString(), value);
        }

        public ApplicationDataEntity(string key, ApplicationDataAccessKeyType applicationDataAccessKeyType, string value)
        {
            ResetModel(key, applicationDataAccessKeyType.ToString(), value);
        }

        public string Id { get; set; }

        public string Model { get; set; }

        public string SecondaryId { get; set; }
        
        public string TertiaryId { get; set; }

        /// <summary>
        /// Leaves SecondaryId and TertiaryId unchanged, so they stay null on a new instance.
        /// </summary>
        protected void ResetModel(string key, string value)
        {
            Id = key;
            Model = value;
        }

        protected void ResetModel(string key, string secondaryKey, string value)
        {
            Id = key;
            SecondaryId = secondaryKey;
            Model = value;
        }
    }
}
