// Stand-in for the host IDE's engine (projects and message service), in memory; not the IDE's code.
using System;
using System.Collections.Generic;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Engine;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;

namespace _3S.CoDeSys.Host
{
    public class MessageService : IMessageService
    {
        /// <summary>Every message shown to the user, oldest first.</summary>
        public List<string> Shown { get; } = new List<string>();

        public void Error(string message)
        {
            Shown.Add(message);
            Console.Error.WriteLine("Error: " + message);
        }

        public void Warning(string message)
        {
            Shown.Add(message);
            Console.Error.WriteLine("Warning: " + message);
        }

        public void Information(string message)
        {
            Shown.Add(message);
            Console.Error.WriteLine("Information: " + message);
        }

        /// <summary>No user answers here: the prompt is recorded and the caller's default is the answer.</summary>
        public PromptResult Prompt(string message, PromptChoice choice, PromptResult defaultResult)
        {
            Shown.Add(message);
            Console.Error.WriteLine("Prompt (" + choice + ", answered " + defaultResult + "): " + message);
            return defaultResult;
        }
    }

    public class Projects : IProjects
    {
        /// <summary>The open projects (the object manager opens and closes them).</summary>
        public List<IProject> All { get; } = new List<IProject>();

        public IProject PrimaryProject { get; set; }

        public IProject GetProjectByHandle(int nProjectHandle)
        {
            return All.Find(p => p.Handle == nProjectHandle);
        }
    }

    /// <summary>Progress of a lengthy operation: kept, and written to the console.</summary>
    public class ProgressCallback : IProgressCallback2
    {
        public bool Abortable { get; set; }
        public bool Aborting { get; set; }
        public bool Finished { get; private set; }
        public string Task { get; private set; }

        public void NextTask(string stTask, int nTaskSize, string stUnit)
        {
            Task = stTask;
            Console.Error.WriteLine("Task: " + stTask);
        }

        public void TaskProgress(string stMessage)
        {
            Console.Error.WriteLine("Progress: " + stMessage);
        }

        public void Finish()
        {
            Finished = true;
        }
    }

    public class HostEngine : IEngine
    {
        public IProjects Projects { get; } = new Projects();
        public IMessageService MessageService { get; } = new MessageService();
        // The frame and the command manager are the lead's runtime (issue 5); set them there.
        public IFrame Frame { get; set; }
        public ICommandManager CommandManager { get; set; }

        public IProgressCallback2 StartLengthyOperation()
        {
            return new ProgressCallback();
        }
    }
}
