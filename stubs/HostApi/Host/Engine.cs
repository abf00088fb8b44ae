// Stand-in for the host IDE's engine (projects and message service), in memory; not the IDE's code.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Engine;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// Messages and prompts go to the console and a prompt is answered with the caller's default;
    /// while the main window runs (Owner set), each is shown in a message box and the user answers.
    /// </summary>
    public class MessageService : IMessageService
    {
        /// <summary>Every message shown to the user, oldest first.</summary>
        public List<string> Shown { get; } = new List<string>();

        /// <summary>The main window that the message boxes belong to; null: no window (batch runs, tests).</summary>
        public IWin32Window Owner { get; set; }

        public void Error(string message)
        {
            Show("Error", message, MessageBoxIcon.Error);
        }

        public void Warning(string message)
        {
            Show("Warning", message, MessageBoxIcon.Warning);
        }

        public void Information(string message)
        {
            Show("Information", message, MessageBoxIcon.Information);
        }

        public PromptResult Prompt(string message, PromptChoice choice, PromptResult defaultResult)
        {
            Shown.Add(message);
            if (Owner == null)
            {
                Console.Error.WriteLine("Prompt (" + choice + ", answered " + defaultResult + "): " + message);
                return defaultResult;
            }
            var defaultButton = defaultResult == PromptResult.Yes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2;
            return MessageBox.Show(Owner, message, "Prompt", MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton) == DialogResult.Yes ? PromptResult.Yes : PromptResult.No;
        }

        private void Show(string caption, string message, MessageBoxIcon icon)
        {
            Shown.Add(message);
            if (Owner == null)
                Console.Error.WriteLine(caption + ": " + message);
            else
                MessageBox.Show(Owner, message, caption, MessageBoxButtons.OK, icon);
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
