/*
 * Turns parameter lists into captioned groups for the element selection dialog. Each accepted
 * parameter becomes a name/value description, collected into lists keyed by its group id.
 * CreateGroups then labels each bucket and sorts the entries within each group and the groups
 * themselves by caption. The two public methods differ only in input type, and only the unlinked
 * path reformats lengths and areas with the document's display unit. Input in which no parameter
 * passes the filters yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
  public sealed class ParameterDescriptionGroupFactory
  {
    /// <summary>
    /// Chooses metric or imperial formatting for length and area values.
    /// </summary>
    private readonly DisplayUnit _displayUnit;

    public ParameterDescriptionGroupFactory(DisplayUnit displayUnit)
    {
      _displayUnit = displayUnit;
    }

    public IReadOnlyList<ParameterDescriptionGroup> CreateFromUnlinkedParameters(IReadOnlyList<UnlinkedParameter> parameters)
    {
      if (parameters == null)
        throw new ArgumentNullException("parameters");

      // Sort all description into group
      var parameterGroups = new Dictionary<ForgeTypeId, List<ParameterDescription>>();
      foreach (var parameter in parameters)
      {
        // Parameters are skipped when they have no value, an empty type id, or an empty name or
        // display text.
        if (!parameter.HasValue)
          continue;

        if (parameter.Definition.ForgeTypeId.Empty())
          continue;

        var name = parameter.Definition.ParameterName;
        var value = parameter.AsDisplayableString();
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
          continue;

        // Any display unit other than METRIC is formatted as imperial.
        var displayUnit = _displayUnit == DisplayUnit.METRIC ? UnitSystem.Metric : UnitSystem.Imperial;
        // Only Area and Length values are reformatted; their raw double is formatted in place of
        // the AsDisplayableString text.
        if (parameter.Definition.ForgeTypeId == SpecTypeId.Area || parameter.Definition.ForgeTypeId == SpecTypeId.Length)
          value = UnitFormatUtils.Format(new Units(displayUnit), parameter.Definition.ForgeTypeId, parameter.Double, parameter.Definition.UserEditable);

        // The first parameter seen for a group creates that group's list.
        if (!parameterGroups.ContainsKey(parameter.Definition.GroupTypeId))
          parameterGroups[parameter.Definition.GroupTypeId] = new List<ParameterDescription>();

        parameterGroups[parameter.Definition.GroupTypeId].Add(new ParameterDescription(name, value, null));
      }

      return CreateGroups(parameterGroups);
    }

    public IReadOnlyList<ParameterDescriptionGroup> CreateFromParameterAccessWrapper(IReadOnlyList<ParameterAccessWrapper> parameters)
    {
      if (parameters == null)
        throw new ArgumentNullException("parameters");

      // Sort all description into group
      var parameterGroups = new Dictionary<ForgeTypeId, List<ParameterDescription>>();
      foreach (var parameter in parameters)
      {
        if (!parameter.HasValue)
          continue;

        // No unit reformatting happens on this path, so values keep their AsDisplayableString
        // text.
        if (parameter.ForgeTypeId.Empty())
          continue;

        var name = parameter.Name;
        var value = parameter.AsDisplayableString();
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
          continue;

        if (!parameterGroups.ContainsKey(parameter.ParameterGroup))
          parameterGroups[parameter.ParameterGroup] = new List<ParameterDescription>();

        parameterGroups[parameter.ParameterGroup].Add(new ParameterDescription(name, value, null));
      }

      return CreateGroups(parameterGroups);
    }

    private static IReadOnlyList<ParameterDescriptionGroup> CreateGroups(IReadOnlyDictionary<ForgeTypeId, List<ParameterDescription>> parameterGroups)
    {
      // Create descriptions for each group and sort them
      var result = new List<ParameterDescriptionGroup>();
      foreach (var group in parameterGroups)
      {
        // The caption is the platform's label for the group id, so two ids with the same label
        // become two groups with equal captions.
        var groupCaption = LabelUtils.GetLabelForGroup(group.Key);
        // OrderBy on strings uses the default culture-sensitive comparer, so the order follows the
        // current culture.
        var groupDescriptions = group.Value.OrderBy(element => element.Caption).ToList();

        result.Add(new ParameterDescriptionGroup(groupCaption, groupDescriptions));
      }

      // Sort groups
      return result.OrderBy(element => element.Caption).ToList();
    }
  }
}
