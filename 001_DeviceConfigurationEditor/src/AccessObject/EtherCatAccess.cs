using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using System;

namespace DeviceConfigurationEditor.AccessObject
{
    /// <summary>
    /// ethercat文件标识
    /// </summary>
    [TypeGuid("{57476355-2034-4E26-BA12-E04ACBB25739}")]
    [StorageVersion("0.0.0.1")]
    public class EtherCatAccess : GenericObject2, IObject, IGenericObject, IArchivable, ICloneable, IComparable, INetworkConfig
    {
        /// <summary>
        /// 命名空间Guid；来自ucoCopen文件的通用命名空间
        /// </summary>
        internal static readonly Guid TYPE_GUID = CanOpenAccess.TYPE_GUID;
        /// <summary>
        /// 这表明，如果对象可以接受给定类型的子对象。
        /// </summary>
        /// <param name="childObjectType">类型 </param>
        /// <returns>表示对象是否可接受的子对象</returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // Leaf object: no child types are accepted.
            return false;
        }
        /// <summary>
        /// 指定对象能添加到的父object类型
        /// </summary>
        /// <param name="parentObject">通过该接口操作</param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // The parent must be a device configuration object.
            return parentObject is IDeviceConfigurationObject;
        }

        /// <summary>
        /// 获取一个值指示对象是否可以重命名。
        /// </summary>
        public bool CanRename { get { return false; } }


        /// <summary>
        /// 检查提供的名称对于设备是否合法。合法就意味着当前节点的重命名没问题。
        /// </summary>
        /// <param name="stName">The name to check.  </param>
        /// <returns>True表示对与这个对象是合法的,否则为false。 </returns>
        public bool CheckName(string stName)
        {
            // Any non-blank name passes.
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
            // Always reports that the objects cannot be placed together.
            return 0;
        }

        /// <summary>
        /// 嵌入节点信息，不涉及该属性
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            // Returns null, not an empty array.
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
            // Has no text content.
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
            // Reuses the CANopen namespace Guid, so both objects report the same namespace.
            get { return TYPE_GUID; }
        }

        /// <summary>
        /// 多用户开发中，不涉及该属性
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            // No id generator is supplied.
            get { return null; }
        }


    }

}
