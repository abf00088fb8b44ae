// Stand-in for the host IDE's API (component model): not the IDE's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace _3S.CoDeSys.Core.Components
{
    /// <summary>The Guid by which the host knows a type (a component, a stored object class, an enum).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Struct)]
    public class TypeGuidAttribute : Attribute
    {
        public TypeGuidAttribute(string guid) { Guid = new Guid(guid); }
        public Guid Guid { get; }
    }

    /// <summary>Marks a component that the host creates once, as a system instance, under this name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SystemInterfaceAttribute : Attribute
    {
        public SystemInterfaceAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>A system instance that the host calls once all system instances have been created.</summary>
    public interface ISystemInstanceRequiresInitialization
    {
        void OnAllSystemInstancesAvailable();
    }

    /// <summary>The host's instance factory: hands out the host's services and the plug-ins' system instances.</summary>
    public class InstanceFactory
    {
        private readonly List<object> _systemInstances = new List<object>();

        /// <summary>Raised after each system instance has been added.</summary>
        public event EventHandler SystemInstanceCreated;

        public void AddSystemInstance(object instance)
        {
            _systemInstances.Add(instance);
            SystemInstanceCreated?.Invoke(this, EventArgs.Empty);
        }

        public T GetSystemInstance<T>() where T : class
        {
            return _systemInstances.OfType<T>().FirstOrDefault();
        }

        public bool IsSystemInstanceAvailable<T>() where T : class
        {
            return _systemInstances.OfType<T>().Any();
        }
    }

    public class ComponentManager
    {
        private static ComponentManager _singleton;
        public static ComponentManager Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new ComponentManager();
                    _3S.CoDeSys.Host.HostServices.Create(_singleton.InstanceFactory);
                }
                return _singleton;
            }
        }

        public InstanceFactory InstanceFactory { get; } = new InstanceFactory();
        public bool SameStartupCultureAsOS { get; set; } = true;
        public CultureInfo SpecificStartupCulture { get; set; } = CultureInfo.CurrentUICulture;

        public T GetSystemInstance<T>() where T : class
        {
            return InstanceFactory.GetSystemInstance<T>();
        }

        /// <summary>
        /// Creates a new instance of the class that carries [TypeGuid] with this Guid, looked up in the
        /// assemblies loaded in the application domain.
        /// </summary>
        public T CreateInstance<T>(Guid typeGuid)
        {
            Type type = FindType(typeGuid, typeof(T));
            if (type == null)
                throw new ArgumentException("No type with TypeGuid " + typeGuid.ToString("B") + " is loaded.", nameof(typeGuid));
            return (T)Activator.CreateInstance(type, true);
        }

        /// <summary>The class with this TypeGuid that is a T (a factory and its view may share one Guid).</summary>
        private static Type FindType(Guid typeGuid, Type expected)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (!type.IsClass || type.IsAbstract)
                        continue;
                    var attribute = (TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
                    if (attribute != null && attribute.Guid == typeGuid && expected.IsAssignableFrom(type))
                        return type;
                }
            }
            return null;
        }
    }
}
