/*
 * Reads marker and value attributes placed on enum members, turns enums into picker items and
 * string lists, and maps item types to search and sort rules. Every attribute lookup finds the
 * member field whose name equals value.ToString() and reads one attribute off it. The list
 * builders walk Enum.GetValues, apply an optional filter and pass each value through those
 * lookups. The sort numbers here match OrderLineExtensions.ToOrderLineSortDirection.
 */
using IxreVio.MobileCore.Models.Attributes;
using IxreVio.MobileCore.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxreVio.MobileCore.Models.Extensions
{
    public static class EnumExtensions
    {
        #region Attributes

        #region CanSave
        public static bool CanSave(this Enum value)
        {
            // A value with no matching named field, such as a combined flags value or an undefined
            // number, finds no field, so memInfo is null and the result is false; the same holds
            // for each lookup below.
            var memInfo = value.GetType().GetRuntimeField(value.ToString());
            var descriptionAttribute = memInfo?.GetCustomAttribute(typeof(CanSaveAttribute));
            return descriptionAttribute is CanSaveAttribute;
        }
        #endregion CanSave

        #region Description
        public static string ToDescription(this Enum value)
        {
            var result = value.ToString();
            var memInfo = value.GetType().GetRuntimeField(result);
            var descriptionAttribute = memInfo?.GetCustomAttribute(typeof(DescriptionAttribute));
            if (descriptionAttribute is DescriptionAttribute enumDescription)
            {
                result = enumDescription.Description;
            }
            return result;
        }
        #endregion Description

        #region MaxCount
        public static int ToMaxCountIndex(this Enum value, int defaultMaxCount)
        {
            // Returns defaultMaxCount unless the member carries MaxCountAttribute, in which case
            // its MaxCount wins.
            var result = defaultMaxCount;
            var memInfo = value.GetType().GetRuntimeField(value.ToString());
            var maxCountAttribute = memInfo?.GetCustomAttribute(typeof(MaxCountAttribute));
            if (maxCountAttribute is MaxCountAttribute enumMaxCount)
            {
                result = enumMaxCount.MaxCount;
            }
            return result;
        }
        #endregion MaxCount

        #region Only Continue
        public static bool OnlyContinue(this Enum value)
        {
            var memInfo = value.GetType().GetRuntimeField(value.ToString());
            var descriptionAttribute = memInfo?.GetCustomAttribute(typeof(OnlyContinueAttribute));
            return descriptionAttribute is OnlyContinueAttribute;
        }
        #endregion Only Continue

        #region Only Remove
        public static bool OnlyRemove(this Enum value)
        {
            var memInfo = value.GetType().GetRuntimeField(value.ToString());
            var descriptionAttribute = memInfo?.GetCustomAttribute(typeof(OnlyRemoveAttribute));
            return descriptionAttribute is OnlyRemoveAttribute;
        }
        #endregion Only Remove

        #region PickerIndex
        public static int ToPickerIndex(this Enum value)
        {
            // Falls back to the numeric value when no PickerIndexAttribute is present;
            // Convert.ToInt32 throws OverflowException for an underlying value outside the int
            // range.
            var result = Convert.ToInt32(value);
            var memInfo = value.GetType().GetRuntimeField(value.ToString());
            var pickerIndexAttribute = memInfo?.GetCustomAttribute(typeof(PickerIndexAttribute));
            if (pickerIndexAttribute is PickerIndexAttribute pickerIndex)
            {
                result = pickerIndex.PickerIndex;
            }
            return result;
        }
        #endregion PickerIndex

        #region TED
        public static bool IsForTed(this Enum value)
        {
            var memInfo = value.GetType().GetRuntimeField(value.ToString());
            var descriptionAttribute = memInfo?.GetCustomAttribute(typeof(TedAttribute));
            return descriptionAttribute is TedAttribute;
        }
        #endregion TED

        #region TIA
        public static bool IsForTia(this Enum value)
        {
            var memInfo = value.GetType().GetRuntimeField(value.ToString());
            var descriptionAttribute = memInfo?.GetCustomAttribute(typeof(TiaAttribute));
            return descriptionAttribute is TiaAttribute;
        }
        #endregion TIA
        #endregion Attributes

        public static bool IsAllowedInventorySearchType(this ItemType value, bool isFeeItem, bool isSpecialItem)
        {
            // False for the Fee, Deposit and Lease item types, and for any type when the line is
            // flagged as a fee or special item.
            return value != ItemType.Fee && value != ItemType.Deposit && value != ItemType.Lease && !isFeeItem && !isSpecialItem;
        }

        public static int ItemTypeToOrderLineSortDirection(this ItemType itemType, bool isBulkGasLine)
        {
            // Maps to a sort key: bulk gas 1, other gas 2, rental 3, every other type 0, so an
            // ascending sort puts other types first, then bulk gas, gas and rental.
            var result = 0;
            switch (itemType)
            {
                case ItemType.Gas:
                    result = isBulkGasLine ? 1 : 2;
                    break;
                case ItemType.Rental:
                    result = 3;
                    break;
            }
            return result;
        }

        #region LISTS
        /// <summary>
        /// Not an extension; it is called as
        /// EnumExtensions.ToDescriptionStringList&lt;T&gt;(filter). A null filter keeps every
        /// value, and the order is that of Enum.GetValues, ascending by underlying value.
        /// </summary>
        public static List<string> ToDescriptionStringList<TEnum>(Func<TEnum, bool> whereClause) where TEnum : Enum
        {
            return ((TEnum[])Enum.GetValues(typeof(TEnum))).Where(tEnum => whereClause == null || whereClause(tEnum)).Select(tEnum => tEnum.ToDescription()).ToList();
        }

        public static List<string> ToNameStringList<TEnum>(Func<TEnum, bool> whereClause) where TEnum : Enum
        {
            // Name comes from ToPickerItem, which uses ToDescription, so this yields the same
            // strings as ToDescriptionStringList but also runs Convert.ToInt32 on each value.
            return ((TEnum[])Enum.GetValues(typeof(TEnum))).Where(tEnum => whereClause == null || whereClause(tEnum)).Select(tEnum => tEnum.ToPickerItem().Name).ToList();
        }

        public static List<string> ToPickerIndexDescriptions<TEnum>(Func<TEnum, bool> whereClause) where TEnum : Enum
        {
            // Sorts by ToPickerIndex; OrderBy is stable, so values with the same picker index keep
            // their Enum.GetValues order.
            return ((TEnum[])Enum.GetValues(typeof(TEnum))).Where(tEnum => whereClause == null || whereClause(tEnum)).OrderBy(tEnum => tEnum.ToPickerIndex()).Select(tEnum => tEnum.ToDescription()).ToList();
        }

        public static List<string> ToStringList<TEnum>(Func<TEnum, bool> whereClause) where TEnum : Enum
        {
            return ((TEnum[])Enum.GetValues(typeof(TEnum))).Where(tEnum => whereClause == null || whereClause(tEnum)).Select(tEnum => tEnum.ToString()).ToList();
        }

        public static TEnum[] ToArray<TEnum>(Func<TEnum, bool> whereClause) where TEnum : Enum
        {
            return ((TEnum[])Enum.GetValues(typeof(TEnum))).Where(tEnum => whereClause == null || whereClause(tEnum)).Select(tEnum => tEnum).ToArray();
        }
        #endregion LISTS


        #region EnumPickerDataSource
        public static EnumPickerItem ToPickerItem(this Enum value)
        {
            // Value is the number from Convert.ToInt32 and Name is the description, so a picker
            // shows descriptions and reports numbers.
            return new EnumPickerItem()
            {
                Value = Convert.ToInt32(value),
                Name = value.ToDescription()
            };
        }
        #endregion EnumPickerDataSource
    }
}
