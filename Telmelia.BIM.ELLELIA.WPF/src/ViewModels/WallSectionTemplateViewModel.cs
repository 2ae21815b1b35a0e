/*
 * Dialog model for choosing a saved wall section template. Apply is the primary button and delete
 * the secondary one, which is made visible here. The preview follows the combo selection.
 * WallSectionEditorViewModel fills ItemSource, sets the first selection, and afterwards reads
 * DialogResultType and the previewed configuration.
 */
using System;

using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;

using Telmelia.BIM.Shared.MVVM;

using Telmelia.Framework.Translation;



namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels

{

    public sealed class WallSectionTemplateViewModel : DialogViewModel

    {

        public WallSectionTemplateViewModel(Renderer.Skia.WallSection.SectionElementSynchronizedContainer wallSectionProfileContainer)

            : base(GlobalTranslation.Instance.Tx("Vorlagenauswahl", 900, 1042))

        {

            WallSectionViewData = new WallSectionViewModel(wallSectionProfileContainer ?? throw new ArgumentNullException(nameof(wallSectionProfileContainer)));



            PrimaryText.Value = GlobalTranslation.Instance.Tx("Anwenden", 900, 1043);

            SecondaryText.Value = GlobalTranslation.Instance.Tx("Löschen", 900, 1044);

            SecondaryVisibility.Value = true;



            // The selected item's configuration is assigned as it is; the editor clones it when it
            // applies the template.
            ItemSource.OnSelectedItemChanged += (sender, arguments) => { WallSectionViewData.WallSectionConfiguration = arguments.ReplacingObject.WallSectionConfiguration; };

        }



        public string TemplateText => GlobalTranslation.Instance.Tx("Vorlage:", 900, 1041);



        public WallSectionViewModel WallSectionViewData { get; }



        public ComboItemSource<WallSectionItem> ItemSource { get; } = new ComboItemSource<WallSectionItem>();

    }

}
