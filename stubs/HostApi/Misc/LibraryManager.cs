// Stand-in for the host IDE's API (library loader): not the IDE's code.
using System;

namespace _3S.CoDeSys.LibManObject
{
    /// <summary>The host's library loader (a system instance).</summary>
    public interface ILibraryLoader
    {
    }

    public interface ILibraryLoader5 : ILibraryLoader
    {
        /// <summary>Raised when all libraries of a project have been loaded.</summary>
        event LoadLibrariesEventHandler AfterLoadingAllLibraries;
    }

    public delegate void LoadLibrariesEventHandler(object sender, LoadLibrariesEventArgs e);

    public class LoadLibrariesEventArgs : EventArgs
    {
        public LoadLibrariesEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; }
    }
}
