using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;

namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>
    /// Finds the plug-in's parameters on an element: Revit's own by their built-in parameter, the plug-in's by name.
    /// A parameter the element lacks is looked up on its type too, unless that is switched off.
    /// </summary>
    public sealed class ElementParameterController
    {
        private readonly Element _element;
        private readonly bool _includeElementType;

        public ElementParameterController(Element element, bool includeElementType = true)
        {
            _element = element ?? throw new ArgumentNullException(nameof(element));
            _includeElementType = includeElementType;
        }

        public bool TryGetParameter(UnlinkedParameterDefinitionType parameterType, out IParameter parameter) =>
            TryGetParameter(UnlinkedParameterDefinitionFactory.Create(parameterType), out parameter);

        public bool TryGetParameter(UnlinkedParameterDefinition definition, out IParameter parameter)
        {
            if (definition is null)
                throw new ArgumentNullException(nameof(definition));

            var found = Find(_element, definition) ?? (ElementType is Element type ? Find(type, definition) : null);
            parameter = found is null ? null : new ParameterAccessWrapper(found, definition);
            return parameter != null;
        }

        /// <summary>All parameters of the element (and of its type), each with the plug-in's definition where it has one.</summary>
        public IEnumerable<IParameter> GetParameters()
        {
            var elements = ElementType is Element type ? new[] { _element, type } : new[] { _element };
            return elements.SelectMany(element => element.GetOrderedParameters())
                .Select(parameter => (IParameter)new ParameterAccessWrapper(parameter, FindDefinition(parameter)))
                .ToList();
        }

        private Element ElementType => _includeElementType ? _element.GetElementType() : null;

        private static Parameter Find(Element element, UnlinkedParameterDefinition definition) =>
            definition.IsBuiltIn ? element.get_Parameter(definition.BuiltInParameter) : element.LookupParameter(definition.Name);

        private static UnlinkedParameterDefinition FindDefinition(Parameter parameter)
        {
            var builtInParameter = (parameter.Definition as InternalDefinition)?.BuiltInParameter ?? BuiltInParameter.INVALID;
            return UnlinkedParameterDefinitionFactory.All.FirstOrDefault(definition =>
                definition.IsBuiltIn ? definition.BuiltInParameter == builtInParameter : definition.Name == parameter.Definition.Name);
        }
    }
}
