using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.Transactions;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.FamilyGeneration.WorkUnits;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Generates the families elevations need and brings them into the model. For each work provider: one family
    /// with one type per requirement (from the requirement's template, with the elevation's meshes as its body, named
    /// after the elevation, carrying the elevation's values and origin), a drafting view holding the elevation's drawing
    /// when the settings ask for drafts, then the provider's placements; the families the new ones supersede are given the user's values (when asked) and
    /// removed once nothing uses them (when asked). Everything runs in one transaction group: it stays all or nothing.
    /// </summary>
    public sealed class ElevationFamilyGenerator
    {
        /// <summary>The layout of the parameters generated families carry (kept in each family).</summary>
        public const int FamilyVersion = 1;

        private readonly Document _document;
        private readonly IntPtr _parent;
        private readonly Guid _configurationKey;
        private readonly EnvironmentSettings _settings;
        private readonly EnvironmentInformation _environmentInformation;

        public ElevationFamilyGenerator(Document document, IntPtr parent, Guid configurationKey, EnvironmentSettings settings,
            EnvironmentInformation environmentInformation)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _parent = parent;
            _configurationKey = configurationKey;
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _environmentInformation = environmentInformation ?? throw new ArgumentNullException(nameof(environmentInformation));
        }

        /// <summary>
        /// Generates for every provider. Succeeded when families were made (or no provider was given), Failed when
        /// none could be made or an error was reported; then nothing of the run stays in the document. Messages are
        /// shown to the user at the end.
        /// </summary>
        public ResponseResult Generate(IEnumerable<IElevationWorkProvider> workProviders)
        {
            if (workProviders is null)
                throw new ArgumentNullException(nameof(workProviders));

            var providers = workProviders.ToList();
            if (providers.Any(provider => provider is null))
                throw new ArgumentException("A work provider is null.", nameof(workProviders));
            if (providers.Count == 0)
                return ResponseResult.Succeeded;
            if (_document.IsModifiable)
                throw new InvalidOperationException("Families cannot be generated while a transaction is open on the document.");

            // Deprecated types are read before anything is generated, since the new types would match them too.
            var requirementComparer = new ElevationWorkRequirementEqualityComparer();
            var plans = providers.Select(provider => new
                {
                    Provider = provider,
                    Deprecated = provider.GetDeprecatedElements().Select(element => element.Source).ToList(),
                    Requirements = provider.GetRequirements().Distinct(requirementComparer).ToList(),
                })
                .ToList();

            var lineFactory = CreateAssemblyLineFactory();
            var stepper = new WorkUnitStepper(plans.Sum(plan => plan.Requirements.Count) * lineFactory.CreateAssemblyLine().DetermineWork());
            var cancellation = new WorkUnitCancellation();
            var messengers = new WorkUnitMessengerPool();
            var target = new ElevationWorkTarget(_document);
            var timeStamp = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
            var generated = 0;

            using (var group = new TransactionGroup(_document, GenerationTranslation.Tx("Familien generieren")))
            {
                group.Start();

                foreach (var plan in plans)
                {
                    var elevation = plan.Provider.Elevation;
                    var messenger = messengers.GetMessenger(Guid.NewGuid());
                    var configuration = new WorkUnitConfiguration(stepper, cancellation, messenger);

                    if (plan.Requirements.Count == 0)
                    {
                        messenger.AddMessage(new WorkUnitMessage(ResponseSeverity.Warning,
                            GenerationTranslation.Tx("Für #1 kann mit der gewählten Platzierung keine Familie erzeugt werden.", FamilyNaming.GetBaseName(elevation))));
                        continue;
                    }

                    var draftingViewIdentifier = _settings.CreateDraft ? CreateDraftingView(elevation) : string.Empty;
                    var generatedSymbols = new List<FamilySymbol>();

                    foreach (var requirement in plan.Requirements)
                    {
                        var workLoad = new ElevationWorkLoad(elevation, plan.Provider.ElevationWorkSettings, requirement, _settings, _configurationKey,
                            timeStamp, draftingViewIdentifier);
                        var symbol = GenerateFamilySymbol(lineFactory, workLoad, target, configuration);
                        if (symbol is null)
                            continue;

                        generatedSymbols.Add(symbol);
                        if (_settings.TransferParameters)
                            TransferParameters(plan.Deprecated, symbol);

                        foreach (var placementAction in plan.Provider.GetPlacementActions(symbol, messenger).ToList())
                            Place(placementAction);
                    }

                    generated += generatedSymbols.Count;
                    if (_settings.RemoveDeprecatedFamilies)
                        RemoveDeprecatedFamilies(plan.Deprecated, generatedSymbols);
                }

                var failed = generated == 0 || HasAlert(messengers);
                if (failed)
                    group.RollBack();
                else
                    group.Assimilate();

                Report(messengers);
                return failed ? ResponseResult.Failed : ResponseResult.Succeeded;
            }
        }

        private static AssemblyLineFactory<ElevationWorkLoad, ElevationWorkTarget> CreateAssemblyLineFactory()
        {
            var factory = new AssemblyLineFactory<ElevationWorkLoad, ElevationWorkTarget>();
            factory.AddWorkUnit<FamilyDocumentWorkUnit>();
            factory.AddWorkUnit<FamilyBodyWorkUnit>();
            factory.AddWorkUnit<FamilyTypeWorkUnit>();
            factory.AddWorkUnit<FamilyLoadWorkUnit>();
            return factory;
        }

        private static FamilySymbol GenerateFamilySymbol(AssemblyLineFactory<ElevationWorkLoad, ElevationWorkTarget> lineFactory, ElevationWorkLoad workLoad,
            ElevationWorkTarget target, WorkUnitConfiguration configuration)
        {
            var line = lineFactory.CreateAssemblyLine();
            line.WorkLoad = workLoad;
            try
            {
                return line.DoWork(target, configuration) == ResponseResult.Succeeded ? workLoad.FamilySymbol : null;
            }
            finally
            {
                // A family document left open by a unit that stopped is closed unsaved.
                if (workLoad.FamilyDocument?.IsValidObject == true && !workLoad.FamilyDocument.IsModifiable)
                    workLoad.FamilyDocument.Close(false);
            }
        }

        /// <summary>The user's placements run outside a transaction; the others in one of their own.</summary>
        private IReadOnlyList<PlacementUpdate> Place(PlacementAction placementAction)
        {
            if (placementAction.RequiresUserInteraction)
                return placementAction.Place();

            using (var transaction = TransactionFactory.CreateOpenTransaction(_document, GenerationTranslation.Tx("Familieninstanzen platzieren")))
            {
                var updates = placementAction.Place();
                transaction.Commit();
                return updates;
            }
        }

        private string CreateDraftingView(ElevationModel elevation)
        {
            using (var transaction = TransactionFactory.CreateOpenTransaction(_document, GenerationTranslation.Tx("Zeichenansicht erstellen")))
            {
                var view = new DraftingViewController(_document).CreateDraftingView(FamilyNaming.GetBaseName(elevation));
                new ElevationDraft(_document, view, _settings).Draw(elevation);
                transaction.Commit();
                return view.UniqueId;
            }
        }

        /// <summary>
        /// Carries the values the user gave the superseded types over to the new one: every writable parameter the new
        /// type has without a value takes the value of the same parameter of a superseded type.
        /// </summary>
        private void TransferParameters(IReadOnlyList<FamilySymbol> deprecatedSymbols, FamilySymbol symbol)
        {
            var sources = deprecatedSymbols.Where(deprecated => deprecated.IsValidObject && deprecated.Id != symbol.Id).ToList();
            if (sources.Count == 0)
                return;

            using (var transaction = TransactionFactory.CreateOpenTransaction(_document, GenerationTranslation.Tx("Parameter übertragen")))
            {
                foreach (var parameter in symbol.GetOrderedParameters().Where(parameter => !parameter.IsReadOnly && !parameter.HasValue))
                {
                    var source = sources.Select(deprecated => deprecated.LookupParameter(parameter.Definition.Name))
                        .FirstOrDefault(candidate => candidate != null && candidate.HasValue && candidate.StorageType == parameter.StorageType);

                    switch (source?.StorageType)
                    {
                        case StorageType.Double:
                            parameter.Set(source.AsDouble());
                            break;
                        case StorageType.Integer:
                            parameter.Set(source.AsInteger());
                            break;
                        case StorageType.String:
                            parameter.Set(source.AsString());
                            break;
                        case StorageType.ElementId:
                            parameter.Set(source.AsElementId());
                            break;
                    }
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Removes the superseded types no instance uses any more, and their family when none of its types is left in
        /// use.
        /// </summary>
        private void RemoveDeprecatedFamilies(IReadOnlyList<FamilySymbol> deprecatedSymbols, IReadOnlyList<FamilySymbol> generatedSymbols)
        {
            var unused = deprecatedSymbols
                .Where(symbol => symbol.IsValidObject && generatedSymbols.All(generated => generated.Id != symbol.Id))
                .Where(symbol => !new FilteredElementCollector(_document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                    .Any(instance => instance.Symbol.Id == symbol.Id))
                .ToList();

            if (unused.Count == 0)
                return;

            using (var transaction = TransactionFactory.CreateOpenTransaction(_document, GenerationTranslation.Tx("Veraltete Familien entfernen")))
            {
                foreach (var family in unused.GroupBy(symbol => symbol.Family.Id).Select(group => group.First().Family))
                {
                    var unusedOfFamily = unused.Where(symbol => symbol.Family.Id == family.Id).Select(symbol => symbol.Id).ToList();
                    if (family.GetFamilySymbolIds().All(unusedOfFamily.Contains))
                        _document.Delete(family.Id);
                    else
                        _document.Delete(unusedOfFamily);
                }

                transaction.Commit();
            }
        }

        private static bool HasAlert(WorkUnitMessengerPool messengers) =>
            messengers.SelectMany(messengers.GetMessenger).Any(message => message.Severity >= ResponseSeverity.Alert);

        /// <summary>Logs every message and shows the warnings and errors in one dialog.</summary>
        private void Report(WorkUnitMessengerPool messengers)
        {
            var messages = messengers.SelectMany(messengers.GetMessenger).ToList();
            foreach (var message in messages)
                LoggerSingleton.Instance.AddMessage(message.Message);

            var shown = messages.Where(message => message.Severity >= ResponseSeverity.Warning).Select(message => "- " + message.Message).ToList();
            if (shown.Count > 0)
                TaskDialog.Show(_environmentInformation.Distribution, string.Join(System.Environment.NewLine, shown));
        }
    }
}
