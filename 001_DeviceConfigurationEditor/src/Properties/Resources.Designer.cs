namespace DeviceConfigurationEditor.Properties
{


    /// <summary>
    ///   强类型资源类，用于查找本地化字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DeviceConfigurationEditor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Bitmap _3
        {
            get
            {
                object obj = ResourceManager.GetObject("_3", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 (Icon) 的 System.Drawing.Icon 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon busConfig
        {
            get
            {
                object obj = ResourceManager.GetObject("busConfig", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Icon (Icon) 的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon EtherCAT1
        {
            get
            {
                object obj = ResourceManager.GetObject("EtherCAT1", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找类似 (Icon) 的 System.Drawing.Icon 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon folder
        {
            get
            {
                object obj = ResourceManager.GetObject("folder", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Icon (Icon) 的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon hardworklarge
        {
            get
            {
                object obj = ResourceManager.GetObject("hardworklarge", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Icon (Icon) 的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon hardworksmall
        {
            get
            {
                object obj = ResourceManager.GetObject("hardworksmall", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Bitmap jijia
        {
            get
            {
                object obj = ResourceManager.GetObject("jijia", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 (Icon) 的 System.Drawing.Icon 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon netNodeimg
        {
            get
            {
                object obj = ResourceManager.GetObject("netNodeimg", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找类似 (Icon) 的 System.Drawing.Icon 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon networkConfig
        {
            get
            {
                object obj = ResourceManager.GetObject("networkConfig", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Icon (Icon) 的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon networklarge
        {
            get
            {
                object obj = ResourceManager.GetObject("networklarge", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Icon (Icon) 的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon networksmall
        {
            get
            {
                object obj = ResourceManager.GetObject("networksmall", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Bitmap Open
        {
            get
            {
                object obj = ResourceManager.GetObject("Open", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Icon (Icon) 的本地化资源。
        /// </summary>
        public static global::System.Drawing.Icon SimpleTextIcon1
        {
            get
            {
                object obj = ResourceManager.GetObject("SimpleTextIcon1", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Bitmap XSDH_60A32
        {
            get
            {
                object obj = ResourceManager.GetObject("XSDH_60A32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static global::System.Drawing.Bitmap 删_除
        {
            get
            {
                object obj = ResourceManager.GetObject("删_除", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
