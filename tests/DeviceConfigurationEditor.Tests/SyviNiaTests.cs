using System.Linq;
using SyviNia;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    public class SyviNiaTests
    {
        [Fact]
        public void CatalogueHasAllFiveInterfaces()
        {
            var manager = new XJDeviceManagerFactory().CreatDeviceManage();
            var lst = manager.GetNetWorkDevice();
            Assert.Equal(5, lst.Count);
        }
    }
}
