/*
 * Plain data holders for the hardware configuration editor (combo entries, frame and slot
 * locations, copied module details, drawn module rectangles), plus the factory that opens that
 * editor. The factory's two methods share one field: AcceptsObjectType records an interface type
 * chosen from the object type being opened, and Create later applies that recorded type to the
 * view it returns. Create must therefore follow the AcceptsObjectType call for the same object.
 * Otherwise the view gets whatever type was last recorded, or IT_NULL if none was. Create reuses
 * an already open HardWareConfigForm instead of building a second one.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SyviNia;
using SyviNia.PLCDeviceInfoFile;

using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;
namespace DeviceConfigurationEditor.UI
{
    public class ComboBoxData
    {
        public string ComboBoxName;
        public InterfaceType type;
        public int port;
        public ComboBoxData(
            string ComboBoxName,
            InterfaceType type,
             int port)
        {
            this.ComboBoxName = ComboBoxName;
            this.type = type;
            this.port = port;
        }
    }

    public class LocationInfo
    {
        public FrameLocationEnum frameEnum;
        public int order;
        public int slot;
        public System.Guid guid;
        public LocationInfo(FrameLocationEnum frameEnum, int order, int slot,System.Guid guid)
        {
            this.frameEnum = frameEnum;
            this.order =order;
            this.slot = slot;
            this.guid = guid;
        }
    }
    public class CpuLocationInfo
    {
        public ExtendLocationEnum cpuEnum;
        public int slot;
        public CpuLocationInfo(ExtendLocationEnum cpuEnum, int slot)
        {
            this.cpuEnum = cpuEnum;
            this.slot = slot;
        }
    }
    public class CopyModuleInfo
    {
        public ExtendLocationEnum moduleType;
        public int type;
        public string id;
        public string version;
        public string name;
        public int slotNum;
        public string descritp;
        public CopyModuleInfo(ExtendLocationEnum moduleType, int type, string id, string version, string name,string descritp)
        {
            this.moduleType = moduleType;
            this.type = type;
            this.id = id;
            this.version = version;
            this.name = name;
            this.descritp = descritp;
        }

        /// <summary>
        /// Unlike the six-argument constructor, this one also sets slotNum; the other leaves it at
        /// 0.
        /// </summary>
        public CopyModuleInfo(ExtendLocationEnum moduleType, int type, string id, string version, string name, int slotNum,string descritp)
        {
            this.moduleType = moduleType;
            this.type = type;
            this.id = id;
            this.version = version;
            this.name = name;
            this.slotNum = slotNum;
            this.descritp = descritp;
        }

    }

    public class ModuleLocation
    {
        public Rectangle rect;
        public int slotNum;
        public ExtendLocationEnum moduleType;
        public Bitmap bmp;
        public bool isPLCDevice;
        /// <summary>
        /// isPlc is optional, so callers that omit it get a non-PLC module entry.
        /// </summary>
        public ModuleLocation(Rectangle rect, int slotNum, ExtendLocationEnum moduleType,Bitmap bmp,bool isPlc=false)
        {
            this.rect = rect;
            this.slotNum = slotNum;
            this.moduleType = moduleType;
            this.bmp = bmp;
            this.isPLCDevice = isPlc;
        }
    }
    /// <summary>
    /// 硬件配置编辑器返回
    /// </summary>
    [_3S.CoDeSys.Core.Components.TypeGuid("{144C8CAC-D55D-428A-88B6-08B4BF8D45C4}")]
    public class HardWareFormViewFacory : _3S.CoDeSys.Core.Views.IModelessEditorViewFactory
    {
        /// <summary>
        /// Written by AcceptsObjectType and read by Create; starts as IT_NULL until an accepted
        /// object type changes it.
        /// </summary>
        private InterfaceType type = InterfaceType.IT_NULL;
        public string Name
        {
            // Name and Description return the same resource string, and both icon properties
            // return the same icon resource.
            get { return DeviceConfigurationEditor.Util.Res.HardwareConfiguration; }
        }
        public string Description
        {
            get { return DeviceConfigurationEditor.Util.Res.HardwareConfiguration; }
        }
        public System.Drawing.Icon SmallIcon
        {
            get { return DeviceConfigurationEditor.Properties.Resources.hardworksmall; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return DeviceConfigurationEditor.Properties.Resources.hardworksmall; }
        }

        public _3S.CoDeSys.Core.Views.IEditorView Create()
        {
            // The match is on exact runtime type, so a subclass of HardWareConfigForm would not be
            // reused.
            foreach (_3S.CoDeSys.Core.Views.IEditorView editorView in _3S.CoDeSys.Core.SystemInstances.Engine.Frame.GetEditorViews())
            {
                if (typeof(HardWareConfigForm) == editorView.GetType())
                {
                    // The existing view is made active and gets the same setup as a new one:
                    // current frame type, Refresh, then DealToolEnable. Its _bNeedDispose flag is
                    // also cleared before the instance is returned.
                    _3S.CoDeSys.Core.SystemInstances.Engine.Frame.ActiveView = editorView;
                    ((HardWareConfigForm)editorView)._bNeedDispose = false;
                    ((HardWareConfigForm)editorView).SetFrameType(type);
                    ((HardWareConfigForm)editorView).Refresh();
                    ((HardWareConfigForm)editorView).DealToolEnable();
                    return editorView;
                }
            }
            // A fresh view goes through the same three setup steps in the same order, without
            // activation or the flag.
            HardWareConfigForm view = new HardWareConfigForm();
            view.SetFrameType(type);
            view.Refresh();
            view.DealToolEnable();
            return view;
        }

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Checks run in order and the first match wins; each match records its interface type
            // as a side effect of this query.
            if (typeof(LoaclBusAccess).IsAssignableFrom(objectType))
            {
                type = InterfaceType.IT_NULL;
                return true;
            }
            if (typeof(DeviceConfigurationEditor.AccessObject.CanOpenAccess).IsAssignableFrom(objectType))
            {
                type = InterfaceType.IT_CAN;
                return  true ;
            }
            if (typeof(DeviceConfigurationEditor.AccessObject.EtherCatAccess).IsAssignableFrom(objectType))
            {
                type = InterfaceType.IT_ETHERCAT;
                return  true ;
            }               
            // Unrecognised object types are refused and leave the recorded type unchanged.
            return false;
        }
    }
}
