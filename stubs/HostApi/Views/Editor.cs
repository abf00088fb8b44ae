// Stand-in for the host IDE's API (editors): not the IDE's code.
using System;

namespace _3S.CoDeSys.Core.Objects
{
    /// <summary>The editor behind an editor view; it edits one object of one project.</summary>
    public interface IEditor
    {
        int ProjectHandle { get; }
        Guid ObjectGuid { get; }
        void SetObject(int nProjectHandle, Guid objectGuid);
        void Reload();
        void Save(bool bCommit);
        IMetaObject GetObjectToRead();
        IMetaObject GetObjectToModify();
        void GetSelection(out long nPosition, out int nLength);
        void Select(long nPosition, int nLength);
        void Mark(long nPosition, int nLength, object tag);
        void UnmarkAll(object tag);
        int ComparePositions(long nPosition1, long nPosition2);
    }
}
