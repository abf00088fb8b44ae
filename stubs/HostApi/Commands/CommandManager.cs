// Stand-in for the host IDE's API (command manager): not the IDE's code.
using System;

namespace _3S.CoDeSys.Core
{
    public interface ICommandManager
    {
    }

    public interface ICommandManager2 : ICommandManager
    {
        /// <summary>Runs the command with this Guid with the given batch arguments.</summary>
        void ExecuteCommand(Guid commandGuid, string[] arguments);
    }
}
