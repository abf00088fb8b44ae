// Stand-in for the host IDE's API (messages shown in the message view): not the IDE's code.
using System;
using System.Drawing;

namespace _3S.CoDeSys.Core.Messages
{
    public enum Severity
    {
        Error
    }

    /// <summary>A category of messages (a page of the message view).</summary>
    public interface IMessageCategory
    {
        string Text { get; }
        Icon Icon { get; }
    }

    /// <summary>A message about a position in an object of a project.</summary>
    public interface IMessage
    {
        int ProjectHandle { get; }
        Guid ObjectGuid { get; }
        long Position { get; }
        short PositionOffset { get; }
        short Length { get; }
        string Text { get; }
        Severity Severity { get; }
    }

    /// <summary>The host's message storage (a system instance): the messages per category.</summary>
    public interface IMessageStorage
    {
        /// <summary>The categories known to the storage.</summary>
        IMessageCategory[] Categories { get; }
        void AddMessage(IMessageCategory category, IMessage message);
        void ClearMessages(IMessageCategory category);
    }
}
