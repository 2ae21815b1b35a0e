/*
 * Adds a typed command model to the command base, passed in with the registration. A null model
 * throws, and TCommandModel must derive from CommandModel and have a parameterless constructor.
 */
using System;
using Telmelia.BIM.Revit.Core.PluginModels;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public abstract class CommandVariationBase<TCommandModel> :
        CommandVariationBase
        where TCommandModel : CommandModel, new()
    {
        protected CommandVariationBase(PluginRegistration pluginRegistration, TCommandModel commandModel)
            : base(pluginRegistration)
        {
            CommandModel = commandModel ?? throw new ArgumentNullException(nameof(commandModel));
        }

        protected TCommandModel CommandModel { get; }
    }
}
