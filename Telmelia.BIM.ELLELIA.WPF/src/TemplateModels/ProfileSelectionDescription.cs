/*
 * One labelled line describing a profile, holding translated label, name and description texts.
 * All three are required.
 */
using System;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class ProfileSelectionDescription
    {
        public ProfileSelectionDescription(TranslatedText labelText, TranslatedText profileName, TranslatedText profileDescription)
        {
            LabelText = labelText ?? throw new ArgumentNullException(nameof(labelText));
            ProfileName = profileName ?? throw new ArgumentNullException(nameof(profileName));
            ProfileDescription = profileDescription ?? throw new ArgumentNullException(nameof(profileDescription));
        }

        public TranslatedText LabelText { get; }
        
        public TranslatedText ProfileName { get; }
        
        public TranslatedText ProfileDescription { get; }

        /// <summary>
        /// Recomputed on each read. For example, name "A" with description "B" gives "A (B)"; an
        /// empty or null description gives just "A".
        /// </summary>
        public string CompleteProfileText => string.IsNullOrEmpty(ProfileDescription.Text)
            ? ProfileName.Text
            : $"{ProfileName.Text} ({ProfileDescription.Text})";
    }
}
