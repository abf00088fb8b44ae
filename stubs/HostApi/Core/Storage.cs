// Stand-in for the host IDE's API (stored objects: storage and duplication attributes, GenericObject2): not the IDE's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace _3S.CoDeSys.Core.Objects
{
    /// <summary>The storage version of a stored class or member.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
    public class StorageVersionAttribute : Attribute
    {
        public StorageVersionAttribute(string version) { Version = version; }
        public string Version { get; }
    }

    /// <summary>Stores the member under this key.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DefaultSerializationAttribute : Attribute
    {
        public DefaultSerializationAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>The value a stored member takes when the stored data has none.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class StorageDefaultValueAttribute : Attribute
    {
        public StorageDefaultValueAttribute(object value) { Value = value; }
        public object Value { get; }
    }

    /// <summary>How a copy of the object (GenericObject2.Clone) gets this member.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DefaultDuplicationAttribute : Attribute
    {
        public DefaultDuplicationAttribute(DuplicationMethod method) { Method = method; }
        public DuplicationMethod Method { get; }
    }

    public enum DuplicationMethod
    {
        /// <summary>The copy holds the same value; for a list or an object, the very same instance (shared).</summary>
        Reference,
        /// <summary>As Reference.</summary>
        Ref,
        /// <summary>
        /// The copy holds a copy of its own: a stored object is copied through its Clone(), a list or
        /// array is a new one holding copies of the items; values and strings are taken as they are.
        /// </summary>
        DuplicateDeep,
        /// <summary>As DuplicateDeep: a copy equal to the original that shares no list or stored object with it.</summary>
        ExactCopy
    }

    /// <summary>An object the host can store in a project archive.</summary>
    public interface IArchivable
    {
    }

    /// <summary>A stored object that can be copied and compared.</summary>
    public interface IGenericObject : IArchivable, ICloneable, IComparable
    {
    }

    /// <summary>
    /// Base of the host's stored objects. The members marked [DefaultSerialization] are the stored
    /// content; Clone copies the members marked [DefaultDuplication] by their DuplicationMethod, and
    /// CompareTo compares the stored content.
    /// </summary>
    public abstract class GenericObject2 : IGenericObject
    {
        /// <summary>
        /// A new object of the same class, made with its parameterless constructor, whose members
        /// marked [DefaultDuplication] are taken from this object by their DuplicationMethod. Members
        /// without the attribute keep what the constructor gave them.
        /// </summary>
        public object Clone()
        {
            object copy = Activator.CreateInstance(GetType(), true);
            foreach (MemberInfo member in MembersWith(GetType(), typeof(DefaultDuplicationAttribute)))
            {
                var duplication = (DefaultDuplicationAttribute)Attribute.GetCustomAttribute(member, typeof(DefaultDuplicationAttribute));
                object value = GetValue(member, this);
                switch (duplication.Method)
                {
                    case DuplicationMethod.DuplicateDeep:
                    case DuplicationMethod.ExactCopy:
                        value = Duplicate(value);
                        break;
                }
                SetValue(member, copy, value);
            }
            return copy;
        }

        /// <summary>
        /// 0 when obj is of the same class and every stored member ([DefaultSerialization]) is equal:
        /// values and strings by value, lists item by item, stored objects by their CompareTo. Otherwise
        /// the order of the first member (by storage key) that differs; a null comes first, a shorter
        /// list comes first when its items equal the start of the longer one. Any object comes after null.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            if (obj.GetType() != GetType())
                return string.CompareOrdinal(GetType().FullName, obj.GetType().FullName) < 0 ? -1 : 1;
            IEnumerable<MemberInfo> stored = MembersWith(GetType(), typeof(DefaultSerializationAttribute))
                .OrderBy(m => ((DefaultSerializationAttribute)Attribute.GetCustomAttribute(m, typeof(DefaultSerializationAttribute))).Name, StringComparer.Ordinal);
            foreach (MemberInfo member in stored)
            {
                int result = CompareValues(GetValue(member, this), GetValue(member, obj));
                if (result != 0)
                    return result;
            }
            return 0;
        }

        private static object Duplicate(object value)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is GenericObject2 stored)
                return stored.Clone();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Duplicate(array.GetValue(i)), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Duplicate(item));
                return copy;
            }
            return value;
        }

        private static int CompareValues(object a, object b)
        {
            if (a == null)
                return b == null ? 0 : -1;
            if (b == null)
                return 1;
            if (a is GenericObject2 stored)
                return stored.CompareTo(b);
            if (a is string s && b is string t)
                return Math.Sign(string.CompareOrdinal(s, t));
            if (a is IList listA && b is IList listB)
            {
                for (int i = 0; i < listA.Count && i < listB.Count; i++)
                {
                    int result = CompareValues(listA[i], listB[i]);
                    if (result != 0)
                        return result;
                }
                return listA.Count.CompareTo(listB.Count);
            }
            if (a is IComparable comparable && a.GetType() == b.GetType())
                return Math.Sign(comparable.CompareTo(b));
            if (a.Equals(b))
                return 0;
            return Math.Sign(string.CompareOrdinal(a.GetType().FullName + a, b.GetType().FullName + b));
        }

        /// <summary>The fields and read/write properties of the type and its bases that carry the attribute.</summary>
        private static IEnumerable<MemberInfo> MembersWith(Type type, Type attributeType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(GenericObject2); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                    if (Attribute.IsDefined(field, attributeType))
                        yield return field;
                foreach (PropertyInfo property in t.GetProperties(flags))
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && Attribute.IsDefined(property, attributeType))
                        yield return property;
            }
        }

        private static object GetValue(MemberInfo member, object target)
        {
            return member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target, null);
        }

        private static void SetValue(MemberInfo member, object target, object value)
        {
            if (member is FieldInfo field)
                field.SetValue(target, value);
            else
                ((PropertyInfo)member).SetValue(target, value, null);
        }
    }
}
