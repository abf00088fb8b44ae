// Stand-in for the host IDE's engine (projects and message service), in memory; not the IDE's code.
using System;
using System.Collections.Generic;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Engine;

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
    }

    public class Projects : IProjects
    {
        public IProject PrimaryProject { get; set; }
    }

    public class HostEngine : IEngine
    {
        public IProjects Projects { get; } = new Projects();
        public IMessageService MessageService { get; } = new MessageService();
    }
}
