// Stand-in for the host IDE: its project files (File ▸ Save, Save as, Open), one XML file per project;
// not the IDE's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// Writes a project to one XML file and reads it back. Every object is an Object element (guid,
    /// parent, name, index), parents before their children: a device by its identification, Disable
    /// and its connectors' parameter values (kind="device"); an application (kind="application"); any
    /// other object by its class's TypeGuid (type) and its stored members ([DefaultSerialization]) as
    /// Entry elements under their storage keys.
    /// </summary>
    public static class ProjectFile
    {
        private static ObjectManager Objects { get { return (ObjectManager)SystemInstances.ObjectMgr; } }

        /// <summary>Writes the project's objects to the file.</summary>
        public static void Save(int nProjectHandle, string path)
        {
            var root = new XElement("Project");
            foreach (ObjectNode node in Objects.GetProject(nProjectHandle).AllNodes())
                root.Add(WriteObject(node));
            new XDocument(root).Save(path);
        }

        /// <summary>
        /// Opens the project in the file as the primary project, named after the file. An object whose
        /// type is unknown raises UnknownDataWarning and is left out with the objects below it. Then
        /// the load events are raised (ProjectLoaded, AfterLoadingAllLibraries, ProjectLoadFinished).
        /// </summary>
        public static Project Open(string path)
        {
            XDocument doc = XDocument.Load(path);
            Dictionary<Guid, Type> types = StoredTypes();
            Project project = Objects.CreateProject(Path.GetFileNameWithoutExtension(path));
            foreach (XElement e in doc.Root.Elements("Object"))
            {
                Guid parent = (Guid)e.Attribute("parent");
                if (parent != Guid.Empty && project.GetNode(parent) == null)
                    continue;
                IObject obj = ReadObject(e, types);
                Guid objectGuid = (Guid)e.Attribute("guid");
                ObjectManager.Insert(project, parent, objectGuid, obj ?? new UnknownObject(), (string)e.Attribute("name"), (int)e.Attribute("index"), new List<ObjectNode>());
                if (obj != null)
                    continue;
                // The warning's handlers still find the object; then it is left out.
                Objects.RaiseUnknownDataWarning(project.Handle, objectGuid);
                project.Nodes.Remove(objectGuid);
                project.ChildrenOf(parent).Remove(objectGuid);
            }
            Objects.RaiseProjectLoadEvents(project.Handle);
            return project;
        }

        #region Objects
        private static XElement WriteObject(ObjectNode node)
        {
            var e = new XElement("Object", new XAttribute("guid", node.ObjectGuid), new XAttribute("parent", node.ParentObjectGuid),
                new XAttribute("name", node.Name ?? ""), new XAttribute("index", node.Index));
            DeviceObject device = node.Object as DeviceObject;
            if (device != null)
            {
                e.SetAttributeValue("kind", "device");
                e.Add(WriteDevice(device));
            }
            else if (node.Object is HostApplicationObject)
            {
                e.SetAttributeValue("kind", "application");
            }
            else
            {
                WriteStored(e, node.Object);
            }
            return e;
        }

        /// <summary>The object the element describes; null when its type is unknown.</summary>
        private static IObject ReadObject(XElement e, Dictionary<Guid, Type> types)
        {
            switch ((string)e.Attribute("kind"))
            {
                case "device":
                    return ReadDevice(e.Element("Device"));
                case "application":
                    return new HostApplicationObject();
            }
            Type type;
            if (e.Attribute("type") == null || !types.TryGetValue((Guid)e.Attribute("type"), out type) || !typeof(IObject).IsAssignableFrom(type))
                return null;
            return (IObject)ReadStored(e, types);
        }

        /// <summary>The classes of the plug-ins that carry a TypeGuid, by that Guid.</summary>
        private static Dictionary<Guid, Type> StoredTypes()
        {
            var types = new Dictionary<Guid, Type>();
            foreach (Type type in HostSetup.PlugIns.SelectMany(a => a.GetTypes()))
            {
                var attribute = (TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
                if (attribute != null && type.IsClass && !type.IsAbstract && !types.ContainsKey(attribute.Guid))
                    types.Add(attribute.Guid, type);
            }
            return types;
        }

        /// <summary>Stands for an object of an unknown type while UnknownDataWarning is raised.</summary>
        private class UnknownObject : IObject
        {
            public IMetaObject MetaObject { get; set; }
            public IEmbeddedObject[] EmbeddedObjects { get { return new IEmbeddedObject[0]; } }
            public bool AcceptsChildObject(Type childObjectType) { return false; }
            public bool AcceptsParentObject(IObject parentObject) { return true; }
            public int CheckRelationships(IObject parentObject, IObject[] childObjects) { return 0; }
            public bool CanRename { get { return false; } }
            public bool CheckName(string stName) { return false; }
            public void HandleRenamed() { }
            public string GetPositionText(long nPosition) { return ""; }
            public string GetContentString(ref long nPosition, ref int nLength, bool bWord) { return ""; }
            public Guid Namespace { get { return Guid.Empty; } }
            public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }
        }
        #endregion

        #region Stored objects
        /// <summary>The object's TypeGuid and its stored members, each an Entry under its storage key.</summary>
        private static void WriteStored(XElement e, object obj)
        {
            var typeGuid = (TypeGuidAttribute)Attribute.GetCustomAttribute(obj.GetType(), typeof(TypeGuidAttribute), false);
            if (typeGuid == null)
                throw new InvalidOperationException("An object of class " + obj.GetType().FullName + " has no TypeGuid and cannot be stored.");
            e.SetAttributeValue("type", typeGuid.Guid);
            foreach (MemberInfo member in StoredMembers(obj.GetType()))
            {
                var entry = new XElement("Entry", new XAttribute("key", KeyOf(member)));
                WriteValue(entry, GetValue(member, obj));
                e.Add(entry);
            }
        }

        /// <summary>
        /// A new object of the element's class; a stored member with no Entry gets its
        /// StorageDefaultValue, or keeps what the constructor gave it when it has none.
        /// </summary>
        private static object ReadStored(XElement e, Dictionary<Guid, Type> types)
        {
            Type type = types[(Guid)e.Attribute("type")];
            object obj = Activator.CreateInstance(type, true);
            Dictionary<string, XElement> entries = e.Elements("Entry").ToDictionary(x => (string)x.Attribute("key"));
            foreach (MemberInfo member in StoredMembers(type))
            {
                XElement entry;
                if (entries.TryGetValue(KeyOf(member), out entry))
                {
                    SetValue(member, obj, ReadValue(entry, MemberType(member), types));
                    continue;
                }
                var storageDefault = (StorageDefaultValueAttribute)Attribute.GetCustomAttribute(member, typeof(StorageDefaultValueAttribute));
                if (storageDefault != null)
                    SetValue(member, obj, ToType(storageDefault.Value, MemberType(member)));
            }
            return obj;
        }

        /// <summary>null="true"; a stored object; a list as Item elements; otherwise value (an enum as its number).</summary>
        private static void WriteValue(XElement e, object value)
        {
            if (value == null)
            {
                e.SetAttributeValue("null", true);
            }
            else if (value is GenericObject2)
            {
                WriteStored(e, value);
            }
            else if (value is IList && !(value is string))
            {
                foreach (object item in (IList)value)
                {
                    var x = new XElement("Item");
                    WriteValue(x, item);
                    e.Add(x);
                }
            }
            else
            {
                e.SetAttributeValue("value", value is Enum ? Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture)
                    : value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString());
            }
        }

        private static object ReadValue(XElement e, Type type, Dictionary<Guid, Type> types)
        {
            if ((bool?)e.Attribute("null") == true)
                return null;
            if (e.Attribute("type") != null)
                return ReadStored(e, types);
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                foreach (XElement item in e.Elements("Item"))
                    list.Add(ReadValue(item, itemType, types));
                return list;
            }
            return ToType((string)e.Attribute("value"), type);
        }

        /// <summary>The value as the member's type: null is the type's default, an enum is read from its number.</summary>
        private static object ToType(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(Guid))
                return new Guid(value.ToString());
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>The fields and read/write properties of the class and its bases marked [DefaultSerialization].</summary>
        private static IEnumerable<MemberInfo> StoredMembers(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                    if (Attribute.IsDefined(field, typeof(DefaultSerializationAttribute)))
                        yield return field;
                foreach (PropertyInfo property in t.GetProperties(flags))
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && Attribute.IsDefined(property, typeof(DefaultSerializationAttribute)))
                        yield return property;
            }
        }

        private static string KeyOf(MemberInfo member)
        {
            return ((DefaultSerializationAttribute)Attribute.GetCustomAttribute(member, typeof(DefaultSerializationAttribute))).Name;
        }

        private static Type MemberType(MemberInfo member)
        {
            return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
        }

        private static object GetValue(MemberInfo member, object target)
        {
            return member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target, null);
        }

        private static void SetValue(MemberInfo member, object target, object value)
        {
            if (member is FieldInfo)
                ((FieldInfo)member).SetValue(target, value);
            else
                ((PropertyInfo)member).SetValue(target, value, null);
        }
        #endregion

        #region Devices
        /// <summary>Identification, Disable and, per connector, every host parameter with its value and sub-element values.</summary>
        private static XElement WriteDevice(DeviceObject device)
        {
            IDeviceIdentification id = device.DeviceIdentification;
            var e = new XElement("Device", new XAttribute("type", id.Type), new XAttribute("id", id.Id), new XAttribute("version", id.Version),
                new XAttribute("disable", device.Disable));
            foreach (IConnector connector in device.Connectors)
            {
                var c = new XElement("Connector");
                foreach (Parameter p in ((ParameterSet)connector.HostParameterSet).Parameters)
                {
                    c.Add(WriteElement(new XElement("Parameter", new XAttribute("id", p.Id), new XAttribute("name", p.Name), new XAttribute("type", p.Type ?? ""),
                        new XAttribute("online", (int)p.OnlineAccess), new XAttribute("offline", (int)p.OfflineAccess), new XAttribute("channel", (int)p.ChannelType)), p));
                }
                e.Add(c);
            }
            return e;
        }

        private static XElement WriteElement(XElement e, DataElement element)
        {
            if (element.Value != null)
                e.SetAttributeValue("value", element.Value);
            foreach (DataElement sub in ((DataElementCollection)element.SubElements).Elements)
                e.Add(WriteElement(new XElement("Element", new XAttribute("name", sub.Identifier)), sub));
            return e;
        }

        /// <summary>
        /// The device made from its installed description, with the stored parameters: parameters the
        /// file lacks are removed, those the description lacks are added. When this version's
        /// description is not installed, an installed description of the same type and id gives the
        /// device (which keeps the stored identification); null when there is none.
        /// </summary>
        private static DeviceObject ReadDevice(XElement e)
        {
            var identification = new DeviceIdentification((int)e.Attribute("type"), (string)e.Attribute("id"), (string)e.Attribute("version"));
            DeviceObject device = DeviceObjectFactory.CreateDevice(identification);
            if (device == null)
            {
                DeviceDescription description = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository2>().GetAllDevices().OfType<DeviceDescription>()
                    .FirstOrDefault(d => d.DeviceIdentification.Type == identification.Type && d.DeviceIdentification.Id == identification.Id);
                if (description == null)
                    return null;
                device = new DeviceObject(description) { DeviceIdentification = identification };
            }
            device.DefaultChildrenCreated = true;
            device.Disable = (bool)e.Attribute("disable");
            List<XElement> connectors = e.Elements("Connector").ToList();
            for (int i = 0; i < connectors.Count && i < device.Connectors.Length; i++)
            {
                var parameters = (ParameterSet)device.Connectors[i].HostParameterSet;
                List<XElement> stored = connectors[i].Elements("Parameter").ToList();
                foreach (Parameter p in parameters.Parameters.ToList())
                {
                    if (!stored.Any(s => (long)s.Attribute("id") == p.Id))
                        parameters.RemoveParameter(p.Id);
                }
                foreach (XElement s in stored)
                {
                    long id = (long)s.Attribute("id");
                    IParameter p = parameters.GetParameter(id) ?? parameters.AddParameter(id, (string)s.Attribute("name"), (AccessRight)(int)s.Attribute("online"),
                        (AccessRight)(int)s.Attribute("offline"), (ChannelType)(int)s.Attribute("channel"), (string)s.Attribute("type"));
                    ReadElement(s, (DataElement)p);
                }
            }
            return device;
        }

        private static void ReadElement(XElement e, DataElement element)
        {
            element.Value = (string)e.Attribute("value");
            foreach (XElement sub in e.Elements("Element"))
            {
                DataElement subElement = element[(string)sub.Attribute("name")] as DataElement;
                if (subElement != null)
                    ReadElement(sub, subElement);
            }
        }
        #endregion
    }
}
