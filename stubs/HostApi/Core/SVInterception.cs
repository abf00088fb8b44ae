// Stand-in for the host IDE's API (interception of edits in structured views): not the IDE's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace _3S.CoDeSys.Core.Objects
{
    public delegate void SVNodesPastingInterceptionHandler(object sender, SVNodesPastingEventArgs e);
    public delegate void SVNodesRemovingInterceptionHandler(object sender, SVNodesRemovingEventArgs e);
    public delegate void SVNodesDragDropInterceptionHandler(object sender, SVNodesDragDropEventArgs e);

    /// <summary>
    /// Raised before the user's paste or removal in a structured view is carried out; a handler may
    /// veto it (for paste: by emptying ObjectsToPaste).
    /// </summary>
    public interface ISVInterceptionProvider
    {
        event SVNodesPastingInterceptionHandler SVNodesPastingInterception;
        event SVNodesRemovingInterceptionHandler SVNodesRemovingInterception;
    }

    public interface ISVInterceptionProvider2 : ISVInterceptionProvider
    {
        /// <summary>Raised before a copy; emptying ObjectsToCopy vetoes it.</summary>
        event EventHandler<SVNodesCopyingEventArgs> SVNodesCopyingInterception;
    }

    public interface ISVInterceptionProvider3 : ISVInterceptionProvider2
    {
        /// <summary>Raised before a drop; setting Effects to None vetoes it.</summary>
        event SVNodesDragDropInterceptionHandler SVNodesDragDropInterception;
    }

    public interface ISVInterceptionProvider4 : ISVInterceptionProvider3
    {
        /// <summary>Raised while dragging over a node; setting Effects to None refuses the drop there.</summary>
        event EventHandler<SVNodesDragOverEventArgs> SVNodesDragOverInterception;
    }

    /// <summary>An object about to be pasted.</summary>
    public interface IPastedObject
    {
        Guid ObjectGuid { get; }
    }

    public class SVNodesPastingEventArgs : EventArgs
    {
        public SVNodesPastingEventArgs(ArrayList objectsToPaste)
        {
            ObjectsToPaste = objectsToPaste;
        }

        /// <summary>The IPastedObject items to paste.</summary>
        public ArrayList ObjectsToPaste { get; }
    }

    public class SVNodesRemovingEventArgs : EventArgs
    {
    }

    public class SVNodesCopyingEventArgs : EventArgs
    {
        public SVNodesCopyingEventArgs(IList<Guid> objectsToCopy)
        {
            ObjectsToCopy = objectsToCopy;
        }

        public IList<Guid> ObjectsToCopy { get; }
    }

    /// <summary>Dragging or dropping data onto the node of the destination object.</summary>
    public class SVNodesDragDropEventArgs : EventArgs
    {
        public SVNodesDragDropEventArgs(int nProjectHandle, Guid destinationGuid, IDataObject dataObject, DragDropEffects effects)
        {
            ProjectHandle = nProjectHandle;
            DestinationGuid = destinationGuid;
            DataObject = dataObject;
            Effects = effects;
        }

        public int ProjectHandle { get; }
        public Guid DestinationGuid { get; }
        public IDataObject DataObject { get; }
        public DragDropEffects Effects { get; set; }
    }

    public class SVNodesDragOverEventArgs : SVNodesDragDropEventArgs
    {
        public SVNodesDragOverEventArgs(int nProjectHandle, Guid destinationGuid, IDataObject dataObject, DragDropEffects effects)
            : base(nProjectHandle, destinationGuid, dataObject, effects)
        {
        }
    }
}
