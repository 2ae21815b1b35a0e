/*
 * Builds the Revit ribbon for each plugin registration and links every button to a command. Each
 * button needs a concrete class, so every button built takes the next slot type from a shared
 * queue and uses it as its command and availability class. _commandRelations records which
 * registration and command model each slot type stands for, and ResolveType looks that up when a
 * slot runs. Tabs hold panels, and panels hold push buttons, split buttons or stacked groups.
 * Registrations are kept by configuration key and can be enumerated.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class PluginHandler : IEnumerable<PluginRegistration>
    {
        private readonly UIControlledApplication _application;
        /// <summary>
        /// Each button built, across all registrations, takes the next type from this queue. More
        /// buttons than queued types make Dequeue throw InvalidOperationException.
        /// </summary>
        private readonly Queue<Type> _commandQueue;
        /// <summary>
        /// Keyed by the slot type taken from the queue. Each dequeued type is added once, so Add
        /// throws only if the queue held the same type twice.
        /// </summary>
        private readonly Dictionary<Type, CommandData> _commandRelations = new Dictionary<Type, CommandData>();
        private readonly Dictionary<Guid, PluginRegistration> _pluginRegistrations = new Dictionary<Guid, PluginRegistration>();

        public PluginHandler(UIControlledApplication application, Queue<Type> commandQueue)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            _commandQueue = commandQueue ?? throw new ArgumentNullException(nameof(commandQueue));
        }

        /// <summary>
        /// Checks that the root directory exists and the key is new, builds every tab with
        /// translations in Revit's current UI language, and only then records the registration. An
        /// exception while building leaves the registration out of the enumeration, while ribbon
        /// items already added stay in place.
        /// </summary>
        public void Register(PluginRegistration pluginRegistration)
        {
            if (pluginRegistration == null)
            {
                throw new ArgumentNullException(nameof(pluginRegistration));
            }

            if (Directory.Exists(pluginRegistration.RootDirectory) == false)
            {
                throw new DirectoryNotFoundException(pluginRegistration.RootDirectory);
            }

            if (_pluginRegistrations.ContainsKey(pluginRegistration.ConfigurationKey))
            {
                throw new InvalidOperationException($@"{nameof(PluginRegistration)} with key {pluginRegistration.ConfigurationKey:B} is already registered.");
            }

            var translationModelReader = new TranslationModelReader(LanguageTypeConverter.ToCultureInfo(_application.ControlledApplication.Language));

            foreach (TabModel tabModel in pluginRegistration.Model.UserInterfaceModel.Tabs)
            {
                CreateTabFromTabModel(pluginRegistration, tabModel, translationModelReader);
            }

            _pluginRegistrations.Add(pluginRegistration.ConfigurationKey, pluginRegistration);
        }

        private void CreateTabFromTabModel(PluginRegistration pluginRegistration, TabModel tabModel, TranslationModelReader languageModelReader)
        {
            if (languageModelReader.TryGetTranslation(tabModel.Caption, out string tabText) == false)
            {
                // Without a caption translation, the tab is named with a random GUID in 32-digit
                // form.
                tabText = Guid.NewGuid().ToString(@"N");
            }

            // A failed tab creation is only logged, and building continues with CreateRibbonPanel
            // under the same tab name.
            try
            {
                _application.CreateRibbonTab(tabText);
            }
            catch (Exception ex)
            {
                LoggerSingleton.Instance.AddException(ex);
            }

            foreach (PanelModel panelModel in tabModel.Panels)
            {
                // The panel's internal name is always a fresh GUID, so internal names never
                // collide. The displayed title falls back to that GUID when no caption translation
                // exists.
                string paneName = Guid.NewGuid().ToString(@"N");
                if (languageModelReader.TryGetTranslation(panelModel.Caption, out string panelText) == false)
                {
                    panelText = paneName;
                }

                RibbonPanel ribbonPanel = _application.CreateRibbonPanel(tabText, paneName);
                ribbonPanel.Title = panelText;

                foreach (PanelItemModel panelItemModel in panelModel.Items)
                {
                    switch (panelItemModel)
                    {
                        case PushButtonModel pushButtonModel:
                        {
                            PushButtonData pushButtonData = CreateButtonFromButtonModel(pluginRegistration, pushButtonModel, languageModelReader);

                            // The pattern check both casts the returned RibbonItem and verifies it
                            // before images and tooltips are set on it.
                            if (ribbonPanel.AddItem(pushButtonData) is PushButton pushButton == false)
                            {
                                throw new InvalidCastException(@"New panel item is no PushButton.");
                            }

                            FillButtonFromButtonModel(pluginRegistration, pushButtonModel, pushButton, languageModelReader);
                            break;
                        }
                        case SplitButtonModel splitButtonModel:
                        {
                            // The split button's own model also describes its first (master)
                            // button, which takes a slot type and becomes the current button. Each
                            // child model then takes its own slot type in order and may be
                            // followed by a separator inside the split button.
                            PushButtonData pushButtonData = CreateButtonFromButtonModel(pluginRegistration, splitButtonModel, languageModelReader);
                            // The split button itself gets a random internal name and the master
                            // button's text.
                            var splitButtonData = new SplitButtonData(Guid.NewGuid().ToString(@"N"), pushButtonData.Text);
                            if (ribbonPanel.AddItem(splitButtonData) is SplitButton splitButton == false)
                            {
                                throw new InvalidCastException(@"New panel item is no SplitButton.");
                            }

                            SetContextualHelp(splitButton, splitButtonModel);

                            PushButton masterPushButton = splitButton.AddPushButton(pushButtonData);

                            if (masterPushButton == null)
                            {
                                throw new InvalidCastException(@"New panel item is no PushButton.");
                            }

                            splitButton.CurrentButton = masterPushButton;
                            // With synchronisation off, choosing a child from the drop-down runs
                            // that child without replacing the master as the face of the split
                            // button.
                            splitButton.IsSynchronizedWithCurrentItem = false;
                            FillButtonFromButtonModel(pluginRegistration, splitButtonModel, masterPushButton, languageModelReader);

                            foreach (PushButtonModel childPushButtonModel in splitButtonModel.PushButtons)
                            {
                                PushButtonData childPushButtonData = CreateButtonFromButtonModel(pluginRegistration, childPushButtonModel, languageModelReader);
                                PushButton childPushButton = splitButton.AddPushButton(childPushButtonData);

                                if (childPushButton == null)
                                {
                                    throw new InvalidCastException(@"New panel item is no PushButton.");
                                }

                                FillButtonFromButtonModel(pluginRegistration, childPushButtonModel, childPushButton, languageModelReader);

                                if (childPushButtonModel.IsFollowedBySplitter)
                                {
                                    splitButton.AddSeparator();
                                }
                            }

                            break;
                        }
                        case StackedButtonsModel stackedButtonsModel:
                        {
                            // Buttons are collected in this queue and flushed by AddStackedItems
                            // in groups of three, with a final group of one or two; an empty list
                            // adds nothing. Example with five buttons: indices 0 and 1 wait, and
                            // index 2 flushes three items with pushButtonIndex 2+1-3 = 0. Index 3
                            // waits, and index 4 is last and flushes two items with
                            // pushButtonIndex 4+1-2 = 3.
                            Queue<PushButtonData> pushButtonQueue = new Queue<PushButtonData>();

                            for (int index = 0; index < stackedButtonsModel.PushButtons.Count; index++)
                            {
                                bool isLastStacked = index == stackedButtonsModel.PushButtons.Count - 1;
                                pushButtonQueue.Enqueue(CreateButtonFromButtonModel(pluginRegistration, stackedButtonsModel.PushButtons[index], languageModelReader));

                                IList<RibbonItem> ribbonItems = AddStackedItems(ribbonPanel, pushButtonQueue, isLastStacked);

                                if (ribbonItems != null)
                                {
                                    for (var ribbonItemIndex = 0; ribbonItemIndex < ribbonItems.Count; ribbonItemIndex++)
                                    {
                                        // Only items that are RibbonButtons get filled, but
                                        // ribbonItemIndex still advances, so the following items
                                        // keep their matching models.
                                        if (ribbonItems[ribbonItemIndex] is RibbonButton ribbonButton)
                                        {
                                            int pushButtonIndex = index + 1 - ribbonItems.Count;
                                            PushButtonModel pushButtonModel = stackedButtonsModel.PushButtons[pushButtonIndex + ribbonItemIndex];
                                            FillButtonFromButtonModel(pluginRegistration, pushButtonModel, ribbonButton, languageModelReader);
                                        }
                                    }
                                }
                            }

                            break;
                        }
                        default:
                            throw new ArgumentOutOfRangeException(nameof(panelItemModel), panelItemModel, null);
                    }

                    // Applies to all three item kinds and is added after the whole item.
                    if (panelItemModel.IsFollowedBySplitter)
                    {
                        ribbonPanel.AddSeparator();
                    }
                }
            }
        }

        /// <summary>
        /// Takes the next slot type before looking up the command, so a model with an unknown
        /// command id still uses up a slot before throwing. The internal name is the model
        /// identifier, or a fresh GUID when the identifier is empty, in 32-digit form, and the
        /// button text falls back to that name. Command and availability both point at the slot
        /// type's class in the slot type's own assembly.
        /// </summary>
        private PushButtonData CreateButtonFromButtonModel(PluginRegistration pluginRegistration, ButtonModel buttonModel, TranslationModelReader languageModelReader)
        {
            Type type = _commandQueue.Dequeue();

            if (pluginRegistration.Model.Commands.TryGetValue(buttonModel.Command, out CommandModel commandModel) == false)
            {
                throw new Exception($@"Command with id {buttonModel.Command:B} not found.");
            }

            _commandRelations.Add(type, new CommandData(pluginRegistration, commandModel));

            Guid id = buttonModel.Identifier.Equals(Guid.Empty) ? Guid.NewGuid() : buttonModel.Identifier;
            string name = id.ToString(@"N");

            if (languageModelReader.TryGetTranslation(buttonModel.Caption, out string buttonText) == false)
            {
                buttonText = name;
            }

            return new PushButtonData(name, buttonText, type.Assembly.Location, type.FullName)
            {
                AvailabilityClassName = type.FullName
            };
        }

        /// <summary>
        /// Returns null while more buttons are expected. A single button becomes a normal,
        /// unstacked item only when it is the last one. Two buttons are stacked only when they are
        /// the last ones, and three always stack. The default case is never reached from
        /// CreateTabFromTabModel, because it enqueues before each call and flushes at three.
        /// </summary>
        private static IList<RibbonItem> AddStackedItems(RibbonPanel panel, Queue<PushButtonData> pushButtons, bool lastStacked)
        {
            switch (pushButtons.Count)
            {
                case 1:
                    if (lastStacked)
                    {
                        return new List<RibbonItem> { panel.AddItem(pushButtons.Dequeue()) };
                    }

                    return null;
                case 2:
                    if (lastStacked)
                    {
                        return panel.AddStackedItems(pushButtons.Dequeue(), pushButtons.Dequeue());
                    }

                    return null;
                case 3:
                    return panel.AddStackedItems(pushButtons.Dequeue(), pushButtons.Dequeue(), pushButtons.Dequeue());
                default:
                    throw new Exception(@"Invalid amount of push buttons.");
            }
        }

        /// <summary>
        /// Each image is set only when CreateRootedFilename resolves its filename against the root
        /// directory. A missing image file is logged by SetImage and leaves that image unset. The
        /// tooltip is set only when a translation exists.
        /// </summary>
        private static void FillButtonFromButtonModel(PluginRegistration pluginRegistration, ButtonModel buttonModel, RibbonButton ribbonButton, TranslationModelReader languageModelReader)
        {
            if (EnvironmentPathManager.CreateRootedFilename(pluginRegistration.RootDirectory, buttonModel.SmallImageFilename, out string smallImage))
            {
                SetImage(() => ribbonButton.Image = new BitmapImage(new Uri(Path.GetFullPath(smallImage))));
            }

            if (EnvironmentPathManager.CreateRootedFilename(pluginRegistration.RootDirectory, buttonModel.LargeImageFilename, out string largeImage))
            {
                SetImage(() => ribbonButton.LargeImage = new BitmapImage(new Uri(Path.GetFullPath(largeImage))));
            }

            if (languageModelReader.TryGetTranslation(buttonModel.ToolTip, out string text))
            {
                ribbonButton.ToolTip = text;
            }

            if (EnvironmentPathManager.CreateRootedFilename(pluginRegistration.RootDirectory, buttonModel.TooltipImageFilename, out string tooltipImageFilename))
            {
                SetImage(() => ribbonButton.ToolTipImage = new BitmapImage(new Uri(Path.GetFullPath(tooltipImageFilename))));
            }

            SetContextualHelp(ribbonButton, buttonModel);
        }

        /// <summary>
        /// Images are WPF bitmaps (PresentationCore), made in a method of their own: a host without WPF (Mono) only
        /// loses the image.
        /// </summary>
        private static void SetImage(Action setImage)
        {
            try
            {
                setImage();
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is TypeLoadException)
            {
                LoggerSingleton.Instance.AddException(ex);
            }
        }

        /// <summary>
        /// URL help is applied first and CHM help second, so a model with both gets the CHM call
        /// last.
        /// </summary>
        private static void SetContextualHelp(RibbonButton ribbonButton, ButtonModel buttonModel)
        {
            if (string.IsNullOrEmpty(buttonModel.ContextHelpUri) == false)
            {
                ribbonButton.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, buttonModel.ContextHelpUri));
            }

            if (string.IsNullOrEmpty(buttonModel.ContextHelpChm) == false)
            {
                ribbonButton.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile, buttonModel.ContextHelpChm));
            }
        }

        /// <summary>
        /// Maps the slot type Revit instantiated back to its registration and command model. A type
        /// that no button was built with throws.
        /// </summary>
        public CommandData ResolveType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (_commandRelations.TryGetValue(type, out CommandData commandData))
            {
                return commandData;
            }
            
            throw new Exception(@"Unable to resolve type '" + type.Name + @"'");
        }

        /// <summary>
        /// Enumerates Dictionary values, whose order is not guaranteed to match registration order.
        /// </summary>
        public IEnumerator<PluginRegistration> GetEnumerator()
        {
            return _pluginRegistrations.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
