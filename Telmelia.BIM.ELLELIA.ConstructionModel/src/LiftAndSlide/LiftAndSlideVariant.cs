/*
 * Ties a filling assignment and a two-dimensional container of preselection items to one Guid,
 * which is exposed through IUniqueIdentifiable. The constructor arguments are checked once: a null
 * filling assignment or container throws ArgumentNullException, and the Guid is stored without any
 * check.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.DataModel;
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
public sealed class LiftAndSlideVariant(Guid identifier, FillingAssignment fillingAssignment, Container2d<PreselectionItem> preselectionContainer) : IUniqueIdentifiable
{
    public Guid UniqueIdentifier { get; } = identifier;
    public FillingAssignment FillingAssignment { get; } = fillingAssignment ?? throw new ArgumentNullException(nameof(fillingAssignment));
    public Container2d<PreselectionItem> PreselectionContainer { get; } = preselectionContainer ?? throw new ArgumentNullException(nameof(preselectionContainer));
}
