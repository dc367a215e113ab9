/*
 * Unit tests that call the mobile core's static rules directly, with no server or device run: enum
 * descriptions and picker indexes, the cylinder field validators, model copying and the enum JSON
 * converter, purchase-order defaults and dialogs, named action locks, barcodes and supplier/part
 * splitting. The classes share no state except the action-lock tests. Those call
 * ActionLockCoordinator statically, so its locks live across tests, and each test gives its locks
 * a fresh Guid-based name so runs cannot collide. A validator passes by returning null; otherwise
 * the test reads the ViolationId or ViolationMessage of what it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.PurchaseOrder;
using IxreVio.MobileCore.Core.Validation.Cylinder;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using Newtonsoft.Json;
using Xunit;

namespace IxreVio.Tests.Core
{
    /// <summary>
    /// ToDescription is expected to give a spaced text for CreditCard ("Credit Card") but the bare
    /// member name for NotNeeded.
    /// </summary>
    public class EnumDescriptionTests
    {
        [Fact]
        public void ToDescription_ReadsTheAttributeAndFallsBackToTheName()
        {
            Assert.Equal("Credit Card", PaymentType.CreditCard.ToDescription());
            Assert.Equal("NotNeeded", PickupReasonCodeRequirement.NotNeeded.ToDescription());
        }

        [Fact]
        public void DescriptionLists_FilterAndFollowThePickerIndex()
        {
            // The predicate narrows the description list to the two kinds it accepts, and the
            // expected array fixes their order as Credit Card, then Cash.
            Assert.Equal(new[] { "Credit Card", "Cash" },
                EnumExtensions.ToDescriptionStringList<PaymentType>(type => type == PaymentType.CreditCard || type == PaymentType.Cash));
            // With a null argument every picker entry is listed as None, Unit, Extend, so
            // Extended's picker index of 2 below must point at "Extend" in this same list.
            Assert.Equal(new[] { "None", "Unit", "Extend" }, EnumExtensions.ToPickerIndexDescriptions<PickingTicketPriceType>(null));
            Assert.Equal(2, PickingTicketPriceType.Extended.ToPickerIndex());
        }
    }

    public class CylinderValidationEngineTests
    {
        [Fact]
        public void TagIdToSearch_RefusesTheUnknownTagBlankAndTooLong()
        {
            // 888888 has six digits and still fails, so this refusal is not a length check.
            Assert.Equal(ValidationViolationIdCatalog.UnknownTagIdNotAllowed,
                CylinderValidationEngine.ValidateTagIdToSearch("888888", TagFormat.SixDigitZeroFilled).ViolationId);
            // Whitespace-only input counts as blank, not as an illegal or short tag.
            Assert.Equal(ValidationViolationIdCatalog.InvalidBlankTagId,
                CylinderValidationEngine.ValidateTagIdToSearch("  ", TagFormat.SixDigitZeroFilled).ViolationId);
            // Seven digits fail under the six-digit format with the exact message asserted below.
            var tooLong = CylinderValidationEngine.ValidateTagIdToSearch("1234567", TagFormat.SixDigitZeroFilled);
            Assert.Equal(ValidationViolationIdCatalog.CylinderTagIdInvalidLength, tooLong.ViolationId);
            Assert.Equal("The entered tag ID needs to be less than 6 digits zero filled", tooLong.ViolationMessage);
            // The same seven digits pass under the twelve-digit format, so the length limit
            // follows the TagFormat argument.
            Assert.Null(CylinderValidationEngine.ValidateTagIdToSearch("1234567", TagFormat.TwelveDigitZeroFilled));
        }

        [Fact]
        public void NewTagId_MustDifferFromTheTagOnFile()
        {
            // The new tag is compared with the tag on file regardless of case: "ab12" against
            // "AB12" is TagIdOnFile, while "ab13" passes.
            Assert.Equal(ValidationViolationIdCatalog.TagIdOnFile,
                CylinderValidationEngine.ValidateNewTagId("ab12", "AB12", TagFormat.SixDigitLeftJustified).ViolationId);
            Assert.Null(CylinderValidationEngine.ValidateNewTagId("ab13", "AB12", TagFormat.SixDigitLeftJustified));
        }

        [Fact]
        public void RetestDate_RequiredParsedAndInTheFuture()
        {
            // The second argument makes a blank date an error, so the same blank passes when it is
            // false.
            Assert.Equal("Non-blank date required", CylinderValidationEngine.ValidateRetestDate("", true, false).ViolationMessage);
            Assert.Null(CylinderValidationEngine.ValidateRetestDate("", false, false));
            // Month 13 cannot be parsed, which gives "Invalid date" before any check on the
            // future.
            Assert.Equal("Invalid date", CylinderValidationEngine.ValidateRetestDate("13/45/2020", true, false).ViolationMessage);
            // A date a year back is refused only when the third argument is true, so that argument
            // alone demands a future date.
            var past = DateTime.Today.AddYears(-1).ToString("MM/dd/yyyy");
            Assert.Equal("Future date required", CylinderValidationEngine.ValidateRetestDate(past, true, true).ViolationMessage);
            Assert.Null(CylinderValidationEngine.ValidateRetestDate(past, true, false));
        }

        [Fact]
        public void ShelfLifeDate_AcceptsNoneAndRefusesThePast()
        {
            // A date in year 9999 passes, a blank is refused with the second argument true, and a
            // date three days back gets DateMustBeGreaterThanToday.
            Assert.Null(CylinderValidationEngine.ValidateShelfLifeDate("12/31/9999", true));
            Assert.Equal(ValidationViolationIdCatalog.InvalidBlankDate, CylinderValidationEngine.ValidateShelfLifeDate("", true).ViolationId);
            Assert.Equal(ValidationViolationIdCatalog.DateMustBeGreaterThanToday,
                CylinderValidationEngine.ValidateShelfLifeDate(DateTime.Today.AddDays(-3).ToString("MM/dd/yyyy"), true).ViolationId);
        }

        [Fact]
        public void Volume_BlankZeroNegativeIllegalAndTooLong()
        {
            // Each bad volume gets its own result: whitespace is blank, "0" is zero, "-4" is
            // negative rather than an illegal character, "4x" is illegal, and "12.5" passes.
            Assert.Equal(ValidationViolationIdCatalog.InvalidBlankVolume, CylinderValidationEngine.ValidateVolume(" ").ViolationId);
            Assert.Equal("Non-zero value required", CylinderValidationEngine.ValidateVolume("0").ViolationMessage);
            Assert.Equal("Negative value is invalid", CylinderValidationEngine.ValidateVolume("-4").ViolationMessage);
            Assert.Equal(ValidationViolationIdCatalog.InvalidIllegalCharactersForVolume, CylinderValidationEngine.ValidateVolume("4x").ViolationId);
            Assert.Null(CylinderValidationEngine.ValidateVolume("12.5"));
            // With 2 as the second argument, nine integer digits and two decimals pass, a third
            // decimal fails, and a second decimal point fails too.
            Assert.Null(CylinderValidationEngine.ValidateVolumeLength("123456789.12", 2));
            Assert.NotNull(CylinderValidationEngine.ValidateVolumeLength("123456789.123", 2));
            Assert.NotNull(CylinderValidationEngine.ValidateVolumeLength("1.2.3", 2));
        }
    }

    public class ModelCopyAndConvertTests
    {
        /// <summary>
        /// One type holds a value, a string, a list and an enum with a converter attribute, so it
        /// serves the copy, mapping and converter tests alike.
        /// </summary>
        private class Sample
        {
            public int Count { get; set; }
            public string Name { get; set; }
            public List<string> Tags { get; set; }
            [JsonConverter(typeof(CylinderSourceTypeConverter))]
            public CylinderSourceType Source { get; set; }
        }

        [Fact]
        public void CopiesAreDeepAndMappingTruncatesFloats()
        {
            // The source keeps one tag after the copy gains a second, so Copy gives the copy its
            // own list rather than the source's reference.
            var source = new Sample { Count = 3, Name = "A", Tags = new List<string> { "x" } };
            var copy = ModelCopier.Copy(source);
            copy.Tags.Add("y");
            Assert.Single(source.Tags);
            Assert.Equal(3, ModelMapper.CopyObject(source).Count);
            // The anonymous object's Count of 2.9 maps into the int Count as 2, so fractions are
            // truncated, not rounded.
            Assert.Equal(2, ModelMapper.MapObject<Sample, object>(new { Count = 2.9 }).Count);
        }

        [Fact]
        public void EnumConverter_ReadsNumbersNamesAndDefaultsToNone()
        {
            // The converter reads both the number 99 and the string "99" as DataServicesConvert, a
            // JSON null as None, and writes the value back as the bare number 99.
            Assert.Equal(CylinderSourceType.DataServicesConvert, JsonConvert.DeserializeObject<Sample>("{\"Source\":99}").Source);
            Assert.Equal(CylinderSourceType.DataServicesConvert, JsonConvert.DeserializeObject<Sample>("{\"Source\":\"99\"}").Source);
            Assert.Equal(CylinderSourceType.None, JsonConvert.DeserializeObject<Sample>("{\"Source\":null}").Source);
            Assert.Contains("\"Source\":99", JsonConvert.SerializeObject(new Sample { Source = CylinderSourceType.DataServicesConvert }));
        }
    }

    public class PurchaseOrderHelperTests
    {
        /// <summary>
        /// The PO number is padded with spaces on both sides, so each test also checks that lookups
        /// and returned numbers come out trimmed; by default the PO started yesterday and has no
        /// expiration date.
        /// </summary>
        private static BlanketPoInformation Po(string number, PurchaseOrderType type, int startInDays = -1, int? expiresInDays = null)
        {
            return new BlanketPoInformation
            {
                PoNumber = " " + number + " ",
                PurchaseOrderType = type,
                StartDate = DateTime.Today.AddDays(startInDays),
                ExpirationDate = expiresInDays.HasValue ? DateTime.Today.AddDays(expiresInDays.Value) : (DateTime?)null
            };
        }

        [Fact]
        public void DefaultPo_PrefersAnActivePoOfTheKindThenBothThenTheBlanket()
        {
            // GAS-OLD expired yesterday and HG starts in five days, so BOTH is the only PO in
            // force; it is the default for true (gas) and false alike.
            var helper = new PurchaseOrderHelper(new[]
            {
                Po("GAS-OLD", PurchaseOrderType.Gas, expiresInDays: -1),
                Po("BOTH", PurchaseOrderType.Both),
                Po("HG", PurchaseOrderType.Hardgood, startInDays: 5)
            }, " BLANKET ");
            Assert.Equal("BOTH", helper.GetDefaultPoNumber(true));
            Assert.Equal("BOTH", helper.GetDefaultPoNumber(false));
            // With no PO list the blanket number is returned, trimmed.
            Assert.Equal("BLANKET", new PurchaseOrderHelper(null, " BLANKET ").GetDefaultPoNumber(true));
        }

        [Fact]
        public void InvalidPoDialog_SaysUnknownExpiredOrNotStarted()
        {
            var helper = new PurchaseOrderHelper(new[] { Po("OLD", PurchaseOrderType.Gas, expiresInDays: -2), Po("NEW", PurchaseOrderType.Hardgood, startInDays: 3) }, null);
            // True asks about a gas PO and puts "Gas" and "gas" into the title and message; the
            // hardgood check below with false leaves the kind out.
            var unknown = helper.GetInvalidPurchaseOrderDialog("X1", null, true);
            Assert.Equal("Unknown Gas P/O Number", unknown.Title);
            Assert.Equal("X1 is not a known gas purchase order number.", unknown.Message);
            // Lowercase "old" still finds " OLD ", and the message quotes the number as it is
            // filed.
            Assert.Equal("OLD is an expired gas purchase order number.", helper.GetInvalidPurchaseOrderDialog("old", null, true).Message);
            Assert.Equal("NEW purchase order number has a future start date.", helper.GetInvalidPurchaseOrderDialog("NEW", null, false).Message);
            // For the not-yet-started NEW, with the callback returning true, the warning image is
            // fully opaque.
            Assert.Equal(1, helper.GetPoWarningImageOpacity("NEW", () => true, false));
        }
    }

    public class ActionLockCoordinatorTests
    {
        [Fact]
        public void ALockedActionRefusesUntilUnlockedAndTheDelayPasses()
        {
            var name = "tests://" + Guid.NewGuid();
            // The first call succeeds and locks the name, which the refused second call shows.
            Assert.True(ActionLockCoordinator.CanActionExecute(name));
            Assert.False(ActionLockCoordinator.CanActionExecute(name));
            ActionLockCoordinator.UnlockActionWithDelay(name);
            // The default unlock delay still keeps the name locked right after the unlock call,
            // while a negative delay frees it at once.
            Assert.False(ActionLockCoordinator.CanActionExecute(name, false));
            ActionLockCoordinator.UnlockActionWithDelay(name, TimeSpan.FromSeconds(-1));
            Assert.True(ActionLockCoordinator.CanActionExecute(name, false));
        }

        [Fact]
        public void UnlockAllActionsByPrefixKeepsTheOthers()
        {
            var prefix = "tests://" + Guid.NewGuid();
            // Only the first name starts with the prefix; the second merely contains it.
            ActionLockCoordinator.LockAction(prefix + "/save");
            ActionLockCoordinator.LockAction("other" + prefix);
            // UnlockAllActions matches by prefix, so prefix + "/save" is freed and "other" +
            // prefix stays locked.
            ActionLockCoordinator.UnlockAllActions(prefix);
            Assert.True(ActionLockCoordinator.CanActionExecute(prefix + "/save", false));
            Assert.False(ActionLockCoordinator.CanActionExecute("other" + prefix, false));
        }

        [Fact]
        public void AnActionThatThrowsCanRunAgainAfterTheDelay()
        {
            var name = "tests://" + Guid.NewGuid();
            // The thrown exception reaches the caller, and after the 600 ms sleep the name is free
            // again, so the lock is released after a failure too, within that time.
            Assert.Throws<InvalidOperationException>(() => ActionLockCoordinator.LockExecuteUnlockDelay(() => throw new InvalidOperationException(), name));
            System.Threading.Thread.Sleep(600);
            Assert.True(ActionLockCoordinator.CanActionExecute(name, false));
        }
    }

    public class BarcodeTests
    {
        [Fact]
        public void ASeventeenCharacterCodeAndAShortGs1CodeKeepTheirData()
        {
            // A 17-character code is kept whole, and a five-character code marked GS1-128 is kept
            // as given.
            Assert.Equal("01234567890123452", new Barcode("01234567890123452").PrimaryBarcode);
            Assert.Equal("12345", new Barcode("12345", ScanType.Successful, "GS1-128").PrimaryBarcode);
        }
    }

    public class SupplierPartTests
    {
        [Fact]
        public void ATextOfTwoCharactersWithoutASpaceIsAllSupplier()
        {
            // The tuple is (supplier, part): two characters without a space all go to the supplier
            // and the part is empty.
            Assert.Equal(Tuple.Create("AB", ""), "AB".ParseStringIntoSupplierPart());
        }
    }
}
