/*
 * Holds one shared instance of each translator. It is created on the first read of its property
 * and returned on every later read. Each getter checks its own backing field, constructs the
 * translator only while that field is null, and stores it there. No other member writes these
 * fields. Callers reach translators through these properties, for example
 * EnumTranslators.VolumePrintTypeTranslator.Translate(3), instead of constructing their own.
 */
namespace IxreVio.MobileCore.BusinessLogic
{
    public static class EnumTranslators
    {
        /// <summary>
        /// Created on the first read; every later read returns that same object.
        /// </summary>
        public static AssemblyTypeTranslator AssemblyTypeTranslator
        {
            get
            {
                if (mAssemblyTypeTranslator == null)
                {
                    mAssemblyTypeTranslator = new AssemblyTypeTranslator();
                }
                return mAssemblyTypeTranslator;
            }
        }
        /// <summary>
        /// Same lazy pattern: the field is filled once and then handed out unchanged.
        /// </summary>
        public static CreditCardDataSourceTypeTranslator CreditCardDataSourceTypeTranslator
        {
            get
            {
                if (mCreditCardDataSourceTypeTranslator == null)
                {
                    mCreditCardDataSourceTypeTranslator = new CreditCardDataSourceTypeTranslator();
                }
                return mCreditCardDataSourceTypeTranslator;
            }
        }
        /// <summary>
        /// Built on first access and cached in mCreditCardStatusTypeTranslator for all later
        /// callers.
        /// </summary>
        public static CreditCardStatusTypeTranslator CreditCardStatusTypeTranslator
        {
            get
            {
                if (mCreditCardStatusTypeTranslator == null)
                {
                    mCreditCardStatusTypeTranslator = new CreditCardStatusTypeTranslator();
                }
                return mCreditCardStatusTypeTranslator;
            }
        }
        /// <summary>
        /// The first read constructs and stores the instance; later reads skip construction.
        /// </summary>
        public static CreditCardTypeTranslator CreditCardTypeTranslator
        {
            get
            {
                if (mCreditCardTypeTranslator == null)
                {
                    mCreditCardTypeTranslator = new CreditCardTypeTranslator();
                }
                return mCreditCardTypeTranslator;
            }
        }
        /// <summary>
        /// Shared translator whose integer lookup falls back to DefaultMobileFormat when no member
        /// has the given value.
        /// </summary>
        public static MobileReceiptOrderInfoFormatTypeTranslator MobileReceiptOrderInfoFormatTypeTranslator
        {
            get
            {
                if (mMobileReceiptOrderInfoFormatTypeTranslator == null)
                {
                    mMobileReceiptOrderInfoFormatTypeTranslator = new MobileReceiptOrderInfoFormatTypeTranslator();
                }
                return mMobileReceiptOrderInfoFormatTypeTranslator;
            }
        }
        /// <summary>
        /// Shared translator that keeps a null input as null and maps a number with no matching
        /// member to CustomerShipTo.
        /// </summary>
        public static OrderDisplayNameTypeTranslator OrderDisplayNameTypeTranslator
        {
            get
            {
                if (mOrderDisplayNameTypeTranslator == null)
                {
                    mOrderDisplayNameTypeTranslator = new OrderDisplayNameTypeTranslator();
                }
                return mOrderDisplayNameTypeTranslator;
            }
        }
        /// <summary>
        /// Shared translator that maps unmatched integers to None.
        /// </summary>
        public static OxygenAdministrationMethodTypeTranslator OxygenAdministrationMethodTypeTranslator
        {
            get
            {
                if (mOxygenAdministrationMethodTypeTranslator == null)
                {
                    mOxygenAdministrationMethodTypeTranslator = new OxygenAdministrationMethodTypeTranslator();
                }
                return mOxygenAdministrationMethodTypeTranslator;
            }
        }
        /// <summary>
        /// Shared translator that also falls back to None for numbers with no matching member.
        /// </summary>
        public static OxygenFrequencyTypeTranslator OxygenFrequencyTypeTranslator
        {
            get
            {
                if (mOxygenFrequencyTypeTranslator == null)
                {
                    mOxygenFrequencyTypeTranslator = new OxygenFrequencyTypeTranslator();
                }
                return mOxygenFrequencyTypeTranslator;
            }
        }
        /// <summary>
        /// Shared translator that converts in both directions with fixed codes: Unit is 1, Extended
        /// is 2, and a null code reads as Extended.
        /// </summary>
        public static PickingTicketPriceTypeTranslator PickingTicketPriceTypeTranslator
        {
            get
            {
                if (mPickingTicketPriceTypeTranslator == null)
                {
                    mPickingTicketPriceTypeTranslator = new PickingTicketPriceTypeTranslator();
                }
                return mPickingTicketPriceTypeTranslator;
            }
        }
        /// <summary>
        /// Shared translator that returns NotApplicable for integers that no member carries.
        /// </summary>
        public static PickupReasonConfigTranslator PickupReasonConfigTranslator
        {
            get
            {
                if (mPickupReasonConfigTranslator == null)
                {
                    mPickupReasonConfigTranslator = new PickupReasonConfigTranslator();
                }
                return mPickupReasonConfigTranslator;
            }
        }
        /// <summary>
        /// Shared translator that falls back to AllGases for unmatched integers.
        /// </summary>
        public static VolumePrintTypeTranslator VolumePrintTypeTranslator
        {
            get
            {
                if (mVolumePrintTypeTranslator == null)
                {
                    mVolumePrintTypeTranslator = new VolumePrintTypeTranslator();
                }
                return mVolumePrintTypeTranslator;
            }
        }

        /// <summary>
        /// These fields start null and are assigned only inside the matching getter above.
        /// </summary>
        private static AssemblyTypeTranslator mAssemblyTypeTranslator;
        private static CreditCardDataSourceTypeTranslator mCreditCardDataSourceTypeTranslator;
        private static CreditCardStatusTypeTranslator mCreditCardStatusTypeTranslator;
        private static CreditCardTypeTranslator mCreditCardTypeTranslator;
        private static MobileReceiptOrderInfoFormatTypeTranslator mMobileReceiptOrderInfoFormatTypeTranslator;
        private static OrderDisplayNameTypeTranslator mOrderDisplayNameTypeTranslator;
        private static OxygenAdministrationMethodTypeTranslator mOxygenAdministrationMethodTypeTranslator;
        private static OxygenFrequencyTypeTranslator mOxygenFrequencyTypeTranslator;
        private static PickingTicketPriceTypeTranslator mPickingTicketPriceTypeTranslator;
        private static PickupReasonConfigTranslator mPickupReasonConfigTranslator;
        private static VolumePrintTypeTranslator mVolumePrintTypeTranslator;
    }
}
