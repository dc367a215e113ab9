/*
 * Shows a fixed set of three EI screen definitions as a filterable list and opens the chosen one
 * on the EIS page. Initialize sets the page title and calls LoadData, which deserializes each
 * definition from inline JSON, wraps it in an EisViewModel, appends it to ListItems and then calls
 * FinalizeListItems from the base class. Filtering keeps items whose Title or Description contains
 * the filter text. On selection, the item's screen definition is passed to an IEiScreenViewModel.
 * Navigation then goes to the EIS page, whose view model reads Screen from its own
 * IEiScreenViewModel dependency, and the selection is cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;

using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Newtonsoft.Json;
using StringExtensions = IxreVio.MobileCore.Models.Extensions.StringExtensions;

namespace IxreVio.Tims.ViewModels
{
  /// <summary>
  /// Items are held through the IEisViewModel interface, while LoadData adds concrete EisViewModel
  /// instances.
  /// </summary>
  public class EisListPageViewModel : BaseListPageViewModel<IEisViewModel>
  {
    /// <summary>
    /// Holds the dependency that receives the chosen screen definition; the EiScreenViewModel
    /// property reads it through Value.
    /// </summary>
    private readonly LazyDependency<IEiScreenViewModel> mEiScreenViewModel
      = new LazyDependency<IEiScreenViewModel>();

    protected IEiScreenViewModel EiScreenViewModel => mEiScreenViewModel.Value;

    /// <summary>
    /// Fixed text for the search bar, unlike PageTitle, which is assigned in Initialize rather than
    /// overridden.
    /// </summary>
    public override string SearchBarPlaceholderText
    {
      get
      {
        return "Filter EIS screens";
      }
    }

    /// <summary>
    /// Entry point for the page: the title is set first, then the list is loaded. Calling it again
    /// also calls LoadData again.
    /// </summary>
    public void Initialize()
    {
      PageTitle = "EIS Screens";

      LoadData();
    }

    /// <summary>
    /// All three definitions are deserialized before any item is added. If one JSON string fails to
    /// parse, Json.NET throws here and nothing is appended. ListItems is added to without being
    /// cleared, so each call appends another three items, and FinalizeListItems runs once at the
    /// end.
    /// </summary>
    public void LoadData()
    {
      // Json.NET maps each JSON property onto EiScreenDefinition by name. This definition has the
      // title Plan Of Care and eighteen fields, with TabIndex running from 0 to 17. Some fields
      // carry SelectionItems, whose Rank and Value are given separately; the first list, for
      // example, has Rank 0 paired with Value 1.
      var plan_of_care = JsonConvert.DeserializeObject<EiScreenDefinition>("{ \"PrintOnProofOfDeliveryReceipt\": false, \"ScreenDefinitionId\": \"07aaf6fd-c9f1-e511-8c68-00155d1f160d\", \"ScreenDefinitionRevisionId\": \"c22844ce-79de-e611-97d1-00155d1f160d\", \"ScreenDescription\": \"Plan Of Care\", \"ScreenFieldDefinitions\": [{ \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"FUNCTIONAL LIMITATIONS\", \"ScreenFieldDefinitionId\": \"c32844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"Limitations affect ability to operate equipment\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 1 }, { \"Description\": \"No Limitations\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 0 }, { \"Description\": \"Unable to care for equipment\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"test\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }], \"TabIndex\": 0 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"ACTIVITIES PERMITTED?\", \"ScreenFieldDefinitionId\": \"c42844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 1 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"NUTRITIONAL RISK?\", \"ScreenFieldDefinitionId\": \"c52844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 2 }, { \"FieldType\": 3, \"IsRequired\": false, \"Label\": \"Teaching Assessment\", \"ScreenFieldDefinitionId\": \"c62844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 3 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"PATIENT/CAREGIVER ABLE TO DEMONSTRATE PROPER USE\", \"ScreenFieldDefinitionId\": \"c72844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 4 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"TEACHING MATERIALS PROVIDED IN APPROPRIATE LANGUAG\", \"ScreenFieldDefinitionId\": \"c82844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 5 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"FAMLY/ CAREGIVER SUPPORT\", \"ScreenFieldDefinitionId\": \"c92844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"Patient is independent\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"Patient lives with family/caregiver\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"Patient lives alone, family/caregiver avaialble\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"Patient lives alone and needs support\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }], \"TabIndex\": 6 }, { \"FieldType\": 3, \"IsRequired\": false, \"Label\": \"Suitability of Home\", \"ScreenFieldDefinitionId\": \"ca2844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 7 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"SMOKE ALARM PRESENT?\", \"ScreenFieldDefinitionId\": \"cb2844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 8 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"ADEQUATE SPACE?\", \"ScreenFieldDefinitionId\": \"cc2844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 9 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"PATIENT ADVICED NOT TO SMOKE IN SAME ROOM AS OX?\", \"ScreenFieldDefinitionId\": \"cd2844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 10 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"PATIENT ADVISED ON ELECTRICAL REQUIREMENTS?\", \"ScreenFieldDefinitionId\": \"ce2844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 11 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"ADAPTER PROVIDED?\", \"ScreenFieldDefinitionId\": \"cf2844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 12 }, { \"FieldType\": 1, \"IsRequired\": false, \"Label\": \"OTHER\", \"LengthMax\": 80, \"LengthMin\": 0, \"ScreenFieldDefinitionId\": \"d02844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 13 }, { \"FieldType\": 1, \"IsRequired\": false, \"Label\": \"EQUIPMENT TYPE?\", \"LengthMax\": 80, \"LengthMin\": 0, \"ScreenFieldDefinitionId\": \"d12844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 14 }, { \"FieldType\": 1, \"IsRequired\": false, \"Label\": \"EQUIPMENT SETTINGS:\", \"LengthMax\": 80, \"LengthMin\": 0, \"ScreenFieldDefinitionId\": \"d22844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 15 }, { \"FieldType\": 1, \"IsRequired\": false, \"Label\": \"HRS OF USE:\", \"LengthMax\": 80, \"LengthMin\": 0, \"ScreenFieldDefinitionId\": \"d32844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 16 }, { \"FieldType\": 4, \"IsRequired\": false, \"Label\": \"DATE\", \"ScreenFieldDefinitionId\": \"d42844ce-79de-e611-97d1-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 17 }], \"ScreenTitle\": \"Plan Of Care\" }");
      // The JSON text begins with spaces, which Json.NET skips as whitespace. This screen has
      // eight fields, TabIndex 0 to 7. It is the only one of the three that carries AdviceHeader,
      // AdviceText and FieldDefault. By default Json.NET ignores JSON properties that have no
      // matching member, so these only take effect if the field definition type declares them.
      var equip_settings = JsonConvert.DeserializeObject<EiScreenDefinition>("  { \"PrintOnProofOfDeliveryReceipt\": false, \"ScreenDefinitionId\": \"c940a107-d041-e511-8023-00155d1f16f4\", \"ScreenDefinitionRevisionId\": \"d140a107-d041-e511-8023-00155d1f16f4\", \"ScreenDescription\": \"Equipment Settings, Goals and Services\", \"ScreenFieldDefinitions\": [{ \"FieldType\": 1, \"IsRequired\": false, \"Label\": \"EQUIPMENT TYPE\", \"LengthMax\": 80, \"LengthMin\": 0, \"ScreenFieldDefinitionId\": \"d240a107-d041-e511-8023-00155d1f16f4\", \"SelectionItems\": [], \"TabIndex\": 0 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"NEW BOX\", \"ScreenFieldDefinitionId\": \"9f0ec216-25b6-e511-8c68-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 1 }, { \"FieldType\": 1, \"IsRequired\": false, \"Label\": \"EQUIPMENT SETTINGS\", \"LengthMax\": 80, \"LengthMin\": 0, \"ScreenFieldDefinitionId\": \"d340a107-d041-e511-8023-00155d1f16f4\", \"SelectionItems\": [], \"TabIndex\": 2 }, { \"DecimalDigits\": 0, \"FieldType\": 5, \"IsRequired\": false, \"Label\": \"HOURS OF USE\", \"ScreenFieldDefinitionId\": \"d440a107-d041-e511-8023-00155d1f16f4\", \"SelectionItems\": [], \"TabIndex\": 3 }, { \"FieldType\": 2, \"IsRequired\": false, \"Label\": \"PROBLEM/NEEDS\", \"ScreenFieldDefinitionId\": \"d540a107-d041-e511-8023-00155d1f16f4\", \"SelectionItems\": [], \"TabIndex\": 4 }, { \"AdviceHeader\": \"Knoledgeable operation\", \"AdviceText\": \"Patient/Caregiver will be knowledgable in the save operation, maintenance, cleaning and troubleshooting of delivered equipment\", \"FieldDefault\": false, \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"KNOWLEDGABLE IN THE SAFE OPERATION, MAINTENANCE\", \"ScreenFieldDefinitionId\": \"d640a107-d041-e511-8023-00155d1f16f4\", \"SelectionItems\": [], \"TabIndex\": 5 }, { \"FieldType\": 7, \"IsRequired\": false, \"Label\": \"EQUIPMENT WILL BE MAINTAINED PER COMPANY POLICY\", \"ScreenFieldDefinitionId\": \"d740a107-d041-e511-8023-00155d1f16f4\", \"SelectionItems\": [], \"TabIndex\": 6 }, { \"FieldType\": 2, \"IsRequired\": false, \"Label\": \"COMMENTS\", \"ScreenFieldDefinitionId\": \"d840a107-d041-e511-8023-00155d1f16f4\", \"SelectionItems\": [], \"TabIndex\": 7 }], \"ScreenTitle\": \"Equipment Settings\" }");
      // Third screen: fifteen fields with TabIndex 0 to 14. Ten of them, TabIndex 1 to 10, each
      // carry six SelectionItems with Value 0 to 5 and Rank equal to Value. Its ScreenTitle ends
      // in a space, and deserialization keeps that space as part of the string.
      var ermi_scale = JsonConvert.DeserializeObject<EiScreenDefinition>("{ \"PrintOnProofOfDeliveryReceipt\": false, \"ScreenDefinitionId\": \"076c48e9-b7ce-e511-8c68-00155d1f160d\", \"ScreenDefinitionRevisionId\": \"086c48e9-b7ce-e511-8c68-00155d1f160d\", \"ScreenDescription\": \"ERMI Lower Extremity Functional Scale\", \"ScreenFieldDefinitions\": [{ \"FieldType\": 3, \"IsRequired\": false, \"Label\": \"Activity/Score\", \"ScreenFieldDefinitionId\": \"d3463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 0 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"WALKING BETWEEN ROOM\", \"ScreenFieldDefinitionId\": \"de463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unable to Preform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulity\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 1 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"STANDING FOR 1 HOUR\", \"ScreenFieldDefinitionId\": \"e0463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unable to Perform Activity\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulity\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 2 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"SQUATTING\", \"ScreenFieldDefinitionId\": \"e2463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unable to Perform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficulity\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulity\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 3 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"PUTTING ON SHOES AND SOCKS\", \"ScreenFieldDefinitionId\": \"e4463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unalbe to Perform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulty\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 4 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"LIFTING OBJECTS FROM FLOOR\", \"ScreenFieldDefinitionId\": \"e6463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unable to Perform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulty\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 5 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"USUAL HOUSE WORK\", \"ScreenFieldDefinitionId\": \"e8463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unable to Perform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulty\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 6 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"GOING UP OR DOWN 10 STAIRS\", \"ScreenFieldDefinitionId\": \"ea463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unable to Perform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulty\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 7 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"GETTING IN AND OUT OF THE BATH TUB\", \"ScreenFieldDefinitionId\": \"ec463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unable to Perform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulty\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 8 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"GETTING IN AND OUT OF A CHAIR\", \"ScreenFieldDefinitionId\": \"ee463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unable to Perform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulty\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 9 }, { \"FieldType\": 6, \"IsRequired\": false, \"Label\": \"GETTING IN AND OUT OF A CAR\", \"ScreenFieldDefinitionId\": \"f0463e42-3ecf-e511-8c68-00155d1f160d\", \"SelectionItems\": [{ \"Description\": \"0 Unalbe to Perform\", \"IsHidden\": false, \"Rank\": 0, \"Value\": 0 }, { \"Description\": \"1 Very Difficult\", \"IsHidden\": false, \"Rank\": 1, \"Value\": 1 }, { \"Description\": \"2 Moderate Difficult\", \"IsHidden\": false, \"Rank\": 2, \"Value\": 2 }, { \"Description\": \"3 Little Difficult\", \"IsHidden\": false, \"Rank\": 3, \"Value\": 3 }, { \"Description\": \"4 No Difficulty\", \"IsHidden\": false, \"Rank\": 4, \"Value\": 4 }, { \"Description\": \"N/A\", \"IsHidden\": false, \"Rank\": 5, \"Value\": 5 }], \"TabIndex\": 10 }, { \"DecimalDigits\": 0, \"FieldType\": 5, \"IsRequired\": false, \"Label\": \"TOTAL SCORE\", \"ScreenFieldDefinitionId\": \"df9be7e8-4bcf-e511-8c68-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 11 }, { \"FieldType\": 2, \"IsRequired\": false, \"Label\": \"HOW MANY TIMES PER DAY ARE YOU USING THE DEVICE\", \"ScreenFieldDefinitionId\": \"0d521eab-4bcf-e511-8c68-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 12 }, { \"FieldType\": 2, \"IsRequired\": false, \"Label\": \"HOW MANY MINUTES ARE YOU SPENDING IN STRETCH \", \"ScreenFieldDefinitionId\": \"0f521eab-4bcf-e511-8c68-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 13 }, { \"FieldType\": 2, \"IsRequired\": false, \"Label\": \"ADDITIONAL COMMENTS\", \"ScreenFieldDefinitionId\": \"11521eab-4bcf-e511-8c68-00155d1f160d\", \"SelectionItems\": [], \"TabIndex\": 14 }], \"ScreenTitle\": \"ERMI \" }");

      // The order of these three Add calls is the order of the unfiltered list: Plan Of Care,
      // Equipment Settings, then the third screen.
      ListItems.Add(new EisViewModel(plan_of_care));
      ListItems.Add(new EisViewModel(equip_settings));
      ListItems.Add(new EisViewModel(ermi_scale));

      // Called once, after all three items are added, so the base class finalizes the full set in
      // one pass instead of once per item.
      FinalizeListItems();
    }

    #region Filtering

    /// <summary>
    /// Keeps an item when FilterText appears in its Title or its Description, using the current
    /// culture and ignoring case. Because of the short-circuiting OR, Description is read only when
    /// Title does not match. For example, FilterText "ab" matches a Title "Abc" whatever the
    /// Description holds.
    /// </summary>
    protected override List<IEisViewModel> GetFilteredListItems()
    {
      return ListItems
        .Where(document => document.Title.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
        || document.Description.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
    }

    #endregion Filtering

    #region Private Methods

    /// <summary>
    /// Everything inside runs only when ActionLockCoordinator.CanActionExecute returns true for the
    /// URI built from this method's name. Otherwise nothing happens and SelectedViewModel keeps its
    /// value.
    /// </summary>
    protected override void ItemSelectedAction()
    {
      if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction)), true))
      {
        // The definition is handed over before navigating because EisPageViewModel.Initialize
        // takes its title and description from EiScreenViewModel.Screen.
        EiScreenViewModel.ResetScreen(SelectedViewModel.ScreenDefinition);

        // Navigation uses the EisPage mapping. The selected item is still held here, and is
        // cleared only on the lines after this call.
        NavigateForward(DestinationMappings.EisPage);

        // IsSelected is cleared on the item before SelectedViewModel is set to null. Once the
        // property is null, the item can no longer be reached through it.
        SelectedViewModel.IsSelected = false;
        SelectedViewModel = null;
      }
    }

    #endregion Private Methods
  }
}
