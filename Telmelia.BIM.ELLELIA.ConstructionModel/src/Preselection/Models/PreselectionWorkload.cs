using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Gives the ability to define rules for the people who perform the preselection of the profiles
/// </summary>
public sealed class PreselectionWorkload : ICloneable
{
    /// <summary>
    ///     Gets the unique identifier
    /// </summary>
    public Guid Guid { get; }

    /// <summary>
    ///     Gets the array position
    /// </summary>
    public Point ArrayPosition { get; }

    /// <summary>
    ///     Gets the current alignment (IfcWall, IfcWindow, IfcRoof, IfcSlab, IfcVirtualElement)
    /// </summary>
    public Alignment? Alignment { get; }

    /// <summary>
    ///     Gets and sets a value indicating whether the section has been checked and is invalid
    /// </summary>
    public bool SectionCheckedAndInvalid { get; set; }

    /// <summary>
    ///     Gets and sets a value indicating whether this element has already been checked for a possible candidate
    /// </summary>
    public bool AlreadyChecked { get; set; }

    /// <summary>
    ///     Gives the ability to apply rules to the left and right side of the aperture (the wings).
    /// </summary>
    public PreselectionWorkSide Side1 { get; }

    /// <summary>
    ///     Gives the ability to apply rules to the left and right side of the aperture (the wings).
    /// </summary>
    public PreselectionWorkSide Side2 { get; }

    /// <summary>
    ///     Gives the ability to apply rules for the profile selection
    /// </summary>
    public PreselectionWorkProfiles Profiles { get; }


    /// <summary>
    ///     Gets and sets the possible sections before any alteration had been made
    /// </summary>
    public IReadOnlyList<SectionInstance>? PossibleSectionInstancesCache { get; set; }

    /// <summary>
    ///     Gets the queue of the current possible sections (this inculdes the already applied alterations)
    /// </summary>
    public Queue<SectionInstance> CurrentPossibleSectionInstances { get; } = new Queue<SectionInstance>();

    /// <summary>
    /// Null means no selection yet; the getter then falls back to PreviousSection, so reading and
    /// writing null are not symmetric.
    /// </summary>
    private SectionInstance? _currentSection;
    /// <summary>
    ///     Gets and sets the current selected section.<br/>
    ///     If <see langword="null"/>, <see cref="PreviousSection"/> is used.
    /// </summary>
    public SectionInstance? CurrentSection
    {
        get => _currentSection ?? PreviousSection;
        set => _currentSection = value;
    }

    /// <summary>
    ///     Gets the last used section. If there is no section, <see langword="null"/> is used
    /// </summary>
    public SectionInstance? PreviousSection { get; }

    /// <summary>
    ///     Gets and sets the index which <see cref="CurrentPossibleSectionInstances"/> has before an alteration has been made
    /// </summary>
    public int IndexOfSectionAdjustment { get; set; } = -1;

    /// <summary>
    ///     Gets and sets whether it is requesed to calculcate new possible sections for the workload.
    /// </summary>
    public bool CalculateNewPossibleSections { get; set; } = true;

    /// <summary>
    ///     Gets the queue for which sections have already been used
    /// </summary>
    public Queue<SectionInstance> SectionHistory { get;  } = new Queue<SectionInstance>();


    /// <summary>
    ///     Creates a new instance of the class <see cref="PreselectionWorkload"/>
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="arrayPosition"></param>
    /// <param name="section"></param>
    /// <param name="alignment"></param>
    /// <param name="side1"></param>
    /// <param name="side2"></param>
    /// <param name="profiles"></param>
    /// <exception cref="ArgumentNullException">Thrown when either <paramref name="side1"/>, <paramref name="side2"/> or <paramref name="profiles"/> Is <see langword="null"/></exception>
    public PreselectionWorkload(Guid guid, Point arrayPosition, SectionInstance? section, Alignment? alignment, PreselectionWorkSide side1, PreselectionWorkSide side2, PreselectionWorkProfiles profiles)
    {
        Guid = guid;
        ArrayPosition = arrayPosition;
        PreviousSection = section;
        Alignment = alignment;
        Side1 = side1 ?? throw new ArgumentNullException(nameof(side1));
        Side2 = side2 ?? throw new ArgumentNullException(nameof(side2));
        Profiles = profiles ?? throw new ArgumentNullException(nameof(profiles));
    }

    /// <summary>
    ///     Gets a value indicating whether <see cref="CurrentSection"/> and <see cref="PreviousSection"/> are different
    /// </summary>
    public bool SectionChanged
    {
        get
        {
            // Uses the backing field, not CurrentSection, so a section that only came from the
            // fallback never counts as a change.
            if (_currentSection == null)
            {
                return false;
            }

            // A change means a new section, a different section id, or the same section with a
            // different mirroring.
            return PreviousSection == null ||
                _currentSection.Section.Id != PreviousSection.Section.Id ||
                _currentSection.IsInstanceMirrored != PreviousSection.IsInstanceMirrored;
        }
    }

    /// <inheritdoc/>
    public object Clone()
        => new PreselectionWorkload(Guid, ArrayPosition, PreviousSection, Alignment, Side1, Side2, Profiles);
}
