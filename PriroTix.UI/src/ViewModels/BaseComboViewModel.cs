using Newtonsoft.Json;
using Simplicity.UI.XF.Wizard;
using Peltebex.Order.Models;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Simplicity.Internationalization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Holds the state of a combo meal wizard: the steps loaded so far, the groups and items they
    /// bring, and the options picked per step keyed by the step's ChoiceId.
    /// </summary>
    public class BaseComboViewModel : BaseViewModel, IWizard<ComboChoiceRequestData, MenuComboChoice>
    {
        private readonly List<MenuComboChoice> m_WizardSteps;
        /// <summary>
        /// Keyed by step ChoiceId; each list holds options for that step, unique per pair of option
        /// Id and ChoiceGroupOrder.
        /// </summary>
        private readonly Dictionary<string, List<ComboOptionItem>> m_SelectedComboChoices;
        private readonly List<MenuComboChoiceItem> m_ChoiceItems;
        private readonly List<MenuComboChoiceGroup> m_ChoiceGroups;
        /// <summary>
        /// One entry per loaded step, pairing it with the group picked in it; null until a group is
        /// set.
        /// </summary>
        private readonly List<ComboChoiceChoiceGroup> m_ComboChoiceChoiceGroups;
        public const string FirstStepNumber = "1";

        public BaseComboViewModel()
        {
            m_WizardSteps = new List<MenuComboChoice>();
            m_SelectedComboChoices = new Dictionary<string, List<ComboOptionItem>>();
            m_ChoiceItems = new List<MenuComboChoiceItem>();
            m_ChoiceGroups = new List<MenuComboChoiceGroup>();
            m_ComboChoiceChoiceGroups = new List<ComboChoiceChoiceGroup>();
        }

        #region Properties

        /// <summary>
        /// The current step in the wizard
        /// </summary>
        public MenuComboChoice CurrentStep { get; set; }

        /// <summary>
        /// All the steps in the wizard
        /// </summary>
        public List<MenuComboChoice> Steps => m_WizardSteps;

        private bool m_IsLastStep;
        /// <summary>
        /// Gets or sets a value indicating whether CurrentStep is the LastStep
        /// </summary>
        public bool IsLastStep { get => m_IsLastStep; set { m_IsLastStep = value; OnPropertyChanged(nameof(IsLastStep)); } }

        #endregion Properties

        #region Steps

        /// <summary>
        /// Adds Step to the Collection
        /// </summary>
        private void AddStep(MenuComboChoice step)
        {
            if (step == null) return;
            // Steps are unique by ChoiceId, so reloading a step already fetched adds nothing and
            // keeps its picked group.
            bool exists = m_WizardSteps.Exists(x => x.ChoiceId == step.ChoiceId);
            if (exists) return;
            m_WizardSteps.Add(step);
            // The group pairing is created together with the step, so every step in m_WizardSteps
            // has exactly one pairing.
            m_ComboChoiceChoiceGroups.Add(new ComboChoiceChoiceGroup { Step = step, SelectedComboChoiceGroup = null });
            if (step.ChoiceGroups == null) return;
            foreach (MenuComboChoiceGroup group in step.ChoiceGroups)
            {
                if (group?.Items != null)
                {
                    m_ChoiceItems.AddRange(group.Items);
                }
                // Groups are added even when their Items is null, so GetChoiceGroups can hold
                // groups with no items in GetChoiceItems.
                m_ChoiceGroups.Add(group);
            }
        }

        /// <summary>
        /// Gets the current fulfilment method name
        /// </summary>
        /// <param name="fulfilmentMethod"></param>
        /// <returns></returns>
        private string GetFulfilmentMethod(OrderFulfilmentMethod fulfilmentMethod)
        {
            return Enum.GetName(typeof(OrderFulfilmentMethod), fulfilmentMethod);
        }

        /// <summary>
        /// Sets a selected group for the given step
        /// </summary>
        /// <param name="selectedGroup">The selected group in the current step</param>
        /// <returns></returns>
        public MenuComboChoiceGroup SetSelectedComboChoiceGroup(MenuComboChoiceGroup selectedGroup)
        {
            // A null group leaves the current pick unchanged rather than clearing it; it is still
            // returned.
            if (selectedGroup != null)
            {
                // Only a step that went through AddStep has a pairing; for any other CurrentStep
                // the pick is dropped silently.
                ComboChoiceChoiceGroup comboChoice = m_ComboChoiceChoiceGroups.FirstOrDefault(x => x.Step.ChoiceId == CurrentStep?.ChoiceId);
                if (comboChoice != null)
                {
                    comboChoice.SelectedComboChoiceGroup = selectedGroup;
                }
            }
            return selectedGroup;
        }

        /// <summary>
        /// Gets the selected group in the current step
        /// </summary>
        /// <returns></returns>
        public MenuComboChoiceGroup GetSelectedComboChoiceGroup()
        {
            return m_ComboChoiceChoiceGroups.FirstOrDefault(x => x.Step.ChoiceId == CurrentStep?.ChoiceId)?.SelectedComboChoiceGroup;
        }

        /// <summary>
        /// Retruns the next step in the Wizard
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<MenuComboChoice> GetNextStep(string token, string restaurantId, string buildId, string comboId, string choiceNumber, ComboChoiceRequestData comboChoices)
        {
            MenuComboChoice retVal = null;
            try
            {
                Request request = new Request();

                Services.DataResponse<MenuComboChoice> result = await request.GetComboNextStep(token, restaurantId, buildId, comboId, choiceNumber, GetFulfilmentMethod(ApplicationModel.Instance.OrderFulfilmentMethod), comboChoices);
                // When this check fails no popup or tracking happens here and null is returned.
                if (await VerifyServiceResponse(result).ConfigureAwait(true))
                {
                    if (result.StatusCode == HttpStatusCode.OK && result.ErrorCode == 0)
                    {
                        // A successful reply with no data returns null without adding a step.
                        if (result.Data != null)
                        {
                            retVal = result.Data;
                            AddStep(result.Data);
                        }

                        return retVal;
                    }

                    if (result.ErrorCode == -1)
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.Combo, ApiEndpoint.GetOrderComboChoices, result.ErrorCode, result.StatusCode);
                        await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.Combo, result.ErrorDetail, result.ErrorDescription).ConfigureAwait(true);
                    }
                    else if (ErrorMessageHelper.IsServiceProviderError(result.ErrorDetail, "MENU-3017") || ErrorMessageHelper.IsServiceProviderError(result.ErrorDetail, "ORDR-3008") ||
                        ErrorMessageHelper.IsServiceProviderError(result.ErrorDetail, "ORDR-3047"))
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.Combo, ApiEndpoint.GetOrderComboChoices, result.ErrorCode, result.StatusCode);
                        // Item ids named in the first error detail are passed on so the
                        // out-of-stock message can name them from the cached menus.
                        System.Collections.Generic.List<string> ids = result.ErrorDetail?.FirstOrDefault()?.Detail?.ItemIds;
                        PriroTix.UI.Helpers.LocationMenuCache menu = await PriroTix.UI.Helpers.LocationMenuCacheHelper.GetSelectedRestaurantDataAsync();
                        PriroTix.UI.Helpers.CountryMenuCache countryMenu = await PriroTix.UI.Helpers.CountryMenuCacheHelper.GetDataAsync();
                        string errorMessage = PriroTix.UI.Helpers.ErrorMessageHelper.GetFullErrorCode(result.ErrorCode, (int)result.StatusCode, 49, result.ErrorDetail); ;
                        await ShowOutOfStockMessage(errorMessage, ids, menu, countryMenu);
                        // Tells listeners the combo could not load before leaving the page; the
                        // back navigation is not awaited.
                        Xamarin.Forms.MessagingCenter.Send(Helpers.MessagingHelper.MsgObj, "COMBO_NOT_LOADED");
                        Helpers.NavigationHelper.GoBackAsync(true);
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.Combo, Helpers.ApiEndpoint.GetOrderComboChoices, result.ErrorCode, result.StatusCode);
                        await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.Combo, result.ErrorDetail, result.ErrorDescription).ConfigureAwait(true);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation requested by this view model, or one after disposal, is treated
                // as deliberate and shows nothing.
                if (!IsDisposed && CancellationSource?.IsCancellationRequested != true)
                {
                    PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception e)
            {
                // Network failures are not tracked or shown here; only other exceptions raise the
                // generic error.
                if (!Helpers.NetworkHelper.IsNetworkException(e))
                {
                    AppCenterHelper.TrackException(e, PageType.Combo);
                    await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Combo).ConfigureAwait(true);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the Next Step in the wizard
        /// </summary>
        /// <returns></returns>
        public MenuComboChoice GoToNextStep()
        {
            // Steps are ordered by ChoiceOrder, not by load order; returns null at the last step.
            // CurrentStep must be set or this throws.
            return m_WizardSteps.OrderBy(x => x.ChoiceOrder).FirstOrDefault(x => x.ChoiceOrder > CurrentStep.ChoiceOrder);
        }

        /// <summary>
        /// Returns the Previous Step in the wizard
        /// </summary>
        /// <returns></returns>
        public MenuComboChoice GoToPreviousStep()
        {
            // Returns null at the first step; CurrentStep must be set.
            return m_WizardSteps.OrderByDescending(x => x.ChoiceOrder).FirstOrDefault(x => x.ChoiceOrder < CurrentStep.ChoiceOrder);
        }

        /// <summary>
        /// Returns the Last Step in the wizard
        /// </summary>
        /// <returns></returns>
        public MenuComboChoice GoToLastStep()
        {
            // The last step among those loaded so far, not necessarily the last step of the combo.
            return m_WizardSteps.OrderBy(x => x.ChoiceOrder).LastOrDefault();
        }

        #endregion Steps

        #region ComboChoices

        /// <summary>
        /// Adds a ComboChoice to the Selected Collection for the CurrentStep
        /// </summary>
        /// <param name="quantity"></param>
        /// <param name="isSelected"></param>
        /// <param name="comboChoiceId"></param>
        /// <param name="group"></param>
        public void AddComboChoice(string comboChoiceId, int quantity, bool isSelected, int choiceGroupOrder, MenuComboChoiceGroup group = null, string buildId = null)
        {
            // Without a current step there is no key to file the choice under, so the call does
            // nothing.
            if (string.IsNullOrEmpty(comboChoiceId) || CurrentStep == null) return;
            ComboOptionItem comboOptionItem = new ComboOptionItem
            {
                Id = comboChoiceId,
                Quantity = quantity,
                Group = group ?? GetSelectedComboChoiceGroup(),
                IsSelected = isSelected,
                ChoiceGroupOrder = choiceGroupOrder,
                BuildId = buildId
            };
            bool keyExist = m_SelectedComboChoices?.ContainsKey(CurrentStep.ChoiceId) == true;
            if (keyExist)
            {
                List<ComboOptionItem> currentList = m_SelectedComboChoices[CurrentStep.ChoiceId];
                // The same option may be picked once per ChoiceGroupOrder; a repeat is ignored and
                // keeps its first quantity and flags.
                bool exists = currentList.Exists(x => x.Id == comboChoiceId && x.ChoiceGroupOrder == choiceGroupOrder);
                if (!exists)
                {
                    m_SelectedComboChoices[CurrentStep.ChoiceId].Add(comboOptionItem);
                }
            }
            else
            {
                m_SelectedComboChoices?.Add(CurrentStep.ChoiceId, new List<ComboOptionItem> { comboOptionItem });
            }
        }

        /// <summary>
        /// Removes the given ComboChoice from the Selected ComboChoices collection for the given CurrentStep
        /// </summary>
        /// <param name="comboChoiceId"></param>
        public void RemoveComboChoice(string comboChoiceId, int choiceGroupOrder)
        {
            if (string.IsNullOrEmpty(comboChoiceId) || CurrentStep == null) return;
            bool keyExist = m_SelectedComboChoices?.ContainsKey(CurrentStep.ChoiceId) == true;
            if (keyExist)
            {
                List<ComboOptionItem> current = m_SelectedComboChoices[CurrentStep.ChoiceId];
                // Only the first match is removed; AddComboChoice keeps matches unique.
                ComboOptionItem item = current.FirstOrDefault(x => x.Id == comboChoiceId && x.ChoiceGroupOrder == choiceGroupOrder);
                if (item != null)
                {
                    current.Remove(item);
                }
            }
        }

        /// <summary>
        /// Gets the Selected ComboChoice list by the given step
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public List<ComboOptionItem> GetComboChoicesByStep(MenuComboChoice step)
        {
            try
            {
                // The check and the list returned both use the given step.
                if (step == null || m_SelectedComboChoices == null || !m_SelectedComboChoices.Any() || !m_SelectedComboChoices.ContainsKey(step.ChoiceId)) return null;
                return m_SelectedComboChoices[step.ChoiceId];
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.Combo);
            }

            return null;
        }

        /// <summary>
        /// Gets the Selected ComboChoice list by the given step and Group
        /// </summary>
        /// <param name="step"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public List<ComboOptionItem> GetComboChoicesByStepAndGroup(MenuComboChoice step, MenuComboChoiceGroup group)
        {
            if (step == null || m_SelectedComboChoices == null || !m_SelectedComboChoices.Any() || !m_SelectedComboChoices.ContainsKey(step.ChoiceId)) return null;
            if (group != null)
            {
                // Items whose Group is null are left out.
                return m_SelectedComboChoices[step.ChoiceId].Where(x => x.Group?.ChoiceGroupId == group.ChoiceGroupId).ToList();
            }
            return m_SelectedComboChoices[step.ChoiceId];
        }

        /// <summary>
        /// Returns the ComboChoices from all the Selected Steps in the collection that have a step number less than or equal to the CurrentStep number
        /// </summary>
        /// <returns></returns>
        public ComboChoiceRequestData SetComboChoiceRequestData(string menuId)
        {
            if (m_SelectedComboChoices == null || !m_SelectedComboChoices.Any() || CurrentStep == null)
            {
                return new ComboChoiceRequestData { MenuId = menuId };
            }

            // Collects the ids sent to the server: BuildId when present, else the option Id.
            List<string> selectedChoices = new List<string>();

            foreach (KeyValuePair<string, List<ComboOptionItem>> step in m_SelectedComboChoices)
            {
                MenuComboChoice stepItem = Steps.FirstOrDefault(x => x.ChoiceId == step.Key);
                // Must have step with group filled before adding next step to payload.
                if (stepItem == null || stepItem.ChoiceOrder > CurrentStep.ChoiceOrder || step.Value == null
                    || !step.Value.Any()) continue;
                // All steps must have group selected, this is to enable user re-visit a step and update the choice and
                // continue without selecting group. This can happened when the user changes a group's selection in
                // previous step.
                if (CurrentStep.ChoiceId == stepItem.ChoiceId)
                {
                    // Update IsSelected flag based on Selected Group in current step, selected group condition will be
                    // added to payload.
                    foreach (ComboOptionItem comboChoice in step.Value)
                    {
                        // In the current step IsSelected is rewritten from the picked group, so a
                        // change of group drops the earlier group's options from this and later
                        // payloads.
                        if (comboChoice.Group?.ChoiceGroupId == GetSelectedComboChoiceGroup()?.ChoiceGroupId)
                        {
                            comboChoice.IsSelected = true;
                            selectedChoices.Add(comboChoice.BuildId ?? comboChoice.Id);
                        }
                        else
                        {
                            comboChoice.IsSelected = false;
                        }
                    }
                }
                else
                {
                    foreach (ComboOptionItem comboChoice in step.Value)
                    {
                        if (comboChoice.IsSelected)
                        {
                            selectedChoices.Add(comboChoice.BuildId ?? comboChoice.Id);
                        }
                    }
                }
            }

            return new ComboChoiceRequestData
            {
                MenuId = menuId,
                ProductsChosen = selectedChoices
            };
        }

        /// <summary>
        /// Returns all Selected ComboChoices from all the Selected Steps in the collection that have a step number less than or equal to the CurrentStep number
        /// </summary>
        /// <returns></returns>
        public List<ComboOptionItem> GetComboChoices()
        {
            if (m_SelectedComboChoices == null || !m_SelectedComboChoices.Any()) return null;
            List<ComboOptionItem> selectedComboChoices = new List<ComboOptionItem>();

            foreach (KeyValuePair<string, List<ComboOptionItem>> step in m_SelectedComboChoices)
            {
                MenuComboChoice stepItem = Steps.FirstOrDefault(x => x.ChoiceId == step.Key);
                // Skips keys with no loaded step and steps after the current one; CurrentStep must
                // be set.
                if (!(stepItem?.ChoiceOrder <= CurrentStep.ChoiceOrder)) continue;
                // All steps must have group selected, this is to enable user re-visit a step and update the choice and continue without selecting group.
                // This can happened when the user changes a group's selection in previous step.
                if (CurrentStep.ChoiceId == stepItem.ChoiceId)
                {
                    foreach (ComboOptionItem item in step.Value)
                    {
                        if (item.Group?.ChoiceGroupId == GetSelectedComboChoiceGroup()?.ChoiceGroupId)
                        {
                            selectedComboChoices.Add(item);
                        }
                        else
                        {
                            // Removal matches by reference, so an item added from another step
                            // with the same Id stays.
                            if (selectedComboChoices.Exists(x => x.Id == item.Id))
                            {
                                selectedComboChoices.Remove(item);
                            }
                        }
                    }
                }
                else
                {
                    // Earlier steps contribute only the options flagged when their step was
                    // current.
                    selectedComboChoices.AddRange(step.Value.Where(x => x.IsSelected));
                }
            }
            return selectedComboChoices;
        }

        /// <summary>
        /// Gets All Data in the ChoiceItems
        /// </summary>
        public List<MenuComboChoiceItem> GetChoiceItems()
        {
            // Returns the live list; changes by callers reach this view model.
            return m_ChoiceItems;
        }

        /// <summary>
        /// Returns All Data in the ChoiceGroups
        /// </summary>
        /// <returns></returns>
        public List<MenuComboChoiceGroup> GetChoiceGroups()
        {
            return m_ChoiceGroups;
        }

        #endregion Options

        #region Public Properties

        public string Title
        {
            get => m_Title;
            set
            {
                m_Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        private string m_Title;

        public string PreviousText
        {
            get => m_PreviousText;
            set
            {
                m_PreviousText = value;
                OnPropertyChanged(nameof(PreviousText));
            }
        }
        private string m_PreviousText;

        public string NextText
        {
            get => m_NextText;
            set
            {
                m_NextText = value;
                OnPropertyChanged(nameof(NextText));
            }
        }
        private string m_NextText;

        public string CancelText
        {
            get => m_CancelText;
            set
            {
                m_CancelText = value;
                OnPropertyChanged(nameof(CancelText));
            }
        }
        private string m_CancelText;

        public string PageHeader
        {
            get => m_PageHeader;
            set
            {
                m_PageHeader = value;
                OnPropertyChanged(nameof(PageHeader));
            }
        }
        private string m_PageHeader;

        public string ComboChoicesHeader
        {
            get => m_ComboChoicesHeader;
            set
            {
                m_ComboChoicesHeader = value;
                OnPropertyChanged(nameof(ComboChoicesHeader));
            }
        }
        private string m_ComboChoicesHeader;

        public string ComboChoicesDescription
        {
            get => m_ComboChoicesDescription;
            set
            {
                m_ComboChoicesDescription = value;
                OnPropertyChanged(nameof(ComboChoicesDescription));
            }
        }
        private string m_ComboChoicesDescription;

        #endregion Public Properties
    }
}
