/*
 * Produces the device information output pane, registered under a type GUID. Every Create call
 * builds a new HardWareConfigOutPutForm without looking for an open one. The factory shows the
 * same caption text and icon as the pane it creates.
 */
using _3S.CoDeSys.Core.Views;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.Core.Components;
using DeviceConfigurationEditor.Util;

namespace DeviceConfigurationEditor
{
    [TypeGuid("{15190445-E07B-49ED-B709-677C25AF5F92}")]
    public class HwOutPutFormFactory : IViewFactory
    {
        public string Name
        {
            get { return Res.ConfigureDeviceInformationOutput; }
        }

        public string Description
        {
            get { return Res.ConfigureDeviceInformationOutput; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Properties.Resources.netNodeimg; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return Properties.Resources.netNodeimg; }
        }

        public IView Create()
        {
            return new HardWareConfigOutPutForm();
        }
    }
}
