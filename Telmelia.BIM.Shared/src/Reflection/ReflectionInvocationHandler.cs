using Telmelia.BIM.Shared.Logging;
using System;
using System.Linq;
using System.Reflection;

namespace Telmelia.BIM.Shared.Reflection
{
    /// <summary>
    /// Handles reflection invocations (member invocation, access of members) on objects resolved via reflection from a type
    /// </summary>
    public sealed class ReflectionInvocationHandler
    {
        private readonly StringComparison _invokeNameStringComparison;

        private readonly bool _throwOnObsoletion;

        private readonly Logger _logger;

        /// <summary>
        /// The default uses the shared logger, case-insensitive names, and logs obsoletion instead
        /// of throwing.
        /// </summary>
        public ReflectionInvocationHandler() : this(
            LoggerSingleton.Instance,
            StringComparison.OrdinalIgnoreCase,
            false)
        {

        }

        public ReflectionInvocationHandler(
                        Logger logger,
                        StringComparison invokeNameStringComparison,
                        bool throwOnObsoletion)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _invokeNameStringComparison = invokeNameStringComparison;
            _throwOnObsoletion = throwOnObsoletion;
        }

        /// <summary>
        /// Check if <paramref name="obsoleteAttribute"/> is about to be thrown
        /// </summary>
        /// <param name="obsoleteAttribute">An <see cref="ObsoleteAttribute"/></param>
        private void ThrowOnObsoletion(
                        ObsoleteAttribute obsoleteAttribute)
        {
            if (obsoleteAttribute == null)
            {
                throw new ArgumentNullException(nameof(obsoleteAttribute));
            }

            var message = "ReflectionInvocationHandler reports obsoletion of used member:";
            message += Environment.NewLine;
            message += obsoleteAttribute.Message;

            if (_throwOnObsoletion)
            {
                // A plain Exception is thrown, so callers cannot catch obsoletion separately from
                // other failures.
                throw new Exception(message);
            }

            _logger.AddMessage(
                message,
                LoggerPriority.Normal);
        }

        /// <summary>
        /// Check if <paramref name="obsoleteAttributes"/> are about to be thrown
        /// </summary>
        /// <param name="obsoleteAttributes">An <see cref="ObsoleteAttribute"/></param>
        private void ThrowOnObsoletion(
                        System.Collections.Generic.IEnumerable<ObsoleteAttribute> obsoleteAttributes)
        {
            if (obsoleteAttributes == null)
            {
                throw new ArgumentNullException(nameof(obsoleteAttributes));
            }

            foreach (var obsoleteAttribute in obsoleteAttributes)
            {
                this.ThrowOnObsoletion(obsoleteAttribute);
            }
        }

        /// <summary>
        /// Returns all <see cref="ObsoleteAttribute"/>s from function <paramref name="memberInfo"/>
        /// </summary>
        /// <param name="memberInfo">Function information to get obsolete attribute for</param>
        private System.Collections.Generic.IEnumerable<ObsoleteAttribute> GetObsoleteAttributes(
                        MemberInfo memberInfo)
        {
            if (memberInfo == null)
            {
                throw new ArgumentNullException(nameof(memberInfo));
            }

            return memberInfo.GetCustomAttributes<ObsoleteAttribute>();
        }

        private bool TargetTypeMatchesReflectionTarget(
                        Type targetType,
                        object reflectionTarget)
        {
            // A null target means a static member is wanted, so it matches any type.
            return reflectionTarget == null || targetType.IsInstanceOfType(reflectionTarget);
        }

        /// <summary>
        /// Invokes a method of a <see cref="Type"/>
        /// </summary>
        /// <typeparam name="TTarget">Type to use for reflection targeting</typeparam>
        /// <param name="reflectionTarget">Optional object to target the method call on (only for non-static methods, use null for static method calls)</param>
        /// <param name="methodName">Name of method to invoke</param>
        /// <param name="result">Result of this operation</param>
        /// <param name="invokeParameters">Additional parameters to parse to the invocation</param>
        /// <returns>Whether the invocation was successful</returns>
        public bool TryInvokeMethod<TTarget>(
                        TTarget reflectionTarget,
                        string methodName,
                        out object result,
                        params object[] invokeParameters)
        {
            return this.TryInvokeMethod(
                typeof(TTarget),
                reflectionTarget,
                methodName,
                out result,
                invokeParameters);
        }

        /// <summary>
        /// Invokes a method of a <see cref="Type"/>
        /// </summary>
        /// <typeparam name="TTarget">Type to use for reflection targeting</typeparam>
        /// <param name="reflectionTarget">Optional object to target the method call on (only for non-static methods, use null for static method calls)</param>
        /// <param name="methodName">Name of method to invoke</param>
        /// <param name="invokeParameters">Additional parameters to parse to the invocation</param>
        /// <returns>Whether the invocation was successful</returns>
        public bool TryInvokeMethod<TTarget>(
                        TTarget reflectionTarget,
                        string methodName,
                        params object[] invokeParameters)
        {
            return this.TryInvokeMethod<TTarget>(
                reflectionTarget,
                methodName,
                out var result,
                invokeParameters);
        }

        /// <summary>
        /// Invokes a method of a <see cref="Type"/>
        /// </summary>
        /// <typeparam name="TTarget">Type to use for reflection targeting</typeparam>
        /// <param name="methodName">Name of method to invoke</param>
        /// <param name="result">Result of this operation</param>
        /// <param name="invokeParameters">Additional parameters to parse to the invocation</param>
        /// <returns>Whether the invocation was successful</returns>
        public bool TryInvokeMethod<TTarget>(
                        string methodName,
                        out object result,
                        params object[] invokeParameters)
        {
            return this.TryInvokeMethod(
                typeof(TTarget),
                /* reflectionTarget = */null,
                methodName,
                out result,
                invokeParameters);
        }

        /// <summary>
        /// Invokes a method of a <see cref="Type"/>
        /// </summary>
        /// <typeparam name="TTarget">Type to use for reflection targeting</typeparam>
        /// <param name="methodName">Name of method to invoke</param>
        /// <param name="invokeParameters">Additional parameters to parse to the invocation</param>
        /// <returns>Whether the invocation was successful</returns>
        public bool TryInvokeMethod<TTarget>(
                        string methodName,
                        params object[] invokeParameters)
        {
            return this.TryInvokeMethod(
                typeof(TTarget),
                /* reflectionTarget = */null,
                methodName,
                out var result,
                invokeParameters);
        }

        /// <summary>
        /// Invokes a method of a <see cref="Type"/>
        /// </summary>
        /// <param name="targetType">Type to use for reflection targeting</param>
        /// <param name="reflectionTarget">Optional object to target the method call on (only for non-static methods, use null for static method calls)</param>
        /// <param name="methodName">Name of method to invoke</param>
        /// <param name="invokeParameters">Additional parameters to parse to the invocation</param>
        /// <returns>Whether the invocation was successful</returns>
        public bool TryInvokeMethod(
                        System.Type targetType,
                        object reflectionTarget,
                        string methodName,
                        params object[] invokeParameters)
        {
            return TryInvokeMethod(
                targetType,
                reflectionTarget,
                methodName,
                out _,
                invokeParameters);
        }

        /// <summary>
        /// Invokes a method of a <see cref="Type"/>
        /// </summary>
        /// <param name="targetType">Type to use for reflection targeting</param>
        /// <param name="methodName">Name of method to invoke</param>
        /// <param name="result">Result of this operation</param>
        /// <param name="invokeParameters">Additional parameters to parse to the invocation</param>
        /// <returns>Whether the invocation was successful</returns>
        public bool TryInvokeMethod(
                        System.Type targetType,
                        string methodName,
                        out object result,
                        params object[] invokeParameters)
        {
            return TryInvokeMethod(
                targetType,
                /* reflectionTarget = */null,
                methodName,
                out result,
                invokeParameters);
        }

        /// <summary>
        /// Invokes a method of a <see cref="Type"/>
        /// </summary>
        /// <param name="targetType">Type to use for reflection targeting</param>
        /// <param name="methodName">Name of method to invoke</param>
        /// <param name="invokeParameters">Additional parameters to parse to the invocation</param>
        /// <returns>Whether the invocation was successful</returns>
        public bool TryInvokeMethod(
                        System.Type targetType,
                        string methodName,
                        params object[] invokeParameters)
        {
            return TryInvokeMethod(
                targetType,
                /* reflectionTarget = */null,
                methodName,
                out var result,
                invokeParameters);
        }

        /// <summary>
        /// Invokes a method of a <see cref="Type"/>
        /// </summary>
        /// <param name="targetType">Type to use for reflection targeting</param>
        /// <param name="reflectionTarget">Optional object to target the method call on (only for non-static methods, use null for static method calls)</param>
        /// <param name="methodName">Name of method to invoke</param>
        /// <param name="result">Result of this operation</param>
        /// <param name="invokeParameters">Additional parameters to parse to the invocation</param>
        /// <returns>Whether the invocation was successful</returns>
        public bool TryInvokeMethod(
                        System.Type targetType,
                        object reflectionTarget,
                        string methodName,
                        out object result,
                        params object[] invokeParameters)
        {
            if (targetType == null)
            {
                throw new ArgumentNullException(nameof(targetType));
            }

            if (methodName == null)
            {
                throw new ArgumentNullException(nameof(methodName));
            }

            if (invokeParameters == null)
            {
                throw new ArgumentNullException(nameof(invokeParameters));
            }

            // The target must be an instance of targetType, so members reached through targetType
            // can be invoked on it.
            if (!TargetTypeMatchesReflectionTarget(
                targetType,
                reflectionTarget))
            {
                throw new ArgumentException($"{nameof(targetType)} does not matches {nameof(reflectionTarget)}.");
            }

            result = null;

            // Only members declared on targetType itself are searched; inherited methods are never
            // found.
            var declaredMethods = targetType.GetTypeInfo().DeclaredMethods.ToList();

            if (declaredMethods.Count == 0)
            {
                return false;
            }

            foreach (var declaredMethod in declaredMethods)
            {
                //name check
                if (declaredMethod.Name.Equals(
                        methodName,
                        this._invokeNameStringComparison) && declaredMethod.IsStatic == (reflectionTarget == null))
                {
                    var methodParameters = declaredMethod.GetParameters();

                    // The argument count must match exactly, so optional parameters and params
                    // arrays do not match with fewer or more arguments.
                    if (methodParameters.Length == invokeParameters.Length)
                    {
                        var parametersMatches = true;
                        //parameter types check
                        for (var i = 0; i < methodParameters.Length; ++i)
                        {
                            var methodParameterType = methodParameters[i].ParameterType;
                            // A null argument matches any parameter type that can hold null.
                            var invocationParameterType = invokeParameters[i]?.GetType();

                            // Only reference and identity assignability is checked, so an int
                            // argument does not match a long parameter.
                            if (invocationParameterType == null
                                    ? methodParameterType.GetTypeInfo().IsValueType && Nullable.GetUnderlyingType(methodParameterType) == null
                                    : !methodParameterType.GetTypeInfo().IsAssignableFrom(invocationParameterType.GetTypeInfo()))
                            {
                                parametersMatches = false;
                                break;
                            }
                        }

                        //everything still matches -> Invoke
                        if (parametersMatches)
                        {
                            // The obsoletion check runs before the call, so with throwing enabled
                            // the method is never invoked.
                            this.ThrowOnObsoletion(this.GetObsoleteAttributes(declaredMethod));

                            // The first matching overload in declaration order is invoked;
                            // exceptions from the method come out wrapped in
                            // TargetInvocationException.
                            result = declaredMethod.Invoke(
                                reflectionTarget,
                                invokeParameters);

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a property by its <paramref name="propertyName"/>
        /// </summary>
        /// <param name="targetType">Type to find property on</param>
        /// <param name="propertyName">Name of property to find</param>
        /// <param name="propertyInfo">Information about the found property</param>
        /// <returns>Whether a property with the specified name was found on the specified type</returns>
        private bool GetProperty(
                        Type targetType,
                        string propertyName,
                        out PropertyInfo propertyInfo)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            propertyInfo = null;

            // Only declared properties are searched and the first case-insensitive match wins;
            // inherited properties are never found.
            var declaredProperties = targetType.GetTypeInfo().DeclaredProperties.ToList();

            if (declaredProperties.Count == 0)
            {
                return false;
            }

            foreach (var declaredProperty in declaredProperties)
            {
                //name check
                if (declaredProperty.Name.Equals(
                    propertyName,
                    this._invokeNameStringComparison))
                {
                    propertyInfo = declaredProperty;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a field by its <paramref name="fieldName"/>
        /// </summary>
        /// <param name="targetType">Type to find field on</param>
        /// <param name="fieldName">Name of field to find</param>
        /// <param name="fieldInfo">Information about the found field</param>
        /// <returns>Whether a field with the specified name was found on the specified type</returns>
        private bool GetField(
                        Type targetType,
                        string fieldName,
                        out FieldInfo fieldInfo)
        {
            if (fieldName == null)
            {
                throw new ArgumentNullException(nameof(fieldName));
            }

            fieldInfo = null;

            // Declared fields include compiler-generated backing fields, which have names like
            // "<Name>k__BackingField" and do not clash with normal names.
            var declaredFields = targetType.GetTypeInfo().DeclaredFields.ToList();

            if (declaredFields.Count == 0)
            {
                return false;
            }

            foreach (var declaredField in declaredFields)
            {
                //name check
                if (declaredField.Name.Equals(
                fieldName,
                    this._invokeNameStringComparison))
                {
                    fieldInfo = declaredField;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the property or member at <paramref name="memberName"/> from <paramref name="reflectionTarget"/>
        /// </summary>
        /// <typeparam name="TTarget">Type to use for reflection targeting</typeparam>
        /// <param name="reflectionTarget">Target-Object to get property/member from</param>
        /// <param name="memberName">Name of property/member to get value from</param>
        /// <param name="result">Value of this operation</param>
        /// <returns>Whether getting a value was successful</returns>
        public bool TryGetValue<TTarget>(
                        TTarget reflectionTarget,
                        string memberName,
                        out object result)
        {
            return this.TryGetValue(
                    typeof(TTarget),
                    reflectionTarget,
                    memberName,
                    out result);
        }

        /// <summary>
        /// Gets a property or member from <paramref name="targetType"/> at <paramref name="memberName"/>
        /// </summary>
        /// <typeparam name="TTarget">Type to use for reflection targeting</typeparam>
        /// <param name="memberName">Name of property/member to get value from</param>
        /// <param name="result">Value of this operation</param>
        /// <returns>Whether getting a value was successful</returns>
        public bool TryGetValue<TTarget>(
                        string memberName,
                        out object result)
        {
            return this.TryGetValue<TTarget>(
                    default(TTarget),
                    memberName,
                    out result);
        }

        /// <summary>
        /// Gets a property or member from <paramref name="targetType"/> at <paramref name="memberName"/>
        /// </summary>
        /// <param name="targetType">Type to use for reflection targeting</param>
        /// <param name="memberName">Name of property/member to get value from</param>
        /// <param name="result">Value of this operation</param>
        /// <returns>Whether getting a value was successful</returns>
        public bool TryGetValue(
                        System.Type targetType,
                        string memberName,
                        out object result)
        {
            return TryGetValue(
                targetType,
                null,
                memberName,
                out result);
        }

        /// <summary>
        /// Gets the property or member at <paramref name="memberName"/> from <paramref name="targetType"/> or <paramref name="reflectionTarget"/>
        /// </summary>
        /// <param name="targetType">Type to use for reflection targeting</param>
        /// <param name="reflectionTarget">Target-Object to get property/member from</param>
        /// <param name="memberName">Name of property/member to get value from</param>
        /// <param name="result">Value of this operation</param>
        /// <returns>Whether getting a value was successful</returns>
        public bool TryGetValue(
                        System.Type targetType,
                        object reflectionTarget,
                        string memberName,
                        out object result)
        {
            if (targetType == null)
            {
                throw new ArgumentNullException(nameof(targetType));
            }

            if (memberName == null)
            {
                throw new ArgumentNullException(nameof(memberName));
            }

            if (!TargetTypeMatchesReflectionTarget(targetType, reflectionTarget))
            {
                throw new ArgumentException($"{nameof(targetType)} does not matches {nameof(reflectionTarget)}.");
            }

            result = null;

            // Properties are looked up before fields, so a property hides a field whose name
            // matches under the chosen comparison.
            if (this.GetProperty(targetType, memberName, out var propertyInfo))
            {
                // A property with only a setter reports failure instead of throwing.
                if (!propertyInfo.CanRead)
                {
                    return false;
                }

                this.ThrowOnObsoletion(this.GetObsoleteAttributes(propertyInfo));

                // For a static lookup with a null target, an instance property throws
                // TargetException here.
                result = propertyInfo.GetValue(reflectionTarget);
                return true;
            }

            if (this.GetField(targetType, memberName, out var fieldInfo))
            {
                this.ThrowOnObsoletion(this.GetObsoleteAttributes(fieldInfo));

                result = fieldInfo.GetValue(reflectionTarget);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets a value of a property or member at <paramref name="memberName"/> at <paramref name="reflectionTarget"/>
        /// </summary>
        /// <typeparam name="TTarget">Type to use for reflection targeting</typeparam>
        /// <param name="reflectionTarget">Target-Object to set property/member for</param>
        /// <param name="memberName">Name of property/member to set</param>
        /// <param name="value">New value to set</param>
        /// <returns>Whether setting a value was successful</returns>
        public bool TrySetValue<TTarget>(
                        TTarget reflectionTarget,
                        string memberName,
                        object value)
        {
            return this.TrySetValue(
                    typeof(TTarget),
                    reflectionTarget,
                    memberName,
                    value);
        }

        /// <summary>
        /// Sets a value of a property or member at <paramref name="memberName"/> at <paramref name="targetType"/>
        /// </summary>
        /// <typeparam name="TTarget">Type to use for reflection targeting</typeparam>
        /// <param name="memberName">Name of property/member to set</param>
        /// <param name="value">New value to set</param>
        /// <returns>Whether setting a value was successful</returns>
        public bool TrySetValue<TTarget>(
                        string memberName,
                        object value)
        {
            return this.TrySetValue<TTarget>(
                    default(TTarget),
                    memberName,
                    value);
        }

        /// <summary>
        /// Sets a value of a property or member at <paramref name="memberName"/> at <paramref name="targetType"/>
        /// </summary>
        /// <param name="targetType">Type to use for reflection targeting</param>
        /// <param name="memberName">Name of property/member to set</param>
        /// <param name="value">New value to set</param>
        /// <returns>Whether setting a value was successful</returns>
        public bool TrySetValue(
                        System.Type targetType,
                        string memberName,
                        object value)
        {
            return this.TrySetValue(
                targetType,
                null,
                memberName,
                value);
        }

        /// <summary>
        /// Sets a value of a property or member at <paramref name="memberName"/> at <paramref name="targetType"/> or <paramref name="reflectionTarget"/>
        /// </summary>
        /// <param name="targetType">Type to use for reflection targeting</param>
        /// <param name="reflectionTarget">Target-Object to set property/member for</param>
        /// <param name="memberName">Name of property/member to set</param>
        /// <param name="value">New value to set</param>
        /// <returns>Whether setting a value was successful</returns>
        public bool TrySetValue(
                        System.Type targetType,
                        object reflectionTarget,
                        string memberName,
                        object value)
        {
            if (targetType == null)
            {
                throw new ArgumentNullException(nameof(targetType));
            }

            if (memberName == null)
            {
                throw new ArgumentNullException(nameof(memberName));
            }

            if (!TargetTypeMatchesReflectionTarget(
                targetType,
                reflectionTarget))
            {
                throw new ArgumentException($"{nameof(targetType)} does not matches {nameof(reflectionTarget)}.");
            }


            // As in reading, a property takes priority over a field with a matching name.
            if (this.GetProperty(targetType, memberName, out var propertyInfo))
            {
                if (!propertyInfo.CanWrite)
                {
                    return false;
                }

                // A null value can be set on any property type that can hold null.
                var valueType = value?.GetType();

                // Boxed value types must match exactly, so an int does not set a double property.
                if (valueType == null
                        ? propertyInfo.PropertyType.GetTypeInfo().IsValueType && Nullable.GetUnderlyingType(propertyInfo.PropertyType) == null
                        : !propertyInfo.PropertyType.GetTypeInfo().IsAssignableFrom(valueType.GetTypeInfo()))
                {
                    return false;
                }

                this.ThrowOnObsoletion(this.GetObsoleteAttributes(propertyInfo));

                propertyInfo.SetValue(reflectionTarget, value);
                return true;
            }

            if (this.GetField(targetType, memberName, out var fieldInfo))
            {
                var valueType = value?.GetType();

                if (valueType == null
                        ? fieldInfo.FieldType.GetTypeInfo().IsValueType && Nullable.GetUnderlyingType(fieldInfo.FieldType) == null
                        : !fieldInfo.FieldType.GetTypeInfo().IsAssignableFrom(valueType.GetTypeInfo()))
                {
                    return false;
                }

                this.ThrowOnObsoletion(this.GetObsoleteAttributes(fieldInfo));

                // Readonly fields are not checked for, so this may still write a readonly field.
                fieldInfo.SetValue(reflectionTarget, value);
                return true;
            }

            return false;
        }
    }
}
