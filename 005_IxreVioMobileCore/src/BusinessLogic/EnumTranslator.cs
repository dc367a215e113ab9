/*
 * Looks up members of T by integer value or by lowercased description, and returns a default
 * chosen by the caller when nothing matches. Each closed type, such as
 * EnumTranslator<VolumePrintType>, has its own pair of static tables. They are built on the first
 * lookup and shared by every instance, so a subclass only picks a default and calls the protected
 * Translate.
 */
using IxreVio.MobileCore.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.BusinessLogic
{
    public abstract class EnumTranslator<T> where T : Enum
    {
        protected T Translate(int valueToTranslate, T defaultValue)
        {
            T translatedValue = defaultValue;
            // On a miss, TryGetValue writes default(T) to the out variable, so the fallback has to
            // be assigned again here.
            if (!EnumIntDictionary.TryGetValue(valueToTranslate, out translatedValue))
            {
                translatedValue = defaultValue;
            }
            return translatedValue;
        }

        protected T Translate(string valueToTranslate, T defaultValue)
        {
            T translatedValue = defaultValue;
            // The input is trimmed and lowercased to match the table keys, so " Unit " finds a
            // member whose description lowercases to unit. A null input throws before any lookup.
            if (!EnumDescriptionDictionary.TryGetValue(valueToTranslate.Trim().ToLower(), out translatedValue))
            {
                translatedValue = defaultValue;
            }
            return translatedValue;
        }

        private static Dictionary<string, T> EnumDescriptionDictionary
        {
            get
            {
                if (mEnumDescriptionDictionary == null)
                {
                    mEnumDescriptionDictionary = Enum.GetValues(typeof(T)).Cast<T>().ToDictionary(enumValue => enumValue.ToDescription().ToLower(), enumValue => enumValue);
                }
                return mEnumDescriptionDictionary;
            }
        }

        private static Dictionary<int, T> EnumIntDictionary
        {
            get
            {
                if (mEnumIntDictionary == null)
                {
                    mEnumIntDictionary = Enum.GetValues(typeof(T)).Cast<T>().ToDictionary(enumValue => Convert.ToInt32(enumValue), enumValue => enumValue);
                }
                return mEnumIntDictionary;
            }
        }

        private static Dictionary<string, T> mEnumDescriptionDictionary;
        private static Dictionary<int, T> mEnumIntDictionary;
    }
}
