// Stand-in for the host IDE: runs a script of commands (Host.exe script.txt); not the IDE's code.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// One command a line: a command's BatchCommand words (e.g. "device add") and its arguments,
    /// run through the command manager, or one of the host's words: newproject type id version,
    /// open path, save path, select name, build (the messages are printed after it). An argument
    /// with spaces is quoted; $project stands for the primary project's handle, @name for the Guid
    /// of the object with that name. Lines starting with # are comments.
    /// </summary>
    public static class BatchRunner
    {
        public static void Run(string scriptPath)
        {
            var commands = (CommandManager)SystemInstances.Engine.CommandManager;
            foreach (string line in File.ReadAllLines(scriptPath).Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")))
            {
                Console.WriteLine("> " + line);
                string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>().Select(m => Resolve(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)).ToArray();
                switch (words[0].ToLowerInvariant())
                {
                    case "newproject":
                        HostSetup.CloseProject();
                        HostSetup.NewProject("Untitled", new DeviceIdentification(int.Parse(words[1]), words[2], words[3]));
                        continue;
                    case "open":
                        HostSetup.CloseProject();
                        ProjectFile.Open(words[1]);
                        continue;
                    case "save":
                        words = new[] { "file" }.Concat(words).ToArray();
                        break;
                    case "select":
                        Project project = (Project)SystemInstances.Engine.Projects.PrimaryProject;
                        ObjectNode node = project.AllNodes().First(n => n.Name == words[1]);
                        project.SelectedSVNodes = new ISVNode[] { SystemInstances.ObjectMgr.GetStructuredView(project.Handle, StructuredView.DeviceViewGuid).GetNode(node.ObjectGuid) };
                        continue;
                    case "build":
                        HostCommands.Build();
                        PrintMessages();
                        continue;
                }
                int n = words.Length >= 2 && commands.FindBatchCommand(words.Take(2).ToArray()) != Guid.Empty ? 2 : 1;
                Guid command = commands.FindBatchCommand(words.Take(n).ToArray());
                if (command == Guid.Empty)
                    throw new InvalidOperationException("No command has the words of the line: " + line);
                commands.ExecuteCommand(command, words.Skip(n).ToArray());
            }
        }

        private static string Resolve(string word)
        {
            Project project = (Project)SystemInstances.Engine.Projects.PrimaryProject;
            if (word == "$project" && project != null)
                return project.Handle.ToString();
            if (word.StartsWith("@") && project != null)
                return project.AllNodes().First(n => n.Name == word.Substring(1)).ObjectGuid.ToString();
            return word;
        }

        private static void PrintMessages()
        {
            var storage = (MessageStorage)SystemInstances.MessageStorage;
            foreach (IMessageCategory category in storage.Categories)
                foreach (IMessage message in storage.GetMessages(category))
                    Console.WriteLine(category.Text + ": " + message.Severity + ": " + message.Text);
        }
    }
}
