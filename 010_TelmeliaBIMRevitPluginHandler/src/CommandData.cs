/*
 * Pairs one plugin registration with one command model. The constructor rejects null for either,
 * so both read-only properties are non-null for the object's whole life.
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
