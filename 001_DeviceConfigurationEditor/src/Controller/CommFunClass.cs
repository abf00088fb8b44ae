/*
 * Static helpers that the device configuration editor calls against the primary project and the
 * host frame. Some of them read project state: whether an object exists before its editor is
 * opened, whether any application is logged in, and module info used in place of a caller's
 * description. Others enforce rules, such as checking that inserted module numbers count down
 * without gaps to 1, or asking once before every open diff view is closed. The device snapshot
 * helpers are meant to be used in sequence: take GetDeviceObject before and after an action, then
 * pass both results to IsDeviceObjectChanged.
 */
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.Core.Views;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.ProjectCompare;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SyviNia;

namespace DeviceConfigurationEditor.Controller
{
    /// <summary>
    /// 公共方法的集合类
    /// </summary>
    class CommFunClass
    {
        public static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("84d12aa5-3225-473b-9df6-18af40889bdf");
        static IMessageCategory _codeSysCompileCategiry = ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}"));
        /// <summary>
        /// 任意位置使用的打开编辑器界面
        /// </summary>
        /// <param name="guid"></param>
        public static void OpenSelectForm(Guid guid)
        {
            // The object is looked up in the primary project only, so objects in other open
            // projects are never opened here.
            IProject project = Engine.Projects.PrimaryProject;
            //判断对象管理器里面是否有这个对象
            if (SystemInstances.ObjectMgr.ExistsObject(project.Handle, guid))
            {
                // When the object does not exist nothing happens and the caller is not told.
                CommonClass.OpenEditorView(guid);
            }

        }

        /// <summary>
        /// 使用在CPU模块 判断插入位置
        /// </summary>
        /// <param name="numList">存储插入模块编号列表</param>
        /// <param name="expandCommType"></param>
        /// <returns></returns>
        public static bool IsContinuous(List<int> numList, ExtendLocationEnum expandCommType)
        {
            // The caller's list is sorted in place into descending order, so [2, 3, 1] becomes [3,
            // 2, 1] and the caller sees that new order.
            numList.Sort((x, y) => y.CompareTo(x));
            // An empty list counts as contiguous whatever the location type.
            if (numList.Count==0) return true;
            // BD and ED locations skip the numbering check entirely.
            if (expandCommType == ExtendLocationEnum.BD || expandCommType == ExtendLocationEnum.ED) return true;
            // After the descending sort the last element is the smallest number, and the run must
            // end at exactly 1.
            if (numList[numList.Count-1]!=1)
                return false;
            for (int i = 0; i < numList.Count-1; i++)
            {
                // Each neighbour must be exactly one less: [3, 2, 1] passes, [4, 2, 1] fails at 4
                // - 2, and a duplicate such as [2, 2, 1] fails because the difference is 0.
                if (numList[i] - numList[i + 1] != 1)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 是否是在线方式
        /// </summary>
        /// <returns></returns>
        public static bool IsOnlineMode()
        {
            // Returns true as soon as at least one application is logged in.
            if (((IOnlineManager3)SystemInstances.OnlineMgr).GetLoggedInApplications(false).Length > 0)
                return true;
            return false;
        }

        /// <summary>
        /// 判断同类型或ID是否存在
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string ChangeDescription(ModuleType moduleType,int type, string id,string description)
        {
            SyviNia.PLCDeviceTreeFile.ModuleInfo moduleInfo = CommonClass.GetModuleInfo(type, id, moduleType);
            if (moduleInfo == null)
            {
                // With no module info found, the caller's own description comes back unchanged.
                return description;
            }
            return moduleInfo.description;
        }

        /// <summary>
        /// 关闭对比格式视图
        /// </summary>
        /// <returns></returns>
        public static bool CloseProjCompareView()
        {
            // Once the user has confirmed, opt stays true so that later diff views close without
            // another prompt.
            bool opt = false;
            IView[] myView;
            int j = 0;
            do
            {
                // j counts views in this pass that were not closed; the outer loop ends only after
                // a full pass where j equals the number of views.
                j = 0;
                // The view list is fetched again on every pass because closing a view changes the
                // frame's views.
                myView = Engine.Frame.GetViews();
                if (myView.Length == 0)//当没有打开的视图时 退出while
                {
                    break;
                }
                for (int i = 0; i < myView.Length; i++)
                {
                    if (typeof(IDiffView).IsAssignableFrom(myView[i].GetType()))//取出对比格式的视图
                    {
                        if (opt == true)//如果要操作 那么进行关闭
                        {
                            // A closed view is skipped with continue, so j is not incremented and
                            // the outer loop runs one more pass.
                            Engine.Frame.CloseView(myView[i]);
                            Application.DoEvents();
                            continue;
                        }
                        else//用户选择取消 那么退出程序
                        {
                            // Choosing Cancel returns false and leaves this view and any other
                            // diff views open.
                            if (MessageBox.Show("DIff", null, MessageBoxButtons.OKCancel) != DialogResult.OK)
                            {
                                return false;
                            }

                            Engine.Frame.CloseView(myView[i]);
                            Application.DoEvents();
                            opt = true;
                            // After the first close the pass is broken off so that the next pass
                            // works on a fresh view list.
                            break;
                        }

                    }
                    j++;
                }
            } while (j != myView.Length); //当对比结果视图关闭完后 跳出关闭
            return true;
        }


        /// <summary>
        /// 获取设备对象
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, Guid> GetDeviceObject()
        {
            Dictionary<int, Guid> data = new Dictionary<int, Guid>();
            IProject project = Engine.Projects.PrimaryProject;
            // Keys run 0, 1, 2 and so on in the order the device objects are found, with no gaps.
            int i = 0;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    data.Add(i++, guid);
                }
            }

            return data;
        }

        /// <summary>
        /// 判断设备对象是否发生了改变
        /// </summary>
        /// <param name="objectBeforeAction"></param>
        /// <param name="objectAfterAction"></param>
        /// <returns></returns>
        public static bool IsDeviceObjectChanged(Dictionary<int, Guid> objectBeforeAction, Dictionary<int, Guid> objectAfterAction)
        {
            // A different number of device objects counts as a change without checking the values.
            if (objectBeforeAction.Count != objectAfterAction.Count)
            {
                return true;
            }

            // Keys 0 to Count-1 are read, which depends on the gap-free keys built by
            // GetDeviceObject. Only membership is compared, so {0:A, 1:B} against {0:B, 1:A}
            // reports no change.
            for (int i = 0; i < objectAfterAction.Count; i++)
            {
                if (!objectBeforeAction.ContainsValue(objectAfterAction[i]))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
