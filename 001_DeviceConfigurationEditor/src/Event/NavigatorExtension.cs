/*
 * Extends the host navigator through INavigatorControlExtension by returning a filter callback and
 * a rendering callback for any navigator control it is given. The rendering callback replaces the
 * displayed text of network, local bus, CANopen and EtherCAT access objects with resource strings
 * and leaves other nodes as they are. The filter callback searches the open views for the
 * navigator with one fixed structured view GUID and then checks the node's object against the
 * primary project, returning true on every path.
 */
using DeviceConfigurationEditor.AccessObject;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.Util;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.NavigatorControl;
using System;

namespace DeviceConfigurationEditor.Event
{
    /// <summary>
    /// 我的专属导航栏对象实现细节
    /// </summary>
    [TypeGuid("{03A01D06-740A-41CB-9BCD-51D8CFB277CC}")]
    public class NavigatorExtension : INavigatorControlExtension
    {
        #region INavigatorControlExtension Members

        /// <summary>
        /// 过滤处理
        /// 当其他编辑器真正去读取树杆对象之后，我们也可以做一个过滤。只把我们想要的对象放在这个编辑器上可见
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            // The same callback is returned for every control; telling controls apart happens
            // inside SuppressNodeObject.
            return SuppressNodeObject;
        }

        /// <summary>
        /// 自己添加字符串处理
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            return MyNavigatorNameCallback;
        }
        #endregion

        /// <summary>
        /// 如果回调方法返回值有过滤，数据结构一定要完善。
        /// </summary>
        /// <param name="control"></param>
        /// <param name="metaObject"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool SuppressNodeObject(INavigatorControl control, IMetaObjectStub metaObject, object data)
        {
            // Stays null when no matching navigator view is open, so the check below compares
            // control against null.
            INavigatorControl myControl = null;
            //获取对象是所有  编辑器视图是不是和我想要的导航栏是不是一样。 是的话放到变量中。如果不一样放控件为NULL
            foreach (IView view in Engine.Frame.GetViews())
            {
                // All views are scanned on every call for every node; if several views match, the
                // last one found is kept.
                if (typeof(INavigatorControl).IsAssignableFrom(view.GetType()))
                {
                    INavigatorControl navigatorView = view as INavigatorControl;
                    if (navigatorView.StructuredViewGuid == new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
                    {
                        myControl = navigatorView;
                    }
                }
            }

            //给当前控件和我想让他显示的控件 不一样的话就不进行绘制了。
            if (control != myControl)
            {
                // This return has the same value as the later paths.
                return true;
            }

            //得到当前主工程对象
            IProject project = Engine.Projects.PrimaryProject;
            
            //如果主工程对象为空 就不操作了 
            if (project == null)
            {
                // No primary project also ends the check early with true.
                return true;
            }


            //判断对象管理器对象是否存在
            SystemInstances.ObjectMgr.ExistsObject( project.Handle , metaObject.ObjectGuid );
            // The ExistsObject call above does not affect the result, which is true here as on
            // every other path.
            return true;
        }


        /// <summary>
        /// 回调函数
        /// </summary>
        /// <param name="control">这个就是你真正添加到那个树杆的编辑器</param>
        /// <param name="metaObject"></param>
        /// <param name="data"></param>
        /// <param name="stText"></param>
        /// <param name="foreColor"></param>
        /// <param name="backColor"></param>
        /// <param name="fontStyle"></param>
        /// <param name="decoratingIcons"></param>
        private void MyNavigatorNameCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string stText, ref System.Drawing.Color foreColor, ref System.Drawing.Color backColor, ref System.Drawing.FontStyle fontStyle, ref System.Drawing.Icon[] decoratingIcons)
        {
            // IsAssignableFrom also matches subclasses, and only the first matching branch sets
            // the text, so the order of these checks decides the label for a type matching more
            // than one.
            if (typeof (NetworkConfigAccess).IsAssignableFrom( metaObject.ObjectType ) )
            {
                stText = Res.NetworkConfiguration;
            }
            else if (typeof(LoaclBusAccess).IsAssignableFrom(metaObject.ObjectType))
            {
                stText = Res.CPUFrame;
            }
            else if (typeof(CanOpenAccess).IsAssignableFrom(metaObject.ObjectType))
            {
                stText = Res.CANOpenFrame;
            }
            else if (typeof(EtherCatAccess).IsAssignableFrom(metaObject.ObjectType) )
            {
                // Object types that match no branch keep the text and styling passed in, since no
                // ref parameter is changed.
                stText = Res.EtherCatFrame;
            }
        }

        

    }
}
