/*
 * Creates the I/O module list view for the host: Create returns a new HardWareConfigDeviceTree on
 * each call, and the name and description are the same resource string.
 */
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.Core;

namespace DeviceConfigurationEditor.UI
{
    [TypeGuid("{2C735727-4D92-4EFE-AAB6-7454E259C892}")]
    public class HardWareConfigFactroy : IViewFactory
    {
        #region IViewFactory成员
        public string Name
        {
            get { return Util.Res.ListOfInputAndOutputModule; }
        }

        public string Description
        {
            get { return Util.Res.ListOfInputAndOutputModule; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return Properties.Resources.SimpleTextIcon1;
            }
        }

        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        /// <summary>
        /// Each call builds a new tree, and Init must be called before it shows any modules.
        /// </summary>
        public IView Create()
        {
            return new HardWareConfigDeviceTree();
        }
        #endregion
    }
}
