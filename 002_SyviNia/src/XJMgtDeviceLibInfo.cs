/*
 * Tree node for the device catalogue. Parent nodes group their children by vendor or category,
 * while leaves carry a device's identification and IDeviceInfo5 description.
 */
using System.Collections.Generic;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.DeviceObject;
namespace SyviNia
{
    class XJMgtDeviceLibInfo : IXJMgtDeviceInfo
    {

        private List<IXJMgtDeviceInfo> _xJMgtDeviceInfoList;
        public XJMgtDeviceLibInfo()
        {
        }

        public bool IsParent
        {
            get;
            set;
        }

        public string NodeName
        {
            get;
            set;
        }

        public IXJMgtDeviceInfo ParentNode
        {
            get;
            set;
        }

        /// <summary>
        /// The getter creates the child list on first read and keeps it. The setter stores nothing,
        /// so children are only ever added through the list the getter returns.
        /// </summary>
        public List<IXJMgtDeviceInfo> xJMgtDeviceInfoList
        {
            get
            {
                if (_xJMgtDeviceInfoList == null)
                {
                    return _xJMgtDeviceInfoList = new List<IXJMgtDeviceInfo>();
                }

                return _xJMgtDeviceInfoList;
            }
            set
            {

            }
        }
        public IDeviceIdentification DeviceIdentification
        {
            get;
            set;
        }

        public IDeviceInfo5 DeviceInfo
        {
            get;
            set;
        }

        public int PortNum
        {
            get;
            set;
        }

        public string SubTypeCategory
        {
            get;
            set;
           
        }
    }
}
