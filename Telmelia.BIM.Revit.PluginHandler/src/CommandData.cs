/*
 * Pairs a plugin registration with one of its command models. PluginHandler stores one of these
 * per ribbon slot type and returns it from ResolveType. Both values are required and fixed after
 * construction.
 */
using System;
using Telmelia.BIM.Revit.Core.PluginModels;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class CommandData
    {
        public CommandData(PluginRegistration pluginRegistration, CommandModel commandModel)
        {
            PluginRegistration = pluginRegistration ?? throw new ArgumentNullException(nameof(pluginRegistration));
            CommandModel = commandModel ?? throw new ArgumentNullException(nameof(commandModel));
        }

        public PluginRegistration PluginRegistration { get; }

        public CommandModel CommandModel { get; }
    }
}
