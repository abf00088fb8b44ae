// Stand-in for the host IDE's API (commands): not the IDE's code.
using System;
using System.Drawing;

namespace _3S.CoDeSys.Core.Commands
{
    public interface ICommand
    {
        Guid Category { get; }
        string Name { get; }
        string Description { get; }
        string ToolTipText { get; }
        Icon SmallIcon { get; }
        Icon LargeIcon { get; }
        bool Enabled { get; }
        string[] BatchCommand { get; }
        bool IsVisible(bool bContextMenu);
        void ExecuteBatch(string[] arguments);
        void AddedToUI();
        void RemovedFromUI();
    }

    public interface IStandardCommand : ICommand
    {
        string[] CreateBatchArguments();
    }

    /// <summary>
    /// Replaces a command of the host (the one with OriginalCommandGuid); the host passes the
    /// original command to every member.
    /// </summary>
    public interface ICustomizedStandardCommand
    {
        Guid OriginalCommandGuid { get; }
        void AddedToUI(ICommand originalCommand);
        void RemovedFromUI(ICommand originalCommand);
        void ExecuteBatch(string[] arguments, ICommand originalCommand);
        string[] GetBatchCommand(ICommand originalCommand);
        Guid GetCategory(ICommand originalCommand);
        string GetDescription(ICommand originalCommand);
        bool GetEnabled(ICommand originalCommand);
        Icon GetLargeIcon(ICommand originalCommand);
        string GetName(ICommand originalCommand);
        Icon GetSmallIcon(ICommand originalCommand);
        string GetToolTipText(ICommand originalCommand);
        bool IsVisible(bool bContextMenu, ICommand originalCommand);
        string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand);
    }

    /// <summary>Progress of a lengthy operation, as shown by the host.</summary>
    public interface IProgressCallback2
    {
        bool Abortable { get; set; }
        bool Aborting { get; }
        void NextTask(string stTask, int nTaskSize, string stUnit);
        void TaskProgress(string stMessage);
        void Finish();
    }
}
