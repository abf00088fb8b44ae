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
            ICommand command;
            return _commands.TryGetValue(commandGuid, out command) ? command : null;
        }

        /// <summary>The Guids of the commands of the category, in their order.</summary>
        public Guid[] GetCommands(Guid category)
        {
            return _order.Where(g => _commands[g].Category == category).ToArray();
        }

        public string GetName(Guid commandGuid)
        {
            return GetCommand(commandGuid).Name;
        }

        public bool GetEnabled(Guid commandGuid)
        {
            return GetCommand(commandGuid).Enabled;
        }

        public bool IsVisible(Guid commandGuid, bool bContextMenu)
        {
            return GetCommand(commandGuid).IsVisible(bContextMenu);
        }

        /// <summary>The arguments a click on the command's menu item runs it with.</summary>
        public string[] CreateBatchArguments(Guid commandGuid, bool bContextMenu)
        {
            IStandardCommand command = GetCommand(commandGuid) as IStandardCommand;
            return command == null ? new string[0] : command.CreateBatchArguments();
        }

        /// <summary>
        /// Runs the command with the arguments (a script's or a plug-in's call); a plug-in's
        /// customization of the command runs it in its place, given the command.
        /// </summary>
        public void ExecuteCommand(Guid commandGuid, string[] arguments)
        {
            ICommand command = GetCommand(commandGuid);
            if (command == null)
                throw new ArgumentException("The host has no command " + commandGuid.ToString("B") + ".", nameof(commandGuid));
            ICustomizedStandardCommand customization = Customizations().FirstOrDefault(c => c.OriginalCommandGuid == commandGuid);
            if (customization != null)
                customization.ExecuteBatch(arguments, command);
            else
                command.ExecuteBatch(arguments);
        }

        /// <summary>The user's click on the command in a menu (bContextMenu: in a context menu).</summary>
        public void Invoke(Guid commandGuid, bool bContextMenu)
        {
            ExecuteCommand(commandGuid, CreateBatchArguments(commandGuid, bContextMenu));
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

        /// <summary>The plug-ins' customizations of standard commands, created once.</summary>
        private List<ICustomizedStandardCommand> Customizations()
        {
            if (_customizations == null)
            {
                _customizations = HostSetup.PlugIns.SelectMany(a => a.GetTypes())
                    .Where(t => !t.IsAbstract && typeof(ICustomizedStandardCommand).IsAssignableFrom(t))
                    .Select(t => (ICustomizedStandardCommand)Activator.CreateInstance(t, true)).ToList();
            }
            return _customizations;
        }
    }
}
