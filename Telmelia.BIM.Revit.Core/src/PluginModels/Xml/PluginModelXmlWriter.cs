/*
 * Writes a plugin model as nested XML elements onto an XmlWriter supplied by the caller.
 * WritePluginModel writes one Plugin element and works downward: name and description
 * translations, branding, user-interface tabs, then panels, panel items and buttons, and last the
 * commands dictionary keyed by Guid. Most helpers open their own element and close it before they
 * return. WritePanelItemModel and WriteButtonModel instead write child elements into whatever
 * element the caller has open, so they must be called between the caller's start and end calls.
 * The order of child elements follows the call order exactly. The writer is never flushed or
 * closed here, since it belongs to the caller.
 */
using System;
using System.Xml;

namespace Telmelia.BIM.Revit.Core.PluginModels.Xml
{
    public sealed class PluginModelXmlWriter
    {
        /// <summary>
        /// Writes exactly one Plugin element at the writer's current position. If a nested model is
        /// null, ArgumentNullException is thrown partway through, and the writer is left with
        /// elements still open.
        /// </summary>
        public void WritePluginModel(XmlWriter writer, PluginModel pluginModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (pluginModel == null)
            {
                throw new ArgumentNullException(nameof(pluginModel));
            }

            writer.WriteStartElement("Plugin");
            
            // The "B" format wraps the Guid in braces, and ToUpperInvariant uppercases the hex
            // digits whatever the culture, e.g. {a1b2c3d4-...} becomes {A1B2C3D4-...}.
            writer.WriteElementString("UpgradeCode", pluginModel.UpgradeCode.ToString("B").ToUpperInvariant());

            // The caller opens the Name element. WriteTranslationModel writes only the
            // Globalization element inside it.
            writer.WriteStartElement("Name");
            WriteTranslationModel(writer, pluginModel.Name);
            writer.WriteEndElement();
           
            writer.WriteStartElement("Description");
            WriteTranslationModel(writer, pluginModel.Description);
            writer.WriteEndElement();
            
            // A null filename still produces the element, because WriteElementString with a null
            // value writes an empty element.
            writer.WriteElementString("SmallImageFilename", pluginModel.SmallImageFilename);
            writer.WriteElementString("LargeImageFilename", pluginModel.LargeImageFilename);
            
            WriteBrandingModel(writer, pluginModel.BrandingModel);
            WriteUserInterfaceModel(writer, pluginModel.UserInterfaceModel);
            WriteCommandModels(writer, pluginModel.Commands);
            
            writer.WriteEndElement();
        }

        private void WriteBrandingModel(XmlWriter writer, BrandingModel brandingModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (brandingModel == null)
            {
                throw new ArgumentNullException(nameof(brandingModel));
            }

            writer.WriteStartElement("Branding");

            // A missing DistributionVersion becomes null through ?. and is written as an empty
            // DistributionVersion element, not left out.
            writer.WriteElementString("DistributionVersion", brandingModel.DistributionVersion?.ToString());
            writer.WriteElementString("DistributionName", brandingModel.DistributionName);
            writer.WriteElementString("DistributorName", brandingModel.DistributorName);
            writer.WriteElementString("DistributorUrl", brandingModel.DistributorUrl);
            writer.WriteElementString("DistributorHelpUrl", brandingModel.DistributorHelpUrl);
            
            writer.WriteEndElement();
        }

        private void WritePanelItemModel(XmlWriter writer, PanelItemModel panelItemModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (panelItemModel == null)
            {
                throw new ArgumentNullException(nameof(panelItemModel));
            }

            // Has no element of its own and writes into the element its caller has open.
            // bool.ToString gives "True" or "False" with a capital letter, not the lowercase XML
            // Schema form.
            writer.WriteElementString("FollowedBySplitter", panelItemModel.IsFollowedBySplitter.ToString());
        }

        private void WriteButtonModel(XmlWriter writer, ButtonModel buttonModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (buttonModel == null)
            {
                throw new ArgumentNullException(nameof(buttonModel));
            }

            // Also writes into the caller's open element, so each field lands after
            // FollowedBySplitter in the same Button or SplitButton element.
            writer.WriteElementString("Identifier", buttonModel.Identifier.ToString("B").ToUpperInvariant());

            writer.WriteStartElement("Caption");
            WriteTranslationModel(writer, buttonModel.Caption);
            writer.WriteEndElement();

            writer.WriteElementString("SmallImageFilename", buttonModel.SmallImageFilename);
            writer.WriteElementString("LargeImageFilename", buttonModel.LargeImageFilename);
            writer.WriteElementString("ContextHelpUri", buttonModel.ContextHelpUri);
            writer.WriteElementString("ContextHelpChm", buttonModel.ContextHelpChm);
            
            writer.WriteStartElement("ToolTip");
            WriteTranslationModel(writer, buttonModel.ToolTip);
            writer.WriteEndElement();
            
            writer.WriteElementString("TooltipImageFilename", buttonModel.TooltipImageFilename);
            // Formatted the same way as the Guid keys under Commands, so equal Guids produce
            // identical text in both places.
            writer.WriteElementString("Command", buttonModel.Command.ToString("B").ToUpperInvariant());
        }

        private void WritePushButtonModel(XmlWriter writer, PushButtonModel buttonModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (buttonModel == null)
            {
                throw new ArgumentNullException(nameof(buttonModel));
            }

            // A push button is written under the element name "Button", holding FollowedBySplitter
            // followed by the button fields.
            writer.WriteStartElement("Button");
            WritePanelItemModel(writer, buttonModel);
            WriteButtonModel(writer, buttonModel);
            writer.WriteEndElement();
        }

        private void WriteSplitButtonModel(XmlWriter writer, SplitButtonModel buttonModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (buttonModel == null)
            {
                throw new ArgumentNullException(nameof(buttonModel));
            }

            // A split button carries its own button fields and also a nested Buttons list, where
            // each push button writes its own Button element.
            writer.WriteStartElement("SplitButton");
            WritePanelItemModel(writer, buttonModel);
            WriteButtonModel(writer, buttonModel);
            
            writer.WriteStartElement("Buttons");
            foreach (var pushButtonModel in buttonModel.PushButtons)
            {
                WritePushButtonModel(writer, pushButtonModel);
            }

            // The two end calls close Buttons first and SplitButton second, and that order is
            // required to keep the nesting balanced.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private void WriteStackedButtonsModel(XmlWriter writer, StackedButtonsModel stackedButtonsModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (stackedButtonsModel == null)
            {
                throw new ArgumentNullException(nameof(stackedButtonsModel));
            }

            // Stacked buttons have no button fields of their own. Only FollowedBySplitter and the
            // nested Buttons list are written.
            writer.WriteStartElement("StackedButtons");
            WritePanelItemModel(writer, stackedButtonsModel);
            
            writer.WriteStartElement("Buttons");
            foreach (var pushButtonModel in stackedButtonsModel.PushButtons)
            {
                WritePushButtonModel(writer, pushButtonModel);
            }
            
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private void WriteAssemblyCommandModel(XmlWriter writer, AssemblyCommandModel commandModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (commandModel == null)
            {
                throw new ArgumentNullException(nameof(commandModel));
            }

            writer.WriteStartElement("AssemblyCommand");
            writer.WriteElementString("AssemblyLocation", commandModel.AssemblyLocation);
            writer.WriteElementString("FullClassName", commandModel.FullClassName);
            writer.WriteEndElement();
        }

        private void WriteStaticCommandModel(XmlWriter writer, StaticCommandModel commandModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (commandModel == null)
            {
                throw new ArgumentNullException(nameof(commandModel));
            }

            writer.WriteStartElement("StaticCommand");
            
            writer.WriteStartElement("Mode");
            // The mode is written as the numeric enum value in a Key attribute on an empty Mode
            // element, so renumbering the enum changes the output.
            writer.WriteAttributeString("Key", ((int) commandModel.Mode).ToString());
            writer.WriteEndElement();

            // Arguments is nested inside StaticCommand, after Mode.
            WriteArgumentModel(writer, commandModel.Arguments);
            
            writer.WriteEndElement();
        }

        private void WritePanelModel(XmlWriter writer, PanelModel panelModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (panelModel == null)
            {
                throw new ArgumentNullException(nameof(panelModel));
            }

            writer.WriteStartElement("Panel");
            
            writer.WriteStartElement("Caption");
            WriteTranslationModel(writer, panelModel.Caption);
            writer.WriteEndElement();
            
            writer.WriteStartElement("PanelItems");
            foreach (var item in panelModel.Items)
            {
                // Items that match none of the three cases produce no output. A panel holding only
                // such items gets an empty PanelItems element.
                switch (item)
                {
                    case PushButtonModel pushButtonModel:
                        WritePushButtonModel(writer, pushButtonModel);
                        break;
                    case SplitButtonModel splitButtonModel:
                        WriteSplitButtonModel(writer, splitButtonModel);
                        break;
                    case StackedButtonsModel stackedButtonsModel:
                        WriteStackedButtonsModel(writer, stackedButtonsModel);
                        break;
                }
            }
            writer.WriteEndElement();
            
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each pair becomes an Argument element with Key and Value children, in the dictionary's
        /// enumeration order. An empty dictionary still writes an empty Arguments element.
        /// </summary>
        private void WriteArgumentModel(XmlWriter writer, System.Collections.Generic.IDictionary<string, string> arguments)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }
            
            writer.WriteStartElement("Arguments");
            foreach (var argument in arguments)
            {
                writer.WriteStartElement("Argument");
                writer.WriteElementString("Key", argument.Key);
                writer.WriteElementString("Value", argument.Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void WriteTabModel(XmlWriter writer, TabModel tabModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (tabModel == null)
            {
                throw new ArgumentNullException(nameof(tabModel));
            }
            
            writer.WriteStartElement("Tab");
            
            writer.WriteStartElement("Caption");
            WriteTranslationModel(writer, tabModel.Caption);
            writer.WriteEndElement();
            
            WritePanelModels(writer, tabModel.Panels);
            
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one Globalization element holding the default text, then a Translations list with
        /// one Language/Text pair for each dictionary entry.
        /// </summary>
        private void WriteTranslationModel(XmlWriter writer, TranslationModel translationModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (translationModel == null)
            {
                throw new ArgumentNullException(nameof(translationModel));
            }
            
            writer.WriteStartElement("Globalization");
            
            writer.WriteElementString("DefaultTranslation", translationModel.DefaultTranslation);

            writer.WriteStartElement("Translations");
            foreach (var localizedName in translationModel.Translation)
            {
                writer.WriteStartElement("Translation");

                writer.WriteElementString("Language", localizedName.Key);
                writer.WriteElementString("Text", localizedName.Value);
                
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            
            writer.WriteEndElement();
        }

        private void WriteUserInterfaceModel(XmlWriter writer, UserInterfaceModel userInterfaceModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (userInterfaceModel == null)
            {
                throw new ArgumentNullException(nameof(userInterfaceModel));
            }
            
            writer.WriteStartElement("UserInterface");
            
            WriteTabModels(writer, userInterfaceModel.Tabs);
            
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each entry wraps its Guid key, in the same braced uppercase form, together with the
        /// command body in a Command element. The body's element name, AssemblyCommand or
        /// StaticCommand, tells which kind of command it is.
        /// </summary>
        private void WriteCommandModels(XmlWriter writer,
            System.Collections.Generic.IDictionary<Guid, CommandModel> commandModels)
        {
            writer.WriteStartElement("Commands");
            foreach (var command in commandModels)
            {
                writer.WriteStartElement("Command");
                writer.WriteElementString("Guid", command.Key.ToString("B").ToUpperInvariant());
                WriteCommandModel(writer, command.Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void WritePanelModels(XmlWriter writer, System.Collections.Generic.IEnumerable<PanelModel> panelModels)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (panelModels == null)
            {
                throw new ArgumentNullException(nameof(panelModels));
            }
            
            // The Panels wrapper is written even when there are no panels, which gives an empty
            // element.
            writer.WriteStartElement("Panels");
            foreach (var panelModel in panelModels)
            {
                WritePanelModel(writer, panelModel);
            }
            writer.WriteEndElement();
        }

        private void WriteTabModels(XmlWriter writer, System.Collections.Generic.IEnumerable<TabModel> tabModels)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (tabModels == null)
            {
                throw new ArgumentNullException(nameof(tabModels));
            }
            
            // The Tabs wrapper is likewise always written, so an interface with no tabs still has
            // an empty Tabs element.
            writer.WriteStartElement("Tabs");
            foreach (var tabModel in tabModels)
            {
                WriteTabModel(writer, tabModel);
            }
            writer.WriteEndElement();
        }

        private void WriteCommandModel(XmlWriter writer, CommandModel commandModel)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (commandModel == null)
            {
                throw new ArgumentNullException(nameof(commandModel));
            }
            
            // Dispatches on the runtime type. Any other CommandModel subtype throws
            // NotImplementedException with the type name, after the enclosing Command element and
            // its Guid have already been written.
            switch (commandModel)
            {
                case AssemblyCommandModel assemblyCommandModel:
                    WriteAssemblyCommandModel(writer, assemblyCommandModel);
                    break;
                case StaticCommandModel staticCommandModel:
                    WriteStaticCommandModel(writer, staticCommandModel);
                    break;
                default:
                    throw new NotImplementedException(commandModel.GetType().Name);
            }
        }
    }
}
