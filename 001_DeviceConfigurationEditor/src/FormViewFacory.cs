/*
 * Supplies the network configuration editor view, registered under a type GUID, for objects of
 * type NetworkConfigAccess or any type derived from it. When the frame already has a
 * NetWorkConfigForm open, Create makes that form the active view and returns it instead of
 * building another one. Repeated requests therefore return the same form while it stays open.
 */
using System;
using System.Drawing;
using _3S.CoDeSys.Core.Objects;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.Core.Components;
using DeviceConfigurationEditor.Util;

namespace DeviceConfigurationEditor
{
    [TypeGuid("{B98BB2F5-A874-45E7-A151-FC592100E7F0}")]
    public class FormViewFacory : IModelessEditorViewFactory
    {
        public string Name
        {
            get { return Res.NetworkConfiguration; }
        }

        public string Description
        {
            get { return "Editor for "+Res.NetworkConfiguration; }
        }

        public Icon SmallIcon
        {
            get { return Properties.Resources.networksmall; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public IEditorView Create()
        {
            // Matches by exact runtime type, so a subclass of NetWorkConfigForm would not be
            // reused here.
            foreach (IEditorView view in Engine.Frame.GetEditorViews())
            {
                if (typeof(NetWorkConfigForm) == view.GetType())
                {
                    // The reused view is activated, and its _bNeedDispose flag is cleared before
                    // it is returned.
                    Engine.Frame.ActiveView = view;
                    (view as NetWorkConfigForm)._bNeedDispose = false;
                    return view;
                }
            }
            return new NetWorkConfigForm();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // The embedded object types are not consulted; only the main object type decides.
            return typeof(NetworkConfigAccess).IsAssignableFrom(objectType);
        }
    }
}
