// Stand-in for the host IDE: its command manager, which keeps the commands by their Guid, runs them
// through the plug-ins' customizations and fills the menus with them; not the IDE's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// The commands by the TypeGuid of their class, in the order they were added. The menus ask
    /// for a command's name, state and visibility and run it only through GetName, GetEnabled,
    /// IsVisible and Invoke / ExecuteCommand, so a command is answered for in one place. A
    /// plug-in's ICustomizedStandardCommand whose OriginalCommandGuid names a command runs it.
    /// </summary>
    public class CommandManager : ICommandManager2
    {
        private readonly List<Guid> _order = new List<Guid>();
        private readonly Dictionary<Guid, ICommand> _commands = new Dictionary<Guid, ICommand>();
        private List<ICustomizedStandardCommand> _customizations;

        /// <summary>The command manager with the host's standard commands.</summary>
        public CommandManager()
        {
            foreach (ICommand command in StandardCommands.Create())
                AddCommand(command);
            AddCommand(new UpdateDeviceStandardCommand());
        }

        /// <summary>Adds the command under the TypeGuid of its class.</summary>
        public void AddCommand(ICommand command)
        {
            Guid commandGuid = ((TypeGuidAttribute)Attribute.GetCustomAttribute(command.GetType(), typeof(TypeGuidAttribute))).Guid;
            if (!_commands.ContainsKey(commandGuid))
                _order.Add(commandGuid);
            _commands[commandGuid] = command;
        }

        /// <summary>The command with this Guid, null if there is none.</summary>
        public ICommand GetCommand(Guid commandGuid)
        {
            Customizations();
            ICommand command;
            return _commands.TryGetValue(commandGuid, out command) ? command : null;
        }

        /// <summary>The Guids of the commands of the category, in their order.</summary>
        public Guid[] GetCommands(Guid category)
        {
            Customizations();
            return _order.Where(g => _commands[g].Category == category).ToArray();
        }

        public string GetName(Guid commandGuid)
        {
            ICustomizedStandardCommand customization = CustomizationOf(commandGuid);
            return customization != null ? customization.GetName(GetCommand(commandGuid)) : GetCommand(commandGuid).Name;
        }

        public bool GetEnabled(Guid commandGuid)
        {
            ICustomizedStandardCommand customization = CustomizationOf(commandGuid);
            return customization != null ? customization.GetEnabled(GetCommand(commandGuid)) : GetCommand(commandGuid).Enabled;
        }

        public bool IsVisible(Guid commandGuid, bool bContextMenu)
        {
            ICustomizedStandardCommand customization = CustomizationOf(commandGuid);
            return customization != null ? customization.IsVisible(bContextMenu, GetCommand(commandGuid)) : GetCommand(commandGuid).IsVisible(bContextMenu);
        }

        /// <summary>The command whose BatchCommand words are these (compared without case), Guid.Empty if none.</summary>
        public Guid FindBatchCommand(string[] words)
        {
            Customizations();
            return _order.FirstOrDefault(g =>
            {
                ICustomizedStandardCommand customization = CustomizationOf(g);
                string[] batch = customization != null ? customization.GetBatchCommand(_commands[g]) : _commands[g].BatchCommand;
                return batch != null && batch.Length > 0 && batch.SequenceEqual(words, StringComparer.OrdinalIgnoreCase);
            });
        }

        /// <summary>The arguments a click on the command's menu item runs it with.</summary>
        public string[] CreateBatchArguments(Guid commandGuid, bool bContextMenu)
        {
            IStandardCommand command = GetCommand(commandGuid) as IStandardCommand;
            ICustomizedStandardCommand customization = CustomizationOf(commandGuid);
            if (command != null && customization != null)
                return customization.CreateBatchArguments(bContextMenu, command);
            return command == null ? new string[0] : command.CreateBatchArguments();
        }

        /// <summary>
        /// Runs the command with the arguments (a script's or a plug-in's call); a plug-in's
        /// customization of the command runs it in its place, given the command. What Undo and
        /// Redo change is their own step of the undo history.
        /// </summary>
        public void ExecuteCommand(Guid commandGuid, string[] arguments)
        {
            ICommand command = GetCommand(commandGuid);
            if (command == null)
                throw new ArgumentException("The host has no command " + commandGuid.ToString("B") + ".", nameof(commandGuid));
            ICustomizedStandardCommand customization = CustomizationOf(commandGuid);
            Action run = () =>
            {
                if (customization != null)
                    customization.ExecuteBatch(arguments, command);
                else
                    command.ExecuteBatch(arguments);
            };
            Project project = ProjectTree.Project;
            if (project != null && (command is UndoCommand || command is RedoCommand))
                project.UndoManager.RunCommand(command is UndoCommand, run);
            else
                run();
        }

        /// <summary>The user's click on the command in a menu (bContextMenu: in a context menu); no arguments (the user cancelled) run nothing.</summary>
        public void Invoke(Guid commandGuid, bool bContextMenu)
        {
            string[] arguments = CreateBatchArguments(commandGuid, bContextMenu);
            if (arguments != null)
                ExecuteCommand(commandGuid, arguments);
        }

        /// <summary>
        /// Fills the menu with the commands of the categories that are visible there, each enabled
        /// as it says; a separator stands between categories.
        /// </summary>
        public void FillMenu(ToolStripItemCollection items, bool bContextMenu, params Guid[] categories)
        {
            items.Clear();
            foreach (Guid category in categories)
            {
                Guid[] visible = GetCommands(category).Where(g => IsVisible(g, bContextMenu)).ToArray();
                if (visible.Length > 0 && items.Count > 0)
                    items.Add(new ToolStripSeparator());
                foreach (Guid commandGuid in visible)
                {
                    Guid g = commandGuid;
                    var item = new ToolStripMenuItem(GetName(g)) { Enabled = GetEnabled(g) };
                    item.Click += (sender, e) => Invoke(g, bContextMenu);
                    items.Add(item);
                }
            }
        }

        private ICustomizedStandardCommand CustomizationOf(Guid commandGuid)
        {
            return Customizations().FirstOrDefault(c => c.OriginalCommandGuid == commandGuid);
        }

        /// <summary>
        /// The plug-ins' customizations of standard commands, created once the plug-ins are loaded;
        /// the plug-ins' own standard commands (classes with a TypeGuid) are added with them.
        /// </summary>
        private List<ICustomizedStandardCommand> Customizations()
        {
            if (_customizations == null && HostSetup.PlugIns.Count > 0)
            {
                Type[] types = HostSetup.PlugIns.SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && t.IsDefined(typeof(TypeGuidAttribute), false)).ToArray();
                _customizations = types.Where(t => typeof(ICustomizedStandardCommand).IsAssignableFrom(t))
                    .Select(t => (ICustomizedStandardCommand)Activator.CreateInstance(t, true)).ToList();
                foreach (Type type in types.Where(t => typeof(IStandardCommand).IsAssignableFrom(t)))
                    AddCommand((ICommand)Activator.CreateInstance(type, true));
            }
            return _customizations ?? new List<ICustomizedStandardCommand>();
        }
    }
}
