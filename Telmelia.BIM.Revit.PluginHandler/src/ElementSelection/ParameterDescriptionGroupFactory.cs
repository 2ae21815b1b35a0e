/*
 * Turns a list of parameters into caption and value pairs for display, grouped by parameter group.
 * A parameter is skipped if it has no value, has an empty data type id, or has an empty caption or
 * displayable value. Values are formatted in the display unit given to the constructor. Groups are
 * labelled with Revit's group label and sorted by caption, and so are the entries within each
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using JetBrains.Annotations;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
	public sealed class ParameterDescriptionGroupFactory
	{
		[NotNull]
		private readonly DisplayUnit _displayUnit;

		public ParameterDescriptionGroupFactory(
			[NotNull]
			DisplayUnit displayUnit)
		{
			_displayUnit = displayUnit;
		}

		[NotNull]
		public IReadOnlyList<ParameterDescriptionGroup> Create([CanBeNull] IReadOnlyList<IParameter> parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			// Descriptions are collected per group type id; parameters that share a group id end
			// up in the same list.
			var parameterGroups = new Dictionary<ForgeTypeId, List<ParameterDescription>>();

			foreach (var parameter in parameters)
			{
				if (!parameter.HasValue || parameter.DataTypeId.Empty())
				{
					continue;
				}

				var caption = parameter.ParameterName;
				// A null display value becomes empty and is therefore skipped by the next check.
				var valueAsString = parameter.AsDisplayableValue(_displayUnit) ?? string.Empty;

				if (string.IsNullOrEmpty(caption) || string.IsNullOrEmpty(valueAsString))
				{
					continue;
				}

				parameterGroups.AddNested(parameter.GroupTypeId,
					new ParameterDescription(caption, valueAsString));
			}

			// GroupBy is lazy; ToList runs it once, after all the parameters have been collected.
			return GroupBy(parameterGroups)
				.OrderBy(element => element.Caption)
				.ToList();
		}

		[NotNull]
		private static IEnumerable<ParameterDescriptionGroup> GroupBy(
			[NotNull]
			IReadOnlyDictionary<ForgeTypeId, List<ParameterDescription>> parameterGroups)
		{
			foreach (var parameterGroup in parameterGroups)
			{
				var parameterGroupName = LabelUtils.GetLabelForGroup(parameterGroup.Key);

				var parameterDescriptions = parameterGroup.Value
					.OrderBy(element => element.Caption)
					.ToList();

				yield return new ParameterDescriptionGroup(parameterGroupName,
					parameterDescriptions);
			}
		}
	}
}
