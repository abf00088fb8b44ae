// Stand-in for the host IDE's API (engine, projects and message service): not the IDE's code.
using System;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;

namespace _3S.CoDeSys.Core.Engine
{
    public interface IEngine
    {
        IProjects Projects { get; }
        IMessageService MessageService { get; }
        IFrame Frame { get; }
        ICommandManager CommandManager { get; }
        /// <summary>Starts an operation that shows its progress; the returned callback reports it.</summary>
        IProgressCallback2 StartLengthyOperation();
    }
}

namespace _3S.CoDeSys.Core
{
    public enum PromptChoice
    {
        YesNo
    }

    public enum PromptResult
    {
        Yes,
        No
    }

    public interface IMessageService
    {
        void Error(string message);
        void Warning(string message);
        void Information(string message);
        /// <summary>Asks the user; returns the answer chosen.</summary>
        PromptResult Prompt(string message, PromptChoice choice, PromptResult defaultResult);
    }
}

namespace _3S.CoDeSys.Core.Objects
{
    public interface IProject
    {
        int Handle { get; }
        /// <summary>The project's identifier (its name).</summary>
        string Id { get; }
        /// <summary>The Guid of the active application object, Guid.Empty if there is none.</summary>
        Guid ActiveApplication { get; }
        /// <summary>The nodes selected in the project's navigator.</summary>
        ISVNode[] SelectedSVNodes { get; }
    }

    public interface IProjects
    {
        /// <summary>The primary project, null when no project is open.</summary>
        IProject PrimaryProject { get; }
        IProject GetProjectByHandle(int nProjectHandle);
    }
}
