/*
 * Walks the user interface tree of a PluginModel and collects the StaticCommandMode values its
 * buttons reach through the command table. It visits every tab and panel and checks push buttons,
 * split buttons and the push buttons inside split and stacked groups. A button counts only when
 * its Command Guid maps to a StaticCommandModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class PluginModelAnalyzer
	{
		private readonly PluginModel _pluginModel;


		public PluginModelAnalyzer(PluginModel pluginModel)
		{
			_pluginModel = pluginModel ?? throw new ArgumentNullException(nameof(pluginModel));
		}

		public IReadOnlyList<StaticCommandMode> AnalyzeAvailableStaticCommandModes()
		{
			// Button identifiers are dropped and modes are deduplicated, so two buttons whose
			// commands share one mode give a single entry. ToList runs the lazy walk at once, so
			// an unknown panel item type throws here.
			return _pluginModel.UserInterfaceModel.Tabs.SelectMany(tab => tab.Panels)
				.SelectMany(panel => GetStaticCommandModes(panel.Items)).Select(relation => relation.Item2).Distinct().ToList();
		}

		private bool TryGetStaticCommandModeFromButtonModel(ButtonModel buttonModel, out StaticCommandMode staticCommandMode)
		{
			if(buttonModel == null)
				throw new ArgumentNullException(nameof(buttonModel));

			staticCommandMode = StaticCommandMode.None;

			// A Guid that is not in the table, or a command of another type, gives false and
			// leaves the mode as None.
			if (!_pluginModel.Commands.TryGetValue(buttonModel.Command, out var commandModel))
				return false;

			if (!(commandModel is StaticCommandModel staticCommandModel))
				return false;

			staticCommandMode = staticCommandModel.Mode;

			return true;
		}

		private IEnumerable<(Guid, StaticCommandMode)> GetStaticCommandModes(IEnumerable<PanelItemModel> panelItemModels)
		{
			foreach (var panelItemModel in panelItemModels)
			{
				switch (panelItemModel)
				{
					case PushButtonModel pushButtonModel:
						if (!TryGetStaticCommandModeFromButtonModel(pushButtonModel, out var staticCommandMode))
							continue;

						yield return (pushButtonModel.Identifier,staticCommandMode);
						break;

					// A split button may carry its own command, and its child push buttons are
					// still searched.
					case SplitButtonModel splitButtonModel:
						if (TryGetStaticCommandModeFromButtonModel(splitButtonModel, out var splitStaticCommandMode))
							yield return (splitButtonModel.Identifier, splitStaticCommandMode);

						foreach (var foundRelation in GetStaticCommandModes(splitButtonModel.PushButtons))
							yield return foundRelation;
						break;

					case StackedButtonsModel stackedButtonsModel:
						foreach (var foundRelation in GetStaticCommandModes(stackedButtonsModel.PushButtons))
							yield return foundRelation;
						break;

					default:
						// Any other PanelItemModel subtype stops the walk.
						throw new ArgumentOutOfRangeException(nameof(panelItemModel), panelItemModel, null);
				}
			}
		}
	}
}
