// Stand-in for the host IDE's API (online: login to applications on devices): not the IDE's code.
using System;

namespace _3S.CoDeSys.Core.Online
{
    /// <summary>The host's online manager (a system instance).</summary>
    public interface IOnlineManager
    {
        event EventHandler<OnlineEventArgs> AfterApplicationLogin;
        event EventHandler<OnlineEventArgs> AfterApplicationLogout;
        /// <summary>The online device of the device object with this Guid.</summary>
        IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid);
    }

    public interface IOnlineManager3 : IOnlineManager
    {
        /// <summary>The applications logged in now; an empty array when none is.</summary>
        IOnlineApplication[] GetLoggedInApplications(bool bIncludeSimulation);
    }

    /// <summary>A device as reached online.</summary>
    public interface IOnlineDevice
    {
    }

    /// <summary>An application on a device as reached online.</summary>
    public interface IOnlineApplication
    {
        bool IsLoggedIn { get; }
        ApplicationState ApplicationState { get; }
    }

    public enum ApplicationState
    {
        run,
        stop
    }

    public class OnlineEventArgs : EventArgs
    {
    }
}
