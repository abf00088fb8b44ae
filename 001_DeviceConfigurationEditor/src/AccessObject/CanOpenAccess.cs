using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using System;

namespace DeviceConfigurationEditor.AccessObject
{
    /// <summary>
    /// 文件标识
    /// </summary>
    [TypeGuid("{29F3F33C-13D3-454B-9F17-C2276BF63AE7}")]
    [StorageVersion("0.0.0.1")]
    public class CanOpenAccess : GenericObject2, IObject, IGenericObject, IArchivable, ICloneable, IComparable, INetworkConfig
    {
        /// <summary>
        /// canOpen文件唯一Guid
        /// </summary>
        internal static readonly Guid TYPE_GUID = new Guid("{FCF1BCB7-B9CD-4F68-B358-4837D5A16D77}");

        #region 设备对象特殊方法接口
        /// <summary>
        /// 表示对象是可对其添加给定类型子对象的。
        /// </summary>
        /// <param name="childObjectType"> 类型 </param>
        /// <returns></returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // Never accepts children, so the object is always a leaf in the tree.
            return false;
        }// 指定对象能添加的子object类型

        /// <summary>
        /// 给定的对象是否可以作为自己的父对象。这是有意义的，例如，添加一个对象。
        /// </summary>
        /// <param name="parentObject">检查对象是否可以是指定对象的父对象。</param>
        /// <returns>true表示对象可以是指定的对象的父对象，否则为False。</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Can only be placed under a device configuration object.
            return parentObject is IDeviceConfigurationObject;
        }// 子节点可挂载的父节点类型
        /// <summary>
        /// 指定对象是否能重命名的属性。
        /// </summary>
        public bool CanRename { get { return false; } }


        /// <summary>
        /// 检查提供的名称对于设备是否合法。合法就意味着当前节点的重命名没问题。
        /// </summary>
        /// <param name="stName">The name to check.  </param>
        /// <returns>True表示对与这个对象是合法的,否则为false。 </returns>
        public bool CheckName(string stName)
        {
            // Any name that is not blank is accepted, although renaming is turned off.
            return !string.IsNullOrWhiteSpace(stName);
        }

        /// <summary>
        /// 检查指定的父对象和子对象是否能一起放在此对象下。
        /// </summary>
        /// <param name="parentObject">父对象</param>
        /// <param name="childObjects">子对象</param>
        /// <returns>1表示父子节点能挂载在一起，0表示不能挂载</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Always 0, which by the doc comment means the objects cannot be placed together.
            return 0;
        }//子节点可挂载的类型

        /// <summary>
        /// 嵌入节点信息，不涉及该属性
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            // Returns null rather than an empty array, so callers must handle null.
            get { return null; }
        }

        /// <summary>
        /// 获取对象的内容
        /// </summary>
        /// <param name="nPosition">当前位置</param>
        /// <param name="nLength">文档的长度。</param>
        /// <param name="bWord">If <code>true</code> string should not contain more than one line</param>
        /// <returns>对象的内容。</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // Has no text content, so searches and printing get null.
            return null;
        }

        /// <summary>
        /// 获取内容中特定位置文本。
        /// </summary>
        /// <param name="nPosition">The position.</param>
        /// <returns>特定位置的行和列文本。</returns>
        public string GetPositionText(long nPosition)
        {
            return null;
        }

        /// <summary>
        /// Is called after the renaming is complete.
        /// </summary>
        public void HandleRenamed()
        {

        }

        /// <summary>
        /// 获取或设置元对象，表示对象描述
        /// </summary>
        public IMetaObject MetaObject { get; set; }
        /// <summary>
        /// 代表该插件所属命名空间
        /// </summary>
        public System.Guid Namespace
        {
            // This namespace Guid is shared with EtherCatAccess.
            get { return TYPE_GUID; }
        }

        /// <summary>
        /// 多用户开发中，不涉及该属性
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            // Returns null, so no unique-id generator is supplied.
            get { return null; }
        }

        #endregion
    }

}
