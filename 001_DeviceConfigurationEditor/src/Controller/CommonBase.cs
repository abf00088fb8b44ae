/*
 * Static helpers read, write, add and remove host parameters on a device's connector for the
 * device editor pages. The two DoParaChanged and two GetParaInfo overloads reach the parameter set
 * through the editor frame's connector for the editor's ConnectorId, and one overload of each goes
 * one level down to a named sub-element. SetIOMappingDescription, RemoveData and AddParaToDevice
 * instead check out the device object by project handle and object GUID with GetObjectToModify and
 * work on its first connector. Those three hand the object back with SetObject in a finally block
 * and swallow exceptions raised inside their try blocks. Failure shows up as false, null or a
 * silent return.
 */
using System;
using System.Linq;
using _3S.CoDeSys.DeviceObject;
using System.Windows.Forms;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core;
using SyviNia;

namespace DeviceConfigurationEditor.Controller
{
    public class CommonBase
    {
        /// <summary>
        /// 编辑框属性值改变，修改参数值，要求该参数必须存在
        /// </summary>
        /// <param name="editor">编辑框</param>
        /// <param name="paraid">参数id</param>
        /// <param name="val">参数值</param>
        /// <returns>结果</returns>
        public static bool DoParaChanged(IConnectorEditor editor, int paraid, String val)
        {
            // Each null check on the way to the parameter set ends with false, so a false result
            // does not tell the caller which link was missing.
            if (editor.ConnectorEditorFrame == null)
            {
                return false;
            }
            // The write helpers pass true as the second argument here, while the GetParaInfo
            // readers pass false.
            IConnector pConnector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
            if (pConnector == null)
            {
                return false;
            }
            if (pConnector.HostParameterSet == null)
            {
                return false;
            }
            // The result is true whenever the id is present, even when the parameter is not an
            // IDataElement and nothing is written.
            if (pConnector.HostParameterSet.Contains(paraid))
            {
                IParameter pIPara = pConnector.HostParameterSet.GetParameter(paraid);
                if (pIPara is IDataElement)
                {
                    pIPara.Value = val;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 编辑框属性值改变，修改参数值，要求该参数必须存在
        /// </summary>
        /// <param name="editor">编辑框</param>
        /// <param name="paraid">参数id</param>
        /// <param name="name">结构体成员名称</param>
        /// <param name="val">参数值</param>
        /// <returns>结果</returns>
        public static bool DoParaChanged(IConnectorEditor editor, int paraid, String name, String val)
        {
            if (editor.ConnectorEditorFrame == null)
            {
                return false;
            }
            IConnector pConnector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
            if (pConnector == null)
            {
                return false;
            }
            if (pConnector.HostParameterSet == null)
            {
                return false;
            }
            if (pConnector.HostParameterSet.Contains(paraid))
            {
                IParameter pIPara = pConnector.HostParameterSet.GetParameter(paraid);
                if (pIPara is IDataElement)
                {
                    // Only the sub-element selected by name is written, and the parameter's own
                    // Value is left as it is.
                    pIPara[name].Value = val;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取参数的信息
        /// </summary>
        /// <param name="editor">编辑控件</param>
        /// <param name="paraid">参数ID</param>
        /// <param name="name">参数名字</param>
        /// <param name="type">参数类型引用</param>
        /// <param name="val">参数值引用</param>
        /// <returns>是否成功</returns>
        public static bool GetParaInfo(IConnectorEditor editor, int paraid, String name,
            ref String type, ref String val)
        {
            if (editor.ConnectorEditorFrame == null)
            {
                return false;
            }
            IConnector pConnector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            if (pConnector == null)
            {
                return false;
            }
            if (pConnector.HostParameterSet == null)
            {
                return false;
            }
            if (pConnector.HostParameterSet.Contains(paraid))
            {
                IParameter pIPara = pConnector.HostParameterSet.GetParameter(paraid);

                // Both outputs come from the named sub-element. On any false return, type and val
                // keep whatever the caller passed in.
                type = pIPara[name].GetTypeString();
                val = pIPara[name].Value;

                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取参数的信息
        /// </summary>
        /// <param name="editor">编辑控件</param>
        /// <param name="paraid">参数ID</param>
        /// <param name="type">参数类型引用</param>
        /// <param name="val">参数值引用</param>
        /// <returns>是否成功</returns>
        public static bool GetParaInfo(IConnectorEditor editor, int paraid, ref String type, ref String val)
        {
            if (editor.ConnectorEditorFrame == null)
            {
                return false;
            }
            IConnector pConnector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            if (pConnector == null)
            {
                return false;
            }
            if (pConnector.HostParameterSet == null)
            {
                return false;
            }
            if (pConnector.HostParameterSet.Contains(paraid))
            {
                IParameter pIPara = pConnector.HostParameterSet.GetParameter(paraid);

                // Here the outputs come from the parameter itself rather than from a sub-element,
                // matching the three-argument DoParaChanged.
                type = pIPara.GetTypeString();
                val = pIPara.Value;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the description of one parameter on the device's first connector to a string-table
        /// entry built from namespace, identifier and text. The device object stays checked out for
        /// modification for the whole operation.
        /// </summary>
        public static bool SetIOMappingDescription(int handle, Guid editor, int nParamId, string sNamespace, string sDescriptionIdentifier, string sDescription)
        {
            IMetaObject iMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(handle, editor);
            IDeviceObject deviceObject = iMetaObject.Object as IDeviceObject;
            if (deviceObject == null)
            {
                // This early exit lies outside the try, so it hands the object back itself before
                // returning false.
                SystemInstances.ObjectMgr.SetObject(iMetaObject, true);
                return false;
            }

            // Any exception is swallowed and gives false.
            try
            {
                //设置IO Mapping参数通道的描述
                IParameter6 param = deviceObject.Connectors[0].HostParameterSet.GetParameter(nParamId) as IParameter6;
                if (param == null)
                {
                    return false;
                }
                IStringTable2 stringTable = deviceObject.StringTable;
                if (stringTable == null)
                {
                    return false;
                }
                IStringRef rdesc = stringTable.CreateStringRef(sNamespace, sDescriptionIdentifier, sDescription);
                param.SetDescription(rdesc);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Runs on every way out of the try, including the false returns inside it, so the
                // checked-out object is released with SetObject.
                if (iMetaObject != null)
                {
                    SystemInstances.ObjectMgr.SetObject(iMetaObject, true);
                }
            }

            return true;
        }

        /// <summary>
        /// Removes parameter paraid from the first connector if it exists. A missing id, a
        /// non-device object or any exception ends silently with nothing removed, and the object is
        /// still handed back.
        /// </summary>
        public static void RemoveData(int handle, Guid editor, int paraid)
        {
            IMetaObject iMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(handle, editor);
            IDeviceObject deviceObject = iMetaObject.Object as IDeviceObject;
            try
            {
                if (deviceObject == null)
                {
                    return;
                }
                // Only connector index 0 is used here, unlike the editor-based helpers above,
                // which use the editor's ConnectorId.
                IConnector pConnector = deviceObject.Connectors[0];
                if (pConnector == null || pConnector.HostParameterSet == null)
                {
                    return;
                }
                if (pConnector.HostParameterSet.Contains(paraid))
                {
                    pConnector.HostParameterSet.RemoveParameter(paraid);
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (iMetaObject != null)
                {
                    SystemInstances.ObjectMgr.SetObject(iMetaObject, true);
                }
            }
        }

        /// <summary>
        /// 往设备中增加数据
        /// </summary>
        /// <param name="handle">工程句柄</param>
        /// <param name="editor">编辑框guid值</param>
        /// <param name="paraid">参数id</param>
        /// <param name="paraname">参数名字</param>
        /// <param name="online">online权限控制</param>
        /// <param name="offline">offline权限控制</param>
        /// <param name="_type">参数类型</param>
        /// <param name="paratype">参数值类型 </param>
        /// <returns>null表示失败</returns>
        //一个参数可能包含多个子元素，但IParameter只记录参数值的一个字段为Value值， 因此读取时需要进行处理
        public static IParameter AddParaToDevice(int handle, Guid editor, int paraid, String paraname,
            AccessRight online, AccessRight offline, ChannelType _type, String paratype)
        {
            IMetaObject iMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(handle, editor);
            IDeviceObject deviceObject = iMetaObject.Object as IDeviceObject;
            IParameter paro = null;
            try
            {
                if (deviceObject == null)
                {
                    return null;
                }
                IConnector pConnector = deviceObject.Connectors[0];
                if (pConnector == null)
                {
                    return null;
                }
                if (pConnector.HostParameterSet == null)
                {
                    return null;
                }
                // An existing id wins. Its parameter is returned as it is, and paraname, the
                // rights and the types are ignored, so calling twice with the same id adds only
                // one parameter.
                if (pConnector.HostParameterSet.Contains(paraid))
                {
                    paro = pConnector.HostParameterSet.GetParameter(paraid);
                }
                else
                {
                    paro = pConnector.HostParameterSet.AddParameter(paraid, paraname, online, offline, _type, paratype);
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (iMetaObject != null)
                {
                    SystemInstances.ObjectMgr.SetObject(iMetaObject, true);
                }
            }
            return paro;
        }


    }
}
