/*
 * Builds the Revit ribbon for each plugin registration and binds every created button to one
 * command slot type taken from a shared queue. Register checks a registration and then walks its
 * tabs, panels and items. Each button created through CreateButtonFromButtonModel dequeues the
 * next slot type and records which plugin command that type stands for. FillButtonFromButtonModel
 * then adds images, tooltip and help. ResolveType later maps a slot type back to its registration
 * and command model, and enumerating the handler yields the registered plugins. Slots are consumed
 * in button creation order, so the queue must hold at least one type for every button across all
 * registrations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Shared.Logging;
using Path = System.IO.Path;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class PluginHandler : IEnumerable<PluginRegistration>
    {
        private readonly UIControlledApplication _application;
        /// <summary>
        /// This is the caller's queue instance, not a copy: each created button dequeues one type
        /// from it, so the caller's queue shrinks as registrations are built, and Dequeue throws
        /// once it is empty.
        /// </summary>
        private readonly Queue<Type> _commandQueue;
        /// <summary>
        /// Maps a slot type to its plugin and command model. It is filled during button creation
        /// and read by ResolveType; a type can be bound only once because Add throws on a duplicate
        /// key.
        /// </summary>
        private readonly Dictionary<Type, CommandData> _commandRelations = new Dictionary<Type, CommandData>();
        /// <summary>
        /// Keyed by ConfigurationKey, so the same configuration cannot be registered twice.
        /// </summary>
        private readonly Dictionary<Guid, PluginRegistration> _pluginRegistrations = new Dictionary<Guid, PluginRegistration>();

        public PluginHandler(UIControlledApplication application, Queue<Type> commandQueue)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            _commandQueue = commandQueue ?? throw new ArgumentNullException(nameof(commandQueue));
        }

        public void Register(PluginRegistration pluginRegistration)
        {
            if (pluginRegistration == null) { throw new ArgumentNullException(nameof(pluginRegistration)); }
            // The root directory must exist because button images are resolved relative to it.
            if (!Directory.Exists(pluginRegistration.RootDirectory)) { throw new DirectoryNotFoundException(pluginRegistration.RootDirectory); }
            // The {1:B} format prints the key as a GUID in braces.
            if (_pluginRegistrations.ContainsKey(pluginRegistration.ConfigurationKey)) { throw new InvalidOperationException(string.Format("{0} with key {1:B} is already registered.", nameof(PluginRegistration), pluginRegistration.ConfigurationKey)); }

            // One translator per registration, built from Revit's UI language, serves every tab
            // caption, panel title, button text and tooltip of this plugin.
            TranslationModelReader languageModelReader = new TranslationModelReader(LanguageTypeToCultureInfoConverter.Convert(_application.ControlledApplication.Language));

            foreach (TabModel tabModel in pluginRegistration.Model.UserInterfaceModel.Tabs)
            {
                CreateTabFromTabModel(pluginRegistration, tabModel, languageModelReader);
            }

            // The registration is recorded only after all its tabs are built, so one whose ribbon
            // construction throws is not enumerated later, although slots it already bound stay
            // resolvable.
            _pluginRegistrations.Add(pluginRegistration.ConfigurationKey, pluginRegistration);
        }

        private void CreateTabFromTabModel(PluginRegistration pluginRegistration, TabModel tabModel, TranslationModelReader languageModelReader)
        {
            // Without a translation the tab gets a random 32-digit hex name, so it cannot share a
            // title with another tab.
            if (!languageModelReader.TryGetTranslation(tabModel.Caption, out string tabTitle)) { tabTitle = Guid.NewGuid().ToString("N"); }
            // A creation failure is logged and not rethrown, so the panels below are still
            // attempted under tabTitle.
            try { _application.CreateRibbonTab(tabTitle); }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex) { LoggerSingleton.Instance.AddException(ex); }
#pragma warning restore CA1031 // Do not catch general exception types

            foreach (PanelModel panelModel in tabModel.Panels)
            {
                // Each panel gets a fresh internal name so panels never collide even when their
                // titles match; the visible title is set separately.
                string panelInternalName = Guid.NewGuid().ToString("N");
                if (!languageModelReader.TryGetTranslation(panelModel.Caption, out string panelText)) { panelText = panelInternalName; }

                RibbonPanel ribbonPanel = _application.CreateRibbonPanel(tabTitle, panelInternalName);
                ribbonPanel.Title = panelText;

                foreach (PanelItemModel panelItem in panelModel.Items)
                {
                    // Each case consumes one queued slot per button it creates, in the order the
                    // buttons are built.
                    switch (panelItem)
                    {
                        case PushButtonModel pushButtonModel:
                            PushButtonData pushButtonData = CreateButtonFromButtonModel(pluginRegistration, pushButtonModel, languageModelReader);
                            // AddItem returns a general RibbonItem; the cast confirms a push
                            // button was built from the data.
                            PushButton pushButton = ribbonPanel.AddItem(pushButtonData) as PushButton ?? throw new InvalidCastException("New panel item is no PushButton");
                            FillButtonFromButtonModel(pluginRegistration, pushButtonModel, pushButton, languageModelReader);
                            break;

                        case SplitButtonModel splitButtonModel:
                            PushButtonData masterPushButtonData = CreateButtonFromButtonModel(pluginRegistration, splitButtonModel, languageModelReader);
                            // The split button reuses the master button's text under its own
                            // random name, and its contextual help comes from the split model.
                            SplitButtonData splitButtonData = new SplitButtonData(Guid.NewGuid().ToString("N"), masterPushButtonData.Text);
                            SplitButton splitButton = ribbonPanel.AddItem(splitButtonData) as SplitButton ?? throw new InvalidCastException("New panel item is no SplitButton");
                            SetContextualHelp(splitButton, splitButtonModel);
                            PushButton masterPushButton = splitButton.AddPushButton(masterPushButtonData) ?? throw new InvalidCastException("New panel item is no PushButton");
                            // The master stays the visible face: with synchronization off, picking
                            // a child does not make it the current button.
                            splitButton.CurrentButton = masterPushButton;
                            splitButton.IsSynchronizedWithCurrentItem = false;
                            FillButtonFromButtonModel(pluginRegistration, splitButtonModel, masterPushButton, languageModelReader);
                            foreach (PushButtonModel buttonModel in splitButtonModel.PushButtons)
                            {
                                PushButtonData childPushButtonData = CreateButtonFromButtonModel(pluginRegistration, buttonModel, languageModelReader);
                                PushButton childPushButton = splitButton.AddPushButton(childPushButtonData) ?? throw new InvalidCastException("New panel item is no PushButton");
                                FillButtonFromButtonModel(pluginRegistration, buttonModel, childPushButton, languageModelReader);
                                // Child separators go inside the split button's list, apart from
                                // the panel separator added after the whole item.
                                if (buttonModel.IsFollowedBySplitter) { splitButton.AddSeparator(); }
                            }
                            break;

                        case StackedButtonsModel stackedButtonsModel:
                            // Buttons are buffered and flushed in stacks of three, with a final
                            // stack of one or two at the last index. For example, five models are
                            // stacked 0 to 2 at index 2, wait at index 3, then stacked 3 and 4 at
                            // index 4.
                            List<PushButtonData> stackedButtons = new List<PushButtonData>();
                            var pushButtonCount = stackedButtonsModel.PushButtons.Count;
                            for (int buttonIndex = 0; buttonIndex < pushButtonCount; buttonIndex++)
                            {
                                var isLastButtonIndex = buttonIndex == stackedButtonsModel.PushButtons.Count - 1;
                                stackedButtons.Add(CreateButtonFromButtonModel(pluginRegistration, stackedButtonsModel.PushButtons[buttonIndex], languageModelReader));
                                IList<RibbonItem> createdRibbonItems;
                                var createdRibbonItemCount = stackedButtons.Count;
                                switch (createdRibbonItemCount)
                                {
                                    // A single leftover at the end is added as an ordinary item
                                    // instead of a stack.
                                    case 1 when isLastButtonIndex:
                                        createdRibbonItems = new List<RibbonItem> { ribbonPanel.AddItem(stackedButtons[0]) };
                                        stackedButtons.Clear();
                                        break;

                                    case 2 when isLastButtonIndex:
                                        createdRibbonItems = ribbonPanel.AddStackedItems(stackedButtons[0], stackedButtons[1]);
                                        stackedButtons.Clear();
                                        break;

                                    case 3:
                                        createdRibbonItems = ribbonPanel.AddStackedItems(stackedButtons[0], stackedButtons[1], stackedButtons[2]);
                                        stackedButtons.Clear();
                                        break;

                                    // One or two buffered buttons before the last index wait for
                                    // more.
                                    case 1:
                                    case 2:
                                        continue;

                                    default:
                                        throw new Exception("Invalid 'StackedButtonsModel'.");
                                }
                                for (var createdRibbonItemIndex = 0; createdRibbonItemIndex < createdRibbonItems.Count; createdRibbonItemIndex++)
                                {
                                    // Only RibbonButton items are filled; any other returned item
                                    // keeps its defaults.
                                    if (createdRibbonItems[createdRibbonItemIndex] is RibbonButton stackedRibbonButton)
                                    {
                                        // functionalIndex is the model index of the first button
                                        // in the flushed group: at buttonIndex 4 with two created
                                        // items it is 3, so the items map to models 3 and 4.
                                        var functionalIndex = buttonIndex + 1 - createdRibbonItemCount;
                                        PushButtonModel stackedButtonModel = stackedButtonsModel.PushButtons[functionalIndex + createdRibbonItemIndex];
                                        FillButtonFromButtonModel(pluginRegistration, stackedButtonModel, stackedRibbonButton, languageModelReader);
                                    }
                                }
                            }
                            break;

                        default:
                            // A null item matches no type pattern and ends here as well, reported
                            // with a null actual value.
                            throw new ArgumentOutOfRangeException("panelItemModel", panelItem?.GetType(), null);
                    }
                    // Panel-level separator after the whole item, whatever its kind.
                    if (panelItem.IsFollowedBySplitter) { ribbonPanel.AddSeparator(); }
                }
            }
        }

        private PushButtonData CreateButtonFromButtonModel(PluginRegistration pluginRegistration, ButtonModel buttonModel, TranslationModelReader languageModelReader)
        {
            // The slot is taken before the command lookup, so a button whose command is missing
            // still consumes one slot before throwing.
            Type commandType = _commandQueue.Dequeue();

            if (!pluginRegistration.Model.Commands.TryGetValue(buttonModel.Command, out var registeredCommandModel))
                throw new Exception("Command with id " + buttonModel.Command.ToString("B") + " not found.");

            // Binding the slot type here is what lets ResolveType answer for this button later.
            _commandRelations.Add(commandType, new CommandData(pluginRegistration, registeredCommandModel));
            // An empty Identifier gets a fresh GUID, so the button name is unique but differs each
            // time the button is built.
            Guid buttonGuid = buttonModel.Identifier.Equals(Guid.Empty) ? Guid.NewGuid() : buttonModel.Identifier;
            string buttonName = buttonGuid.ToString("N");
            if (!languageModelReader.TryGetTranslation(buttonModel.Caption, out string buttonText)) { buttonText = buttonName; }
            // The slot type serves as both command class and availability class, so Revit asks the
            // same type whether the button is enabled.
            return new PushButtonData(buttonName, buttonText, commandType.Assembly.Location, commandType.FullName) { AvailabilityClassName = commandType.FullName };
        }

        private void FillButtonFromButtonModel(PluginRegistration pluginRegistration, ButtonModel buttonModel, RibbonButton ribbonButton, TranslationModelReader languageModelReader)
        {
            // Each image, the tooltip and the tooltip image are set only when their lookup
            // succeeds; otherwise that property is left unset.
            if (EnvironmentPathManager.CreateRootedFilename(pluginRegistration.RootDirectory, buttonModel.SmallImageFilename, out string fullFilename)) { ribbonButton.Image = new BitmapImage(new Uri(Path.GetFullPath(fullFilename))); }
            if (EnvironmentPathManager.CreateRootedFilename(pluginRegistration.RootDirectory, buttonModel.LargeImageFilename, out string fullFilenameLarge)) { ribbonButton.LargeImage = new BitmapImage(new Uri(Path.GetFullPath(fullFilenameLarge))); }
            if (languageModelReader.TryGetTranslation(buttonModel.ToolTip, out string translatedText)) { ribbonButton.ToolTip = translatedText; }
            if (EnvironmentPathManager.CreateRootedFilename(pluginRegistration.RootDirectory, buttonModel.TooltipImageFilename, out string fullTooltipImageFilename)) { ribbonButton.ToolTipImage = new BitmapImage(new Uri(Path.GetFullPath(fullTooltipImageFilename))); }
            SetContextualHelp(ribbonButton, buttonModel);
        }

        private void SetContextualHelp(RibbonButton ribbonButton, ButtonModel buttonModel)
        {
            // When both a URL and a CHM file are given, the CHM call comes last.
            if (!string.IsNullOrEmpty(buttonModel.ContextHelpUri)) { ribbonButton.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, buttonModel.ContextHelpUri)); }
            if (!string.IsNullOrEmpty(buttonModel.ContextHelpChm)) { ribbonButton.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile, buttonModel.ContextHelpChm)); }
        }

        public CommandData ResolveType(Type type)
        {
            if (type == null) { throw new ArgumentNullException(nameof(type)); }
            // Lookup is by exact type, so the concrete slot subclass must be passed, not a base
            // type.
            if (_commandRelations.TryGetValue(type, out CommandData commandData)) { return commandData; }
            throw new Exception("Unable to resolve type '" + type.Name + "'");
        }

        public IEnumerator<PluginRegistration> GetEnumerator()
        {
            // Registrations are yielded in the dictionary's enumeration order.
            return _pluginRegistrations.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
