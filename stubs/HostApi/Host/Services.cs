// Stand-in for the host IDE: its message storage, online manager, language model manager, library
// loader and archive reader, in memory; not the IDE's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.LibManObject;
using _3S.CoDeSys.NavigatorControl;

namespace _3S.CoDeSys.Host
{
    /// <summary>The host's compile (build) message category.</summary>
    [TypeGuid("{97f48d64-a2a3-4856-b640-75c046e37ea9}")]
    public class HostCompileMessageCategory : IMessageCategory
    {
        public string Text { get { return "Build"; } }
        public Icon Icon { get { return null; } }
    }

    /// <summary>
    /// The messages per category. A category is known by its class: instances of one category
    /// class (each CreateInstance makes a new one) share one list; Categories holds the first
    /// instance of each class, in the order they became known.
    /// </summary>
    public class MessageStorage : IMessageStorage
    {
        private readonly List<IMessageCategory> _categories = new List<IMessageCategory>();
        private readonly Dictionary<Type, List<IMessage>> _messages = new Dictionary<Type, List<IMessage>>();

        /// <summary>Raised after messages were added or cleared.</summary>
        public event EventHandler MessagesChanged;

        public IMessageCategory[] Categories { get { return _categories.ToArray(); } }

        public void RegisterCategory(IMessageCategory category)
        {
            if (_messages.ContainsKey(category.GetType()))
                return;
            _categories.Add(category);
            _messages.Add(category.GetType(), new List<IMessage>());
        }

        public void AddMessage(IMessageCategory category, IMessage message)
        {
            RegisterCategory(category);
            _messages[category.GetType()].Add(message);
            MessagesChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ClearMessages(IMessageCategory category)
        {
            List<IMessage> messages;
            if (_messages.TryGetValue(category.GetType(), out messages))
                messages.Clear();
            MessagesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The messages of the category, oldest first.</summary>
        public IMessage[] GetMessages(IMessageCategory category)
        {
            List<IMessage> messages;
            return _messages.TryGetValue(category.GetType(), out messages) ? messages.ToArray() : new IMessage[0];
        }
    }

    /// <summary>A device reached online.</summary>
    public class OnlineDevice : IOnlineDevice
    {
        public OnlineDevice(Guid deviceObjectGuid)
        {
            DeviceObjectGuid = deviceObjectGuid;
        }

        public Guid DeviceObjectGuid { get; }
    }

    /// <summary>An application logged in to.</summary>
    public class OnlineApplication : IOnlineApplication
    {
        public OnlineApplication(Guid applicationGuid)
        {
            ApplicationGuid = applicationGuid;
        }

        public Guid ApplicationGuid { get; }
        public bool IsLoggedIn { get; internal set; }
        public ApplicationState ApplicationState { get; set; } = ApplicationState.stop;
    }

    /// <summary>The online manager: Login and Logout stand for the user's login to an application.</summary>
    public class OnlineManager : IOnlineManager3
    {
        private readonly List<OnlineApplication> _loggedIn = new List<OnlineApplication>();
        private readonly Dictionary<Guid, OnlineDevice> _devices = new Dictionary<Guid, OnlineDevice>();

        public event EventHandler<OnlineEventArgs> AfterApplicationLogin;
        public event EventHandler<OnlineEventArgs> AfterApplicationLogout;

        /// <summary>Logs in to the application (it is then stopped) and raises AfterApplicationLogin.</summary>
        public OnlineApplication Login(Guid applicationGuid)
        {
            OnlineApplication application = _loggedIn.FirstOrDefault(a => a.ApplicationGuid == applicationGuid);
            if (application == null)
            {
                application = new OnlineApplication(applicationGuid) { IsLoggedIn = true };
                _loggedIn.Add(application);
            }
            AfterApplicationLogin?.Invoke(this, new OnlineEventArgs());
            return application;
        }

        /// <summary>Logs out of the application and raises AfterApplicationLogout.</summary>
        public void Logout(Guid applicationGuid)
        {
            foreach (OnlineApplication application in _loggedIn.Where(a => a.ApplicationGuid == applicationGuid).ToList())
            {
                application.IsLoggedIn = false;
                _loggedIn.Remove(application);
            }
            AfterApplicationLogout?.Invoke(this, new OnlineEventArgs());
        }

        public IOnlineApplication[] GetLoggedInApplications(bool bIncludeSimulation)
        {
            return _loggedIn.ToArray();
        }

        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            OnlineDevice device;
            if (!_devices.TryGetValue(deviceObjectGuid, out device))
            {
                device = new OnlineDevice(deviceObjectGuid);
                _devices.Add(deviceObjectGuid, device);
            }
            return device;
        }
    }

    public class Token : IToken
    {
        public Token(string stText, int nPosition)
        {
            Text = stText;
            Position = nPosition;
        }

        public string Text { get; }
        public int Position { get; }
    }

    /// <summary>Scans identifiers: a letter or '_' followed by letters, digits and '_' (ASCII).</summary>
    public class Scanner : IScanner
    {
        private readonly string _text;
        private int _position;

        public Scanner(string stText)
        {
            _text = stText ?? "";
        }

        public int Match(TokenType tokenType, bool bConsume, out IToken token)
        {
            token = null;
            int end = _position;
            if (tokenType == TokenType.ID && end < _text.Length && (IsLetter(_text[end]) || _text[end] == '_'))
            {
                end++;
                while (end < _text.Length && (IsLetter(_text[end]) || char.IsDigit(_text[end]) || _text[end] == '_'))
                    end++;
            }
            int length = end - _position;
            if (length == 0)
                return 0;
            token = new Token(_text.Substring(_position, length), _position);
            if (bConsume)
                _position = end;
            return length;
        }

        private static bool IsLetter(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }
    }

    /// <summary>The language model manager: Compile stands for the user's build of an application.</summary>
    public class LanguageModelManager : ILanguageModelManager
    {
        public event CompileEventHandler BeforeCompile;
        public event CompileEventHandler AfterCompile;

        /// <summary>Raises BeforeCompile, then AfterCompile, for the application.</summary>
        public void Compile(Guid applicationGuid)
        {
            BeforeCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
            AfterCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
        }

        public IScanner CreateScanner(string stText, bool bOption1, bool bOption2, bool bOption3, bool bOption4)
        {
            return new Scanner(stText);
        }
    }

    /// <summary>The library loader: a project's libraries are loaded when the host says so.</summary>
    public class LibraryLoader : ILibraryLoader5
    {
        public event LoadLibrariesEventHandler AfterLoadingAllLibraries;

        /// <summary>A project's libraries finish loading after the project itself (after ProjectLoadFinished).</summary>
        public bool LibrariesFinishLast { get; set; }

        public void RaiseAfterLoadingAllLibraries(int nProjectHandle)
        {
            AfterLoadingAllLibraries?.Invoke(this, new LoadLibrariesEventArgs(nProjectHandle));
        }
    }

    /// <summary>What a drag out of the navigator carries; written with ArchiveWriter.</summary>
    [Serializable]
    public class NavigatorDragData : INavigatorDragData
    {
        public NavigatorDragData(int nProjectHandle, Guid[] objectGuids)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuids = objectGuids;
        }

        public int ProjectHandle { get; }
        public Guid[] ObjectGuids { get; }
    }

    /// <summary>Writes an object in the host's archive format (here: .NET binary serialization of a [Serializable] object).</summary>
    public static class ArchiveWriter
    {
        public static byte[] Save(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }
    }

    /// <summary>Reads back an object that ArchiveWriter wrote.</summary>
    [TypeGuid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}")]
    public class ArchiveReader : IArchiveReader
    {
        private Stream _stream;

        public void Initialize(Stream stream)
        {
            _stream = stream;
        }

        public object Load()
        {
            return new BinaryFormatter().Deserialize(_stream);
        }
    }
}
