/*
 * Builds a PluginModel from plugin XML by a recursive descent: ReadPluginModel walks the Plugin
 * root and, for each known child element, either stores its text or passes a reader from
 * ReadSubtreeToDescendant to a private Read* method for that section. The sections nest as user
 * interface, tabs, panels, panel items, buttons, with commands and translations alongside. Most
 * Read* methods share one loop shape: read past the start, step over non-element nodes, dispatch
 * on the element name, then Skip, so unknown elements and their content are ignored. Results are
 * written into model objects the caller passes in or are returned as new ones. A missing command
 * GUID, command body, translation part or argument part raises an exception, and so does malformed
 * GUID or boolean text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Telmelia.BIM.Revit.Core.Extensions;
using Telmelia.Framework.Translation.Core;
namespace Telmelia.BIM.Revit.Core.PluginModels.Xml
{
    /// <summary>
    /// Class for reading a <see cref="PluginModel"/> from an XML document.
    /// </summary>
    public sealed class PluginModelXmlReader
    {
        /// <summary>
        /// Read a <see cref="PluginModel"/> using the given <see cref="XmlReader"/>.
        /// </summary>
        public PluginModel ReadPluginModel(XmlReader reader)
        {
            // Only the public entry point checks for null; the private readers receive readers
            // this class has already obtained.
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            reader.ValidateStartElement("Plugin");
            var pluginModel = new PluginModel();
            // The loop has no increment clause; each pass advances the reader itself, either by
            // Read for a non-element node or by Skip after an element has been handled. It stops
            // only at EOF, so every element met before the end of the reader is dispatched.
            for (reader.Read(); !reader.EOF;)
            {
                // Whitespace, comments, text and end tags are consumed one node at a time. Only
                // start tags reach the name switch.
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                var name = reader.Name;
                switch (name)
                {
                    case "UpgradeCode":
                        // Guid.Parse throws a FormatException for text that is not a GUID, so a
                        // malformed UpgradeCode aborts the whole read.
                        pluginModel.UpgradeCode = Guid.Parse(reader.ReadString());
                        break;
                    case "Name":
                        // Name and Description are filled in place on the objects the PluginModel
                        // already holds. ReadTranslationModel validates a Globalization start
                        // element, so the reader handed to it is taken to that descendant.
                        using (var subReader = reader.ReadSubtreeToDescendant("Globalization")) ReadTranslationModel(pluginModel.Name, subReader);
                        break;
                    case "Description":
                        using (var subReader = reader.ReadSubtreeToDescendant("Globalization")) ReadTranslationModel(pluginModel.Description, subReader);
                        break;
                    case "LargeImageFilename":
                        pluginModel.LargeImageFilename = reader.ReadString();
                        break;
                    case "SmallImageFilename":
                        pluginModel.SmallImageFilename = reader.ReadString();
                        break;
                    case "Branding":
                        // Branding and UserInterface are read into the existing BrandingModel and
                        // UserInterfaceModel. Commands are added to the existing dictionary.
                        using (var subReader = reader.ReadSubtreeToDescendant("Branding")) ReadBrandingModel(pluginModel.BrandingModel, subReader);
                        break;
                    case "UserInterface":
                        using (var subReader = reader.ReadSubtreeToDescendant("UserInterface")) ReadUserInterfaceModel(pluginModel.UserInterfaceModel, subReader);
                        break;
                    case "Commands":
                        using (var subReader = reader.ReadSubtreeToDescendant("Commands")) ReadCommandModels(pluginModel.Commands, subReader);
                        break;
                }
                // For an element whose text was read with ReadString, Skip moves past its end tag.
                // For an unrecognised element, Skip passes over its whole subtree, so nested
                // elements with known names are not picked up at this level.
                reader.Skip();
            }
            return pluginModel;
        }
        /// <summary>
        /// Returns a new model with only AssemblyLocation and FullClassName taken from the XML.
        /// Either one left out keeps whatever default the model gives it.
        /// </summary>
        AssemblyCommandModel ReadAssemblyCommandModel(XmlReader reader)
        {
            reader.ValidateStartElement("AssemblyCommand");
            var assemblyCommandModel = new AssemblyCommandModel();
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                switch (reader.Name)
                {
                    case "AssemblyLocation":
                        assemblyCommandModel.AssemblyLocation = reader.ReadString();
                        break;
                    case "FullClassName":
                        assemblyCommandModel.FullClassName = reader.ReadString();
                        break;
                }
                reader.Skip();
            }
            return assemblyCommandModel;
        }
        StaticCommandModel ReadStaticCommandModel(XmlReader reader)
        {
            reader.ValidateStartElement("StaticCommand");
            var staticCommandModel = new StaticCommandModel();
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                switch (reader.Name)
                {
                    case "Mode":
                        // The mode comes from the Key attribute, not from element text.
                        // GetAttribute returns null when the attribute is absent, TryParse then
                        // fails, and an exception is thrown. For example, Key="2" gives
                        // (StaticCommandMode)2. The cast does not check whether 2 is a defined
                        // member.
                        if (!int.TryParse(reader.GetAttribute("Key"), out var mode)) throw new Exception("Unable to parse enum '" + nameof(StaticCommandMode) + "'.");
                        staticCommandModel.Mode = (StaticCommandMode) mode;
                        break;
                    case "Arguments":
                        using (var subReader = reader.ReadSubtreeToDescendant("Arguments"))
                        {
                            // ReadArgumentModels returns a complete dictionary first, so a
                            // duplicate Key inside Arguments fails there before anything is copied
                            // into the command.
                            foreach (var keyValuePair in ReadArgumentModels(subReader))
                            {
                                staticCommandModel.Arguments.Add(keyValuePair.Key, keyValuePair.Value);
                            }
                        }
                        break;
                }
                reader.Skip();
            }
            return staticCommandModel;
        }
        void ReadBrandingModel(BrandingModel brandingModel, XmlReader reader)
        {
            reader.ValidateStartElement("Branding");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                switch (reader.Name)
                {
                    case "DistributionVersion":
                        // Version.TryParse needs at least major.minor. For example, "2.1.0"
                        // parses, but "2" fails, and so does empty text. On failure the existing
                        // DistributionVersion is left untouched and no error is raised.
                        if (!Version.TryParse(reader.ReadString(), out var distributionVersion)) break;
                        brandingModel.DistributionVersion = distributionVersion;
                        break;
                    case "DistributionName":
                        brandingModel.DistributionName = reader.ReadString();
                        break;
                    case "DistributorName":
                        brandingModel.DistributorName = reader.ReadString();
                        break;
                    case "DistributorUrl":
                        brandingModel.DistributorUrl = reader.ReadString();
                        break;
                    case "DistributorHelpUrl":
                        brandingModel.DistributorHelpUrl = reader.ReadString();
                        break;
                }
                reader.Skip();
            }
        }
        void ReadUserInterfaceModel(UserInterfaceModel userInterfaceModel, XmlReader reader)
        {
            reader.ValidateStartElement("UserInterface");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                // Tabs is the only child read here. Any other element under UserInterface is
                // skipped whole.
                if (reader.Name == "Tabs") using (var subReader = reader.ReadSubtreeToDescendant("Tabs")) ReadTabModels(userInterfaceModel.Tabs, subReader);
                reader.Skip();
            }
        }
        /// <summary>
        /// Fills an existing TranslationModel from a Globalization element. DefaultTranslation is
        /// replaced by its text, and a Translations child rebuilds the language map.
        /// </summary>
        void ReadTranslationModel(TranslationModel translationModel, XmlReader reader)
        {
            reader.ValidateStartElement("Globalization");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                var name = reader.Name;
                switch (name)
                {
                    case "DefaultTranslation":
                        translationModel.DefaultTranslation = reader.ReadString();
                        break;
                    case "Translations":
                        // The argument order here is reader first, then model, the reverse of
                        // ReadTranslationModel.
                        using (var subReader = reader.ReadSubtreeToDescendant("Translations")) ReadTranslationModels(subReader, translationModel);
                        break;
                }
                reader.Skip();
            }
        }
        /// <summary>
        /// A tab has a translated Caption and a list of panels. Both are filled in place on the new
        /// TabModel.
        /// </summary>
        TabModel ReadTabModel(XmlReader reader)
        {
            reader.ValidateStartElement("Tab");
            var tab = new TabModel();
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                var name = reader.Name;
                switch (name)
                {
                    case "Caption":
                        using (var subReader = reader.ReadSubtreeToDescendant("Globalization")) ReadTranslationModel(tab.Caption, subReader);
                        break;
                    case "Panels":
                        using (var subReader = reader.ReadSubtreeToDescendant("Panels")) ReadPanelModels(tab.Panels, subReader);
                        break;
                }
                reader.Skip();
            }
            return tab;
        }
        PanelModel ReadPanelModel(XmlReader reader)
        {
            reader.ValidateStartElement("Panel");
            var panel = new PanelModel();
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                var name = reader.Name;
                switch (name)
                {
                    case "Caption":
                        using (var subReader = reader.ReadSubtreeToDescendant("Globalization")) ReadTranslationModel(panel.Caption, subReader);
                        break;
                    case "Buttons":
                        // Buttons and PanelItems both append to the same Items list in document
                        // order, so a panel can combine them. AddRange must stay inside the using
                        // block. ReadButtonModels and ReadPanelItemModels are iterators that read
                        // nothing until enumerated, so AddRange does the reading.
                        using (var subReader = reader.ReadSubtreeToDescendant("Buttons")) panel.Items.AddRange(ReadButtonModels(subReader));
                        break;
                    case "PanelItems":
                        using (var subReader = reader.ReadSubtreeToDescendant("PanelItems")) panel.Items.AddRange(ReadPanelItemModels(subReader));
                        break;
                }
                reader.Skip();
            }
            return panel;
        }
        /// <summary>
        /// Returns true only when it has consumed the current element. Callers use a false result
        /// to try other element names on the same node without reading it twice.
        /// </summary>
        bool ReadPanelItemModelData(PanelItemModel paneltItemModel, XmlReader reader)
        {
            if (reader.Name == "FollowedBySplitter")
            {
                // bool.Parse accepts "true" or "false" in any letter case, with surrounding
                // whitespace allowed. Text such as "1" or "yes" throws a FormatException.
                paneltItemModel.IsFollowedBySplitter = bool.Parse(reader.ReadString());
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Handles the element names common to push and split buttons and returns false for
        /// anything else. Identifier and Command use Guid.Parse, so malformed GUID text throws.
        /// </summary>
        bool ReadButtonModelData(ButtonModel buttonModel, XmlReader reader)
        {
            switch (reader.Name)
            {
                case "Identifier":
                    buttonModel.Identifier = Guid.Parse(reader.ReadString());
                    break;
                case "Caption":
                    using (var subReader = reader.ReadSubtreeToDescendant("Globalization")) ReadTranslationModel(buttonModel.Caption, subReader);
                    break;
                case "SmallImageFilename":
                    buttonModel.SmallImageFilename = reader.ReadString();
                    break;
                case "LargeImageFilename":
                    buttonModel.LargeImageFilename = reader.ReadString();
                    break;
                case "ContextHelpUri":
                    buttonModel.ContextHelpUri = reader.ReadString();
                    break;
                case "ContextHelpChm":
                    buttonModel.ContextHelpChm = reader.ReadString();
                    break;
                case "ToolTip":
                    using (var subReader = reader.ReadSubtreeToDescendant("Globalization")) ReadTranslationModel(buttonModel.ToolTip, subReader);
                    break;
                case "TooltipImageFilename":
                    buttonModel.TooltipImageFilename = reader.ReadString();
                    break;
                case "Command":
                    buttonModel.Command = Guid.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }
            return true;
        }
        PushButtonModel ReadPushButtonModel(XmlReader reader)
        {
            reader.ValidateStartElement("Button");
            var buttonModel = new PushButtonModel();
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                // The panel item data is tried first, then the button data. Because neither list
                // shares an element name, the order does not change the result. An element
                // matching neither is simply skipped.
                if (!ReadPanelItemModelData(buttonModel, reader))
                {
                    ReadButtonModelData(buttonModel, reader);
                }
                reader.Skip();
            }
            return buttonModel;
        }
        SplitButtonModel ReadSplitButtonModel(XmlReader reader)
        {
            reader.ValidateStartElement("SplitButton");
            var splitButtonModel = new SplitButtonModel();
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                // The && chain short-circuits, so the Buttons test runs only after both helpers
                // have declined the element. ReadButtonModelData has no Buttons case, so the
                // nested push buttons are read only here.
                if (!ReadPanelItemModelData(splitButtonModel, reader) &&
                    !ReadButtonModelData(splitButtonModel, reader) &&
                    reader.Name == "Buttons")
                {
                    // ReadPushButtonModels accepts only Button children, so a SplitButton nested
                    // inside a split button is ignored.
                    using (var subReader = reader.ReadSubtreeToDescendant("Buttons"))
                        splitButtonModel.PushButtons.AddRange(ReadPushButtonModels(subReader));
                }
                reader.Skip();
            }
            return splitButtonModel;
        }
        StackedButtonsModel ReadStackedButtonModels(XmlReader reader)
        {
            reader.ValidateStartElement("StackedButtons");
            var stackedButtonsModel = new StackedButtonsModel();
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                // Stacked buttons take only FollowedBySplitter and Buttons. Button-level elements
                // such as Caption or Identifier placed directly under StackedButtons are skipped.
                if (!ReadPanelItemModelData(stackedButtonsModel, reader) && reader.Name == "Buttons")
                {
                    using (var subReader = reader.ReadSubtreeToDescendant("Buttons"))
                        stackedButtonsModel.PushButtons.AddRange(ReadPushButtonModels(subReader));
                }
                reader.Skip();
            }
            return stackedButtonsModel;
        }
        /// <summary>
        /// Because this is an iterator, the ValidateStartElement call and all reading happen on the
        /// first MoveNext, not when the method is called.
        /// </summary>
        IEnumerable<PushButtonModel> ReadPushButtonModels(XmlReader reader)
        {
            reader.ValidateStartElement("Buttons");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                switch (reader.Name)
                {
                    case "Button":
                        // The yield sits inside the using, so the button reader stays open until
                        // the caller asks for the next item. The PushButtonModel is fully read
                        // before it is yielded.
                        using (var buttonReader = reader.ReadSubtreeToDescendant("Button")) yield return ReadPushButtonModel(buttonReader);
                        break;
                }
                reader.Skip();
            }
        }
        /// <summary>
        /// Accepts Button and SplitButton but not StackedButtons, unlike ReadPanelItemModels. It
        /// yields them as ButtonModel in document order.
        /// </summary>
        IEnumerable<ButtonModel> ReadButtonModels(XmlReader reader)
        {
            reader.ValidateStartElement("Buttons");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                switch (reader.Name)
                {
                    case "Button":
                        using (var buttonReader = reader.ReadSubtreeToDescendant("Button")) yield return ReadPushButtonModel(buttonReader);
                        break;
                    case "SplitButton":
                        using (var buttonReader = reader.ReadSubtreeToDescendant("SplitButton")) yield return ReadSplitButtonModel(buttonReader);
                        break;
                }
                reader.Skip();
            }
        }
        /// <summary>
        /// Yields every kind of panel item, including stacked buttons, in the order they appear
        /// under PanelItems.
        /// </summary>
        IEnumerable<PanelItemModel> ReadPanelItemModels(XmlReader reader)
        {
            reader.ValidateStartElement("PanelItems");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                switch (reader.Name)
                {
                    case "Button":
                        using (var panelItemReader = reader.ReadSubtreeToDescendant("Button")) yield return ReadPushButtonModel(panelItemReader);
                        break;
                    case "SplitButton":
                        using (var panelItemReader = reader.ReadSubtreeToDescendant("SplitButton")) yield return ReadSplitButtonModel(panelItemReader);
                        break;
                    case "StackedButtons":
                        using (var panelItemReader = reader.ReadSubtreeToDescendant("StackedButtons")) yield return ReadStackedButtonModels(panelItemReader);
                        break;
                }
                reader.Skip();
            }
        }
        void ReadPanelModels(List<PanelModel> panelModels, XmlReader reader)
        {
            reader.ValidateStartElement("Panels");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                if (reader.Name == "Panel") using (var subReader = reader.ReadSubtreeToDescendant("Panel")) panelModels.Add(ReadPanelModel(subReader));
                reader.Skip();
            }
        }
        void ReadTabModels(List<TabModel> tabModels, XmlReader reader)
        {
            reader.ValidateStartElement("Tabs");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                if (reader.Name == "Tab") using (var subReader = reader.ReadSubtreeToDescendant("Tab")) tabModels.Add(ReadTabModel(subReader));
                reader.Skip();
            }
        }
        /// <summary>
        /// Each Command must carry a Guid and exactly one body. If both AssemblyCommand and
        /// StaticCommand appear, the one read last replaces the other.
        /// </summary>
        void ReadCommandModels(Dictionary<Guid, CommandModel> commandModels, XmlReader reader)
        {
            reader.ValidateStartElement("Commands");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                if (reader.Name == "Command")
                {
                    // key and commandModel are reset for every Command element, so values never
                    // leak from one command into the next.
                    Guid? key = null;
                    CommandModel commandModel = null;
                    using (var subReader = reader.ReadSubtreeToDescendant("Command"))
                    {
                        // This inner loop follows the same shape as the Read* methods, but runs on
                        // the command's own reader, so it sees only that command's children.
                        for (subReader.Read(); !subReader.EOF;)
                        {
                            if (subReader.NodeType != XmlNodeType.Element || !subReader.IsStartElement()) { subReader.Read(); continue; }
                            switch (subReader.Name)
                            {
                                case "Guid":
                                    key = Guid.Parse(subReader.ReadString());
                                    break;
                                case "AssemblyCommand":
                                    using (var valueReader = subReader.ReadSubtreeToDescendant("AssemblyCommand")) commandModel = ReadAssemblyCommandModel(valueReader);
                                    break;
                                case "StaticCommand":
                                    using (var valueReader = subReader.ReadSubtreeToDescendant("StaticCommand")) commandModel = ReadStaticCommandModel(valueReader);
                                    break;
                            }
                            subReader.Skip();
                        }
                    }
                    // Both checks run after the command's reader is disposed. Either one failing
                    // aborts the whole plugin read.
                    if (!key.HasValue) throw new Exception("Unable to get guid from command.");
                    if (commandModel == null) throw new Exception("Unable to get command model from command.");
                    // Dictionary.Add throws an ArgumentException when two commands share a Guid,
                    // or when the dictionary passed in already holds that Guid.
                    commandModels.Add(key.Value, commandModel);
                }
                reader.Skip();
            }
        }
        void ReadTranslationModels(XmlReader reader, TranslationModel translationModel)
        {
            // Existing translations are cleared before reading, so the Translations element
            // replaces the map rather than merging into it. With two Translations elements, only
            // the last survives. With none, the old entries stay.
            translationModel.Translation.Clear();
            reader.ValidateStartElement("Translations");
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                if (reader.Name == "Translation")
                {
                    using (var subReader = reader.ReadSubtreeToDescendant("Translation"))
                    {
                        string language = null;
                        string text = null;
                        for (subReader.Read(); !subReader.EOF;)
                        {
                            if (subReader.NodeType != XmlNodeType.Element || !subReader.IsStartElement()) { subReader.Read(); continue; }
                            switch (subReader.Name)
                            {
                                case "Language":
                                    language = subReader.ReadString();
                                    break;
                                case "Text":
                                    text = subReader.ReadString();
                                    break;
                            }
                            subReader.Skip();
                        }
                        // ReadString returns an empty string for an empty element, so only a
                        // missing Language or Text element triggers these errors. An empty one
                        // passes.
                        if (language == null) throw new Exception("Unable to get language from translation.");
                        if (text == null) throw new Exception("Unable to get text from translation.");
                        translationModel.Translation.Add(language, text);
                    }
                }

                reader.Skip();
            }
        }
        /// <summary>
        /// Builds a fresh dictionary from Argument elements, each needing Key and Value children. A
        /// repeated Key or Value inside one Argument keeps the last text read.
        /// </summary>
        Dictionary<string, string> ReadArgumentModels(XmlReader reader)
        {
            reader.ValidateStartElement("Arguments");
            var commandArguments = new Dictionary<string, string>();
            for (reader.Read(); !reader.EOF;)
            {
                if (reader.NodeType != XmlNodeType.Element || !reader.IsStartElement()) { reader.Read(); continue; }
                if (reader.Name == "Argument")
                {
                    using (var subReader = reader.ReadSubtreeToDescendant("Argument"))
                    {
                        string key = null;
                        string value = null;
                        for (subReader.Read(); !subReader.EOF;)
                        {
                            if (subReader.NodeType != XmlNodeType.Element || !subReader.IsStartElement()) { subReader.Read(); continue; }
                            switch (subReader.Name)
                            {
                                case "Key":
                                    key = subReader.ReadString();
                                    break;
                                case "Value":
                                    value = subReader.ReadString();
                                    break;
                            }
                            subReader.Skip();
                        }
                        if (key == null) throw new Exception("Unable to get key from argument.");
                        if (value == null) throw new Exception("Unable to get value from argument.");
                        // Dictionary.Add throws an ArgumentException when two arguments share a
                        // key. For example, two Argument elements with Key "x" stop the read on
                        // the second one.
                        commandArguments.Add(key, value);
                    }
                }
                reader.Skip();
            }
            return commandArguments;
        }
    }
}
