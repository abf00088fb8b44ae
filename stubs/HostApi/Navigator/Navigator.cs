// Stand-in for the host IDE's API (navigator control): not the IDE's code.
using System;
using System.Drawing;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;

namespace _3S.CoDeSys.NavigatorControl
{
    /// <summary>A navigator view: shows one structured view of the project as a tree.</summary>
    public interface INavigatorControl : IView
    {
        Guid StructuredViewGuid { get; }
        /// <summary>The selected nodes; setting it selects those nodes (and so the project's selection).</summary>
        ISVNode[] SelectedSVNodes { get; set; }
        event EventHandler SelectionChanged;
        void Refill();
    }

    public interface INavigatorControl7 : INavigatorControl
    {
        void Collapse(Guid objectGuid);
    }

    /// <summary>Returns false to hide the node of this object in the control.</summary>
    public delegate bool NavigatorControlFilterCallback(INavigatorControl control, IMetaObjectStub metaObject, object data);

    /// <summary>May change the text, colours, font and decorating icons of the node of this object.</summary>
    public delegate void NavigatorRenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons);

    public interface INavigatorControlExtension
    {
        NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control);
        NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control);
    }

    /// <summary>What a drag out of a navigator carries: the dragged objects.</summary>
    public interface INavigatorDragData
    {
        Guid[] ObjectGuids { get; }
    }
}
