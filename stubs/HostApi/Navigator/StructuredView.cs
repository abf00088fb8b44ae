// Stand-in for the host IDE's API (structured views of a project): not the IDE's code.
using System;

namespace _3S.CoDeSys.Core.Objects
{
    /// <summary>A node of a structured view (the tree a navigator shows).</summary>
    public interface ISVNode
    {
        Guid ObjectGuid { get; }
        Type ObjectType { get; }
        bool IsFolder { get; }
        ISVNode Parent { get; }
        ISVNode[] Children { get; }
        IMetaObject GetObjectToRead();
        IMetaObjectStub GetMetaObjectStub();
    }

    public interface IStructuredView
    {
        ISVNode GetNode(Guid objectGuid);
    }
}
