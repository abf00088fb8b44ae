/*
 * Returns a new XJDeviceManager on each call, and TypeGuid identifies the factory to the host's
 * component system.
 */
using _3S.CoDeSys.Core.Components;


namespace SyviNia
{
    [TypeGuid("{C8B71337-BD78-47C6-B1B8-2B154182BFF9}")]
    public class XJDeviceManagerFactory : IXJDeviceManagerFactory
    {
        public IXJDeviceManager CreatDeviceManage()
        {
            return new XJDeviceManager();
        }
    }
}
