// Stand-in for the host IDE's API (component model): not the IDE's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace _3S.CoDeSys.Core.Components
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Struct)]
    public class TypeGuidAttribute : Attribute
    {
        public TypeGuidAttribute(string guid) { Guid = new Guid(guid); }
        public Guid Guid { get; }
    }

    /// <summary>The host's instance factory: hands out the host's services and the plug-ins' system instances.</summary>
    public class InstanceFactory
    {
        private readonly List<object> _systemInstances = new List<object>();

        public void AddSystemInstance(object instance) { _systemInstances.Add(instance); }

        public T GetSystemInstance<T>() where T : class
        {
            return _systemInstances.OfType<T>().FirstOrDefault();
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
    }
}
