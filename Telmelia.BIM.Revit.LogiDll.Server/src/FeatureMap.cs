/*
 * Tracks, for each public method name of T, whether a feature is switched on, switched off or left
 * to a default. The keys come from reflection once, at construction, and compare
 * case-insensitively. A null entry means "not set", so GetIsSupported falls back to the default
 * until SetIsSupported or SetAll assigns a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.LogiDll.Server
{
    public sealed class FeatureMap<T>
    {
        private readonly bool _defaultFeatureSupport;
        private readonly Dictionary<string, bool?> _featureSupportMap;

        public FeatureMap(bool defaultFeatureSupport)
        {
            _defaultFeatureSupport = defaultFeatureSupport;
            // Distinct merges overloads that share a name, because ToDictionary throws on a
            // duplicate key. Every entry starts as null, meaning "use the default".
            _featureSupportMap = typeof(T).GetMethods().Where(method => method.IsPublic).Select(method => method.Name).Distinct().ToDictionary(methodName => methodName, _ => default(bool?), StringComparer.OrdinalIgnoreCase);
        }

        public FeatureSupport GetIsSupported(string methodName)
        {
            if(methodName == null) throw new ArgumentNullException("methodName");
            if(!_featureSupportMap.TryGetValue(methodName, out bool? featureSupport))
            {
                LoggerSingleton.Instance.AddMessage("FeatureSupport: Requestested method '" + methodName + "' is unknown.");
                // A name missing from the map yields NotSupported, which is a different value from
                // Unsupported; Unsupported is returned for a known name that is switched off.
                return FeatureSupport.NotSupported;
            }
            if(featureSupport ?? _defaultFeatureSupport)
            {
                LoggerSingleton.Instance.AddMessage("FeatureSupport: Requestested method '" + methodName + "' is supported.");
                return FeatureSupport.Supported;
            }
            LoggerSingleton.Instance.AddMessage("FeatureSupport: Requestested method '" + methodName + "' is unsupported.");
            return FeatureSupport.Unsupported;
        }

        public void SetIsSupported(string methodName, bool featureSupport)
        {
            if(methodName == null) throw new ArgumentNullException("methodName");
            // The indexer also adds a name that T does not declare, so a later lookup of that name
            // returns Supported or Unsupported instead of NotSupported.
            _featureSupportMap[methodName] = featureSupport;
            LoggerSingleton.Instance.AddMessage("FeatureSupport: Method '" + methodName + "' is set to " + (featureSupport ? "supported" : "unsupported") + ".");
        }

        public void SetAll(bool featureSupport)
        {
            // The keys are copied to a list first, because assigning through the indexer while
            // enumerating Keys would invalidate the enumerator.
            foreach(string key in _featureSupportMap.Keys.ToList())
            {
                _featureSupportMap[key] = featureSupport;
            }
            LoggerSingleton.Instance.AddMessage("FeatureSupport: All methods are set to " + (featureSupport ? "supported" : "unsupported") + ".");
        }
    }
}
