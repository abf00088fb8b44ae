/*
 * Static helpers for device objects in a project tree. They climb parent links to the root device
 * and look up its online device, IO application and bus task; they also read device
 * identification, build unique object names and parse numeric strings. GetPLCDeviceObjectGuid is
 * the shared walk from any object to the topmost stub, and GetDeviceObjectIOApplication builds on
 * it. Most lookups catch every exception and report failure as null, Guid.Empty or String.Empty.
 * SetIOMappingDescription, TryParseValue and the two property helpers have no such catch.
 */
using System;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.DeviceObject;
using System.Windows.Forms;
using System.Xml;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Online;

namespace DeviceConfigurationEditor.Controller
{
    /// <summary>
    /// 基本处理的类
    /// </summary>
    public abstract class DeviceObjectProc
    {
        /// <summary>
        /// 设置IO Mapping参数通道描述
        /// </summary>
        public static bool SetIOMappingDescription(IDeviceObject slaveDevObj, int nParamId, string sNamespace, string sDescriptionIdentifier, string sDescription)
        {
            //设置IO Mapping参数通道的描述
            IParameter6 param = slaveDevObj.Connectors[1].HostParameterSet.GetParameter(nParamId) as IParameter6;
            // Unlike the handle-based version in CommonBase, this one uses connector index 1 of an
            // object the caller already holds, and it neither checks that object out nor releases
            // it. A parameter that is not an IParameter6 gives false.
            if (param == null)
            {
                return false;
            }
            IStringTable2 stringTable = slaveDevObj.StringTable;
            if (stringTable == null)
            {
                return false;
            }
            IStringRef rdesc = stringTable.CreateStringRef(sNamespace, sDescriptionIdentifier, sDescription);
            param.SetDescription(rdesc);

            return true;
        }

        /// <summary>
        /// 根据设备对象获取其在线设备对象
        /// 在根节点调用
        /// </summary>
        public static IOnlineDevice GetOnlineDevice(IDeviceObject deviceObj)
        {
            try
            {
                Guid nodeGuid = deviceObj.MetaObject.ObjectGuid;
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(deviceObj.MetaObject.ProjectHandle, nodeGuid);

                // Follows ParentObjectGuid links until it reaches a stub with no parent, so the
                // online device is looked up for the root node even when this is called on a
                // child. Any exception gives null.
                while (stub.ParentObjectGuid != System.Guid.Empty)
                {
                    stub = SystemInstances.ObjectMgr.GetMetaObjectStub(deviceObj.MetaObject.ProjectHandle, stub.ParentObjectGuid);
                }

                return SystemInstances.OnlineMgr.GetOnlineDevice(stub.ObjectGuid);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 解析字符串的具体数值
        /// </summary>
        public static bool TryParseValue(string sValue, out UInt32 nValue)
        {
            nValue = 0;
            if (string.IsNullOrEmpty(sValue))
            {
                return false;
            }
            // With Length > 2, a bare "0x" falls to the decimal branch and fails. The prefix is
            // cut off because NumberStyles.HexNumber does not accept it. For example, "0x1F"
            // parses "1F" to 31, "42" gives 42, and negative numbers fail because the target is
            // UInt32.
            if (sValue.Length > 2 && sValue.Substring(0, 2).ToUpper() == "0X")
            {
                return UInt32.TryParse(sValue.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out nValue);
            }
            else
            {
                return UInt32.TryParse(sValue, out nValue);
            }
        }

        /// <summary>
        /// 获取设备描述属性
        /// </summary>
        /// <param name="mos">设备节点</param>
        /// <returns>返回设备描述</returns>
        [Obsolete("due to some devices has no device property")]
        public static IDeviceProperty GetDeviceProperty(IMetaObjectStub mos)
        {
            if (mos == null || mos.Properties == null)
            {
                return null;
            }
            // Returns the first property of the stub that implements IDeviceProperty, or null if
            // there is none.
            foreach (IObjectProperty v in mos.Properties)
            {             
                if (typeof(IDeviceProperty).IsAssignableFrom(v.GetType()))
                {
                    return v as IDeviceProperty;
                }

            }
            return null;

        }

        /// <summary>
        /// 获取设备唯一标识组
        /// </summary>
        public static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mos)
        {
            if (mos == null || mos.Properties == null)
            {
                return null;
            }
            // A stub that is not a device gives null before any property is read.
            if (!typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                return null; 
            }
            // The stub's device property is preferred. Only without one is the full object loaded
            // and asked for DeviceIdentificationNoSimulation, which requires IDeviceObject10.
            foreach (IObjectProperty ioP in mos.Properties)
            {
                if (typeof(_3S.CoDeSys.DeviceObject.IDeviceProperty).IsAssignableFrom(ioP.GetType()))
                {
                    return (ioP as _3S.CoDeSys.DeviceObject.IDeviceProperty).DeviceIdentification;
                }
            }
            if (!SystemInstances.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ObjectGuid))
            {
                return null;
            }
            _3S.CoDeSys.DeviceObject.IDeviceObject10 deviceObj = SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as _3S.CoDeSys.DeviceObject.IDeviceObject10;
            if (deviceObj == null)
            {
                return null;
            }
            return deviceObj.DeviceIdentificationNoSimulation;
        }

        /// <summary>
        /// 获取主PLC设备对象
        /// </summary>
        public static Guid GetPLCDeviceObjectGuid(int nProjHandle, System.Guid curObjGuid)
        {
            try
            {
                // Without a primary project the result is Guid.Empty, even though the walk below
                // uses nProjHandle.
                if (SystemInstances.Engine.Projects.PrimaryProject == null)
                {
                    return System.Guid.Empty;
                }
                IMetaObjectStub tempMOS = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjHandle, curObjGuid);
                // Example: called on a module under a coupler under a PLC, the loop climbs twice
                // and stops at the PLC, whose parent GUID is empty. That root is returned only if
                // it is a device object.
                while (tempMOS.ParentObjectGuid != System.Guid.Empty)
                {
                    tempMOS = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjHandle, tempMOS.ParentObjectGuid);
                }
                if(typeof(IDeviceObject).IsAssignableFrom(tempMOS.ObjectType))
                {
                    return tempMOS.ObjectGuid;
                }
            }
            catch (Exception)
            {
                return System.Guid.Empty;
            }
            return System.Guid.Empty;
        }
        /// <summary>
        /// 获取设备对象对应的IO Mapping
        /// </summary>
        public static Guid GetDeviceObjectIOApplication(int nProjHandle, System.Guid curObjGuid)
        {
            try
            {
                // Any failure in the root lookup or in the casts to IDeviceObject2 and
                // IDriverInfo2 is caught and gives Guid.Empty.
                Guid plcObjGuid = GetPLCDeviceObjectGuid(nProjHandle, curObjGuid);
                IDeviceObject2 plcDeviceObj = (IDeviceObject2)SystemInstances.ObjectMgr.GetObjectToRead(nProjHandle, plcObjGuid).Object;
                IDriverInfo2 driverInfo = (IDriverInfo2)plcDeviceObj.DriverInfo;
                return driverInfo.IoApplication;
            }
            catch (Exception)
            {
                return System.Guid.Empty;
            }

        }

        public static string GetUniqueObjectName(int nProjHanlde, System.Guid parentGuid, Guid objNamespace, String sBaseName)
        {
            try
            {
                System.Guid guid = System.Guid.Empty;
                String sObjName = SystemInstances.ObjectMgr.GetUniqueName(nProjHanlde, parentGuid,
                    objNamespace, sBaseName, out guid);

                int nIndex = 0;
                while (guid != System.Guid.Empty) //guid!= Guid.Empty 说明 sObjName不唯一
                {
                    // Each retry appends a new index to the original base name. With "Dev" taken,
                    // the names tried are "Dev_1", then "Dev_2", and so on, never "Dev_1_2".
                    nIndex++;
                    sObjName = SystemInstances.ObjectMgr.GetUniqueName(nProjHanlde, parentGuid,
                        objNamespace, sBaseName + "_" + nIndex.ToString(), out guid);
                }
                return sObjName;
            }
            catch (Exception)
            {
                // An empty string marks failure.
                return String.Empty;
            }
        }
        /// <summary>
        /// 获取设备总线任务guid
        /// </summary>
        public static System.Guid GetDeviceBusTaskGuid(int nProjHandle, Guid objGuid)
        {
            try
            {
                _3S.CoDeSys.Core.IGenericInterfaceExtensionProvider devObj = SystemInstances.ObjectMgr.GetObjectToRead(nProjHandle, objGuid).Object as _3S.CoDeSys.Core.IGenericInterfaceExtensionProvider;
                // An object that is not an extension provider, or that lacks the GetBusTask
                // function, gives Guid.Empty without any call.
                if (devObj == null || !devObj.IsFunctionAvailable("GetBusTask"))
                {
                    return System.Guid.Empty;
                }
                // The request is an XML document whose only content is an empty Input root
                // element.
                XmlDocument inputDoc = new XmlDocument();
                inputDoc.AppendChild(inputDoc.CreateElement("Input"));
                System.Xml.XmlDocument outputDoc = devObj.CallFunction("GetBusTask", inputDoc);
                // The inner text of the reply's root element is parsed as a GUID. Guid.Parse
                // throws on any other text, and the catch turns that into Guid.Empty.
                return Guid.Parse(outputDoc.DocumentElement.InnerText);
            }
            catch (Exception)
            {
                return System.Guid.Empty;
            }
        }
    }

  
}
