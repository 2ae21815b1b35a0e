/*
 * Backs an editor dialog that shows the current wall section configuration. From it the user can
 * save that configuration as a named template or pick one of the saved templates. Saving writes a
 * clone of the configuration into the settings' template collection and asks before replacing an
 * existing name. Opening templates works on a clone of the settings and shows the template dialog.
 * Changes are written back through ApplyFrom only when that dialog ends with its apply or delete
 * result. After each change the open-templates flag is recomputed from the template count.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using Telmelia.BIM.ELLELIA.Core.Settings;

using Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;

using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;

using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums;

using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

using Telmelia.BIM.Shared.MVVM;

using Telmelia.BIM.Shared.Windows.MVVM;

using Telmelia.Framework.Translation;



namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels

{

    public sealed class WallSectionEditorViewModel : DialogViewModel

    {

        private readonly WallSectionSettings _wallSectionSettings;

        private readonly SectionElementSynchronizedContainer _wallSectionProfileContainer;



        public WallSectionEditorViewModel(SectionElementSynchronizedContainer wallSectionProfileContainer, WallSectionSettings wallSectionSettings)

            : base(GlobalTranslation.Instance.Tx("Wandanschluss", 900, 202))

        {

            _wallSectionSettings = wallSectionSettings ?? throw new ArgumentNullException(nameof(wallSectionSettings));

            _wallSectionProfileContainer = wallSectionProfileContainer ?? throw new ArgumentNullException(nameof(wallSectionProfileContainer));



            WallSectionViewData = new WallSectionViewModel(_wallSectionProfileContainer);



            AddTemplate = new RelayCommand(OnAddTemplate);

            OpenTemplates = new RelayCommand(OnOpenTemplates);



            // Computed once here and again after every change to the templates.
            SetOpenTemplatesEnabled();

        }



        public string AddTemplateText => GlobalTranslation.Instance.Tx("Als Vorlage speichern", 900, 1036);



        public string OpenTemplatesText => GlobalTranslation.Instance.Tx("Vorlagen öffnen", 900, 1037);



        public string NameText => GlobalTranslation.Instance.Tx("Name", 900, 783);



        public WallSectionViewModel WallSectionViewData { get; }



        public RelayCommand AddTemplate { get; }



        public RelayCommand OpenTemplates { get; }



        public ObservableObject<bool> OpenTemplatesEnabled { get; } = new ObservableObject<bool>(false);



        private void SetOpenTemplatesEnabled()

        {

            // True only when at least one template exists; OnOpenTemplates relies on this because
            // it indexes the first template.
            OpenTemplatesEnabled.Value = _wallSectionSettings.WallSectionTemplates.Count > 0;

        }



        #region Add Template



        private void OnAddTemplate(object parameter, EventArgs arguments)

        {

            // A cancelled name dialog ends here; the trimmed name is used only after confirmation.
            if (!ShowAddItemDialog(GlobalTranslation.Instance.Tx("Vorlage speichern", 900, 1038), NameText, out string name))

            {

                return;

            }



            // An existing name is replaced only if the user agrees; declining keeps the stored
            // template.
            if (_wallSectionSettings.WallSectionTemplates.ContainsKey(name) && !CustomMessageBox.ShowChoice(GlobalTranslation.Instance.Tx("Die Vorlage \"#1\" existiert bereits. Möchten Sie die Vorlage überschreiben?", 900, 1039, name), GlobalTranslation.Instance.Tx("Vorlage überschreiben", 900, 1040), false))

            {

                return;

            }



            // A clone is stored rather than the configuration object the editor is showing.
            _wallSectionSettings.WallSectionTemplates[name] = WallSectionViewData.WallSectionConfiguration.Clone();

            SetOpenTemplatesEnabled();

        }



        #endregion



        #region Open Templates



        private void OnOpenTemplates(object parameter, EventArgs arguments)

        {

            // The template dialog's results land in this copy first. The shared settings change
            // only at ApplyFrom, so a cancelled or unhandled result leaves them as they were.
            var clonedWallSectionSettings = _wallSectionSettings.Clone();



            var viewModel = new WallSectionTemplateViewModel(_wallSectionProfileContainer);

            List<WallSectionItem> wallSectionItems = clonedWallSectionSettings.WallSectionTemplates.Select(kvp => new WallSectionItem(kvp.Key, kvp.Value)).ToList();

            viewModel.ItemSource.Items.AddRange(wallSectionItems);

            // Needs at least one template, otherwise indexing the first item throws; the enabled
            // flag tracks this condition.
            viewModel.ItemSource.SelectedItem = wallSectionItems[0];



            // A false return from the view ends the handler without touching the settings.
            if (!ViewFactory.Show<WallSectionTemplateView>(viewModel, false))

            {

                return;

            }



            switch (viewModel.DialogResultType)

            {

                case DialogResultType.Primary:

                    // Apply puts a clone of the previewed configuration into the editor. The
                    // templates are unchanged, although ApplyFrom still runs.
                    WallSectionViewData.WallSectionConfiguration = viewModel.WallSectionViewData.WallSectionConfiguration.Clone();

                    break;



                case DialogResultType.Secondary:

                    // Delete removes every entry whose value compares equal with == to the
                    // previewed configuration. The keys are collected with ToList before Remove so
                    // the collection is not changed while it is being enumerated.
                    foreach (string key in clonedWallSectionSettings.WallSectionTemplates.Where(kvp => kvp.Value == viewModel.WallSectionViewData.WallSectionConfiguration).Select(kvp => kvp.Key).ToList())

                    {

                        clonedWallSectionSettings.WallSectionTemplates.Remove(key);

                    }

                    break;



                default:

                    return;

            }



            _wallSectionSettings.ApplyFrom(clonedWallSectionSettings);

            SetOpenTemplatesEnabled();

        }



        #endregion



        private static bool ShowAddItemDialog(string caption, string description, out string inputName)

        {

#pragma warning disable SA1027 // Use tabs correctly

#pragma warning disable SA1002 // Semicolons should be spaced correctly

#pragma warning disable SA1003 // Symbols should be spaced correctly

            // Characters the name input rejects, among them path separators, line breaks and
            // brackets.
            char[] invalidChars = new[] { '/', '\\', '\n', '\r', ':', '{', '}', '[', ']', '|', ';', '<', '>', '?', '`', '.', ',', '~' };

#pragma warning restore SA1027 // Use tabs correctly

#pragma warning restore SA1002 // Semicolons should be spaced correctly

#pragma warning restore SA1003 // Symbols should be spaced correctly



            AddItemViewModel viewModel = new AddItemViewModel(caption, description, invalidChars, 50)

            {

                PrimaryText = { Value = GlobalTranslation.Instance.Tx("Speichern", 900, 713) },

            };



            var view = new AddItemDialogView { DataContext = viewModel };

            // ShowDialog returns a nullable bool, so only an explicit true counts as confirmation.
            bool result = view.ShowDialog() == true;

            // The name is trimmed and assigned even after a cancel, since an out parameter must
            // always be set.
            inputName = viewModel.Input.Trim();

            return result;

        }

    }

}
