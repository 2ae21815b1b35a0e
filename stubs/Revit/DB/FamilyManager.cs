// Stand-in for the Autodesk Revit API (not the real library): the family manager of a family document (its
// parameters and types) and the loading of a family document into a project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FamilyParameter
    {
        internal FamilyParameter(InternalDefinition definition, bool isInstance)
        {
            Definition = definition;
            IsInstance = isInstance;
        }

        /// <summary>
        /// Revit exposes a family parameter's Definition, IsInstance and StorageType publicly. This
        /// stub keeps all three internal.
        /// </summary>
        internal InternalDefinition Definition { get; }

        internal bool IsInstance { get; }

        internal StorageType StorageType => FamilyManager.GetStorageType(Definition.GetDataType());
    }

    /// <summary>A type of the family being edited, with one value per family parameter.</summary>
    public class FamilyType
    {
        internal FamilyType(string name)
        {
            Name = name;
        }

        /// <summary>
        /// FamilyType.Name is public in Revit but internal here.
        /// </summary>
        internal string Name { get; }

        internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();
    }

    /// <summary>
    /// Revit's FamilyManager offers public CurrentType, Parameters and Types. This stub has no
    /// CurrentType, and its Parameters and Types are internal copies.
    /// </summary>
    public class FamilyManager
    {
        private readonly Document _document;
        private readonly List<FamilyParameter> _parameters = new List<FamilyParameter>();
        private readonly List<FamilyType> _types = new List<FamilyType>();
        private FamilyType _currentType;

        internal FamilyManager(Document document)
        {
            _document = document;
        }

        internal IEnumerable<FamilyParameter> Parameters => _parameters.ToList();

        internal IEnumerable<FamilyType> Types => _types.ToList();

        public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
        {
            if (string.IsNullOrEmpty(parameterName))
                throw new Exceptions.ArgumentException("A parameter needs a name.");
            if (get_Parameter(parameterName) != null)
                throw new Exceptions.ArgumentException($"The family already has a parameter '{parameterName}'.");

            var parameter = new FamilyParameter(new InternalDefinition(parameterName, specTypeId, groupTypeId, BuiltInParameter.INVALID, true), isInstance);
            _document.RecordChange(() => _parameters.Remove(parameter));
            _parameters.Add(parameter);
            return parameter;
        }

        /// <summary>Gives the family one of Revit's own parameters (as its template does).</summary>
        internal void AddBuiltInParameter(BuiltInParameter builtInParameter, string name, ForgeTypeId specTypeId, ForgeTypeId groupTypeId) =>
            _parameters.Add(new FamilyParameter(new InternalDefinition(name, specTypeId, groupTypeId, builtInParameter, true), false));

        public FamilyParameter get_Parameter(string name) => _parameters.FirstOrDefault(parameter => parameter.Definition.Name == name);

        /// <summary>Adds a type and makes it the current type.</summary>
        public FamilyType NewType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName) || _types.Any(type => type.Name == typeName))
                throw new Exceptions.ArgumentException($"The type name '{typeName}' is empty or in use.");

            var type = new FamilyType(typeName);
            var previous = _currentType;
            _document.RecordChange(() =>
            {
                _types.Remove(type);
                _currentType = previous;
            });
            _types.Add(type);
            _currentType = type;
            return type;
        }

        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, StorageType.Double, value);

        public void Set(FamilyParameter familyParameter, int value) => SetValue(familyParameter, StorageType.Integer, value);

        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, StorageType.String, value ?? string.Empty);

        public void Set(FamilyParameter familyParameter, ElementId value) => SetValue(familyParameter, StorageType.ElementId, value);

        private void SetValue(FamilyParameter familyParameter, StorageType storageType, object value)
        {
            if (familyParameter is null)
                throw new ArgumentNullException(nameof(familyParameter));
            if (_currentType is null)
                throw new Exceptions.InvalidOperationException("The family has no current type.");
            if (familyParameter.StorageType != storageType)
                throw new Exceptions.ArgumentException($"The parameter '{familyParameter.Definition.Name}' does not store {storageType} values.");

            var type = _currentType;
            var name = familyParameter.Definition.Name;
            var hadValue = type.Values.TryGetValue(name, out var previous);
            _document.RecordChange(() =>
            {
                if (hadValue)
                    type.Values[name] = previous;
                else
                    type.Values.Remove(name);
            });
            type.Values[name] = value;
        }

        /// <summary>How values of a spec are stored: lengths and numbers as doubles, integers and yes/no as integers, the rest as text.</summary>
        internal static StorageType GetStorageType(ForgeTypeId specTypeId)
        {
            if (specTypeId == SpecTypeId.Length || specTypeId == SpecTypeId.Area || specTypeId == SpecTypeId.Angle || specTypeId == SpecTypeId.Number)
                return StorageType.Double;
            if (specTypeId == SpecTypeId.Int.Integer || specTypeId == SpecTypeId.Boolean.YesNo)
                return StorageType.Integer;

            // Revit stores ElementId-valued specs, such as family types and materials, as
            // ElementId. This stub stores every spec not listed above as String, so a Set with an
            // ElementId on such a parameter throws here.
            return StorageType.String;
        }
    }

    /// <summary>Copies a family document's family, parameters and types into a project.</summary>
    internal static class FamilyLoader
    {
        /// <summary>
        /// Revit loads a family through Document.LoadFamily. This internal loader copies only the
        /// owner family, its instance and type parameters, and its types.
        /// </summary>
        internal static Family Load(Document familyDocument, Document project, IFamilyLoadOptions options)
        {
            var ownerFamily = familyDocument.OwnerFamily;
            var manager = familyDocument.FamilyManager;
            var existing = project.Elements.OfType<Family>().FirstOrDefault(family => family.Name == ownerFamily.Name);
            var overwriteParameterValues = true;

            if (existing != null)
            {
                var inUse = project.Elements.OfType<FamilyInstance>().Any(instance => ReferenceEquals(instance.Symbol.Family, existing));
                if (options is null || !options.OnFamilyFound(inUse, out overwriteParameterValues))
                    return existing;
            }

            using (var transaction = new Transaction(project, $"Load Family {ownerFamily.Name}"))
            {
                transaction.Start();

                var family = existing;
                if (family is null)
                {
                    family = new Family(project, ownerFamily.Name, ownerFamily.FamilyCategory, ownerFamily.HostingBehavior);
                    project.AddElement(family);
                }

                var previousDocument = family.FamilyDocument;
                project.RecordChange(() => family.FamilyDocument = previousDocument);
                family.FamilyDocument = familyDocument;

                foreach (var parameter in manager.Parameters.Where(parameter => parameter.IsInstance))
                {
                    if (family.InstanceParameterDefinitions.All(definition => definition.Name != parameter.Definition.Name))
                        family.InstanceParameterDefinitions.Add(parameter.Definition);
                }

                foreach (var type in manager.Types)
                {
                    var symbol = project.Elements.OfType<FamilySymbol>().FirstOrDefault(each => ReferenceEquals(each.Family, family) && each.Name == type.Name);
                    var isNew = symbol is null;
                    if (isNew)
                    {
                        symbol = new FamilySymbol(project, family, type.Name);
                        project.AddElement(symbol);
                    }

                    foreach (var parameter in manager.Parameters)
                    {
                        type.Values.TryGetValue(parameter.Definition.Name, out var value);
                        if (parameter.IsInstance)
                        {
                            if (value != null)
                                symbol.InstanceDefaults[parameter.Definition.Name] = value;
                            continue;
                        }

                        var symbolParameter = symbol.LookupParameter(parameter.Definition.Name) ??
                                              symbol.AddParameter(parameter.Definition, parameter.StorageType, false, project.GetParameterId(parameter.Definition.Name));
                        if (value != null && (isNew || overwriteParameterValues))
                            symbolParameter.Initialize(value);
                    }
                }

                transaction.Commit();
                return family;
            }
        }
    }
}
