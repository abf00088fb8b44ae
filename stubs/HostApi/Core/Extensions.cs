// Stand-in for the host IDE's API (functions an object offers by name): not the IDE's code.
using System.Xml;

namespace _3S.CoDeSys.Core
{
    /// <summary>An object (e.g. a device object) that offers functions called by name with XML input and output.</summary>
    public interface IGenericInterfaceExtensionProvider
    {
        bool IsFunctionAvailable(string stFunction);
        XmlDocument CallFunction(string stFunction, XmlDocument input);
    }
}
