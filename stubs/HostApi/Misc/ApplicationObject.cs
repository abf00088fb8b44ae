// Stand-in for the host IDE's API (application objects): not the IDE's code.
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.ApplicationObject
{
    /// <summary>An application in the project.</summary>
    public interface IApplicationObject : IObject
    {
    }
}
