using System;
using UnityEngine;

namespace TalveLio
{
    /// <summary>
    /// Greys out a field in the inspector while the named static method of Type, given the
    /// inspected object, returns Value. Only the editor reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DisableAttribute : PropertyAttribute
    {
        public readonly Type Type;
        public readonly string MethodName;
        public readonly bool Value;

        public DisableAttribute(Type type, string methodName, bool value)
        {
            Type = type;
            MethodName = methodName;
            Value = value;
        }
    }
}
