/*
 * Two immutable selection models for startup screens. One carries a list of suite definition items
 * with startup information; the other carries a system container, startup information and a
 * filling assignment. Both reject null references in their constructors and expose them through
 * get-only properties.
 */
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Models
{
    /// <summary>
    /// This item represents an item in a group. 
    /// This item can contain multiple suites in different configurations, 
    /// but the differences between these suites are negligible for this item.
    /// </summary>
    public sealed class GroupSelectionModel
    {
        public IReadOnlyList<SuiteDefinitionSelectionItem> SuiteDefinitionSelectionItems { get; }
        
        public StartupInformations StartupInformations { get; }
        
        /// <summary>
        /// Fixed at construction. It is true unless the three-argument constructor is given false.
        /// </summary>
        public bool IsFileHandlerVisible { get; }
        
        /// <summary>
        /// This two-argument form always leaves the file handler visible. Use the other constructor
        /// to hide it.
        /// </summary>
        public GroupSelectionModel(IReadOnlyList<SuiteDefinitionSelectionItem> suiteDefinitionSelectionModels,
            StartupInformations startupInformations)
        {
            // The list reference is stored as given, so an empty list is accepted. Only null is
            // rejected.
            SuiteDefinitionSelectionItems = suiteDefinitionSelectionModels ?? throw new System.ArgumentNullException(nameof(suiteDefinitionSelectionModels));
            StartupInformations = startupInformations ?? throw new System.ArgumentNullException(nameof(startupInformations));
            IsFileHandlerVisible = true;
        }
        
        public GroupSelectionModel(IReadOnlyList<SuiteDefinitionSelectionItem> suiteDefinitionSelectionModels,
            StartupInformations startupInformations, bool isFileHandlerVisible)
        {
            SuiteDefinitionSelectionItems = suiteDefinitionSelectionModels ?? throw new System.ArgumentNullException(nameof(suiteDefinitionSelectionModels));
            StartupInformations = startupInformations ?? throw new System.ArgumentNullException(nameof(startupInformations));
            IsFileHandlerVisible = isFileHandlerVisible;
        }
    }

    /// <summary>
    /// Unlike GroupSelectionModel, this holds a whole system container plus the chosen filling
    /// assignment. None of its three members may be null.
    /// </summary>
    public sealed class LiftAndSlideSelectionModel
    {
        public SystemContainer SystemContainer { get; }
        
        public StartupInformations StartupInformations { get; }
        
        public FillingAssignment FillingAssignment { get; }

        public LiftAndSlideSelectionModel(SystemContainer systemContainer, StartupInformations startupInformations, 
            FillingAssignment fillingAssignment)
        {
            SystemContainer = systemContainer ?? throw new System.ArgumentNullException(nameof(systemContainer));
            StartupInformations = startupInformations ?? throw new System.ArgumentNullException(nameof(startupInformations));
            FillingAssignment = fillingAssignment ?? throw new System.ArgumentNullException(nameof(fillingAssignment));
        }
    }
}
