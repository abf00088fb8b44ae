// Stand-in for the host IDE: the host parameters of a device's connectors and their data elements; not the IDE's code.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.Host
{
    /// <summary>The named sub-elements of a data element, in description order.</summary>
    public class DataElementCollection : IDataElementCollection
    {
        private readonly List<DataElement> _elements;

        public DataElementCollection(IEnumerable<DataElement> elements)
        {
            _elements = elements.ToList();
        }

        public IList<DataElement> Elements { get { return _elements; } }

        public bool Contains(string stIdentifier)
        {
            return _elements.Any(e => e.Identifier == stIdentifier);
        }

        /// <summary>The sub-element with this name, null if there is none.</summary>
        public IDataElement this[string stIdentifier]
        {
            get { return _elements.FirstOrDefault(e => e.Identifier == stIdentifier); }
        }
    }

    /// <summary>A value with a type string, or a structure of named sub-elements.</summary>
    public class DataElement : IDataElement, ICloneable
    {
        protected DataElement()
        {
        }

        public DataElement(ParameterDescription description)
        {
            Identifier = description.Name;
            Type = description.Type;
            Value = description.Value;
            Description = description.Description;
            SubElementCollection = new DataElementCollection(description.Elements.Select(e => new DataElement(e)));
        }

        public string Identifier { get; protected set; }
        public string Type { get; protected set; }
        public string Value { get; set; }
        public string Description { get; protected set; }
        protected DataElementCollection SubElementCollection { get; set; }

        public string GetTypeString() { return Type; }

        /// <summary>The sub-element with this name, null if there is none.</summary>
        public IDataElement this[string stIdentifier] { get { return SubElementCollection[stIdentifier]; } }

        public IDataElementCollection SubElements { get { return SubElementCollection; } }

        public virtual object Clone()
        {
            var copy = (DataElement)MemberwiseClone();
            copy.SubElementCollection = new DataElementCollection(SubElementCollection.Elements.Select(e => (DataElement)e.Clone()));
            return copy;
        }
    }

    /// <summary>A host parameter of a connector.</summary>
    public class Parameter : DataElement, IParameter10
    {
        public Parameter(ParameterDescription description)
            : base(description)
        {
            Id = description.Id;
        }

        /// <summary>A parameter added at run time, with no value and no sub-elements.</summary>
        public Parameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            Id = lParameterId;
            Identifier = stName;
            Type = stType;
            Value = "";
            Description = "";
            OnlineAccess = onlineAccess;
            OfflineAccess = offlineAccess;
            ChannelType = channelType;
            SubElementCollection = new DataElementCollection(new DataElement[0]);
        }

        public long Id { get; }
        public string Name { get { return Identifier; } }
        public AccessRight OnlineAccess { get; }
        public AccessRight OfflineAccess { get; }
        public ChannelType ChannelType { get; }
        /// <summary>The description set through SetDescription, null if none was set.</summary>
        public IStringRef DescriptionRef { get; private set; }

        public void SetDescription(IStringRef description)
        {
            DescriptionRef = description;
            Description = description == null ? "" : description.ToString();
        }
    }

    /// <summary>The host parameters of a connector, in description order.</summary>
    public class ParameterSet : IParameterSet, ICloneable
    {
        private readonly List<Parameter> _parameters;

        public ParameterSet(IEnumerable<Parameter> parameters)
        {
            _parameters = parameters.ToList();
        }

        public IList<Parameter> Parameters { get { return _parameters; } }

        public bool Contains(long lParameterId)
        {
            return _parameters.Any(p => p.Id == lParameterId);
        }

        /// <summary>The parameter with this id, null if there is none.</summary>
        public IParameter GetParameter(long lParameterId)
        {
            return _parameters.FirstOrDefault(p => p.Id == lParameterId);
        }

        public void RemoveParameter(long lParameterId)
        {
            _parameters.RemoveAll(p => p.Id == lParameterId);
        }

        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            if (Contains(lParameterId))
                throw new ArgumentException("The parameter " + lParameterId + " exists already.", nameof(lParameterId));
            var parameter = new Parameter(lParameterId, stName, onlineAccess, offlineAccess, channelType, stType);
            _parameters.Add(parameter);
            return parameter;
        }

        public object Clone()
        {
            return new ParameterSet(_parameters.Select(p => (Parameter)p.Clone()));
        }
    }
}
