namespace IxtaVan.Desktop.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IxtaVan.Desktop.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string _Content_Types_ {
            get {
                return ResourceManager.GetString("_Content_Types_", resourceCulture);
            }
        }

        internal static byte[] _null {
            get {
                object obj = ResourceManager.GetObject("_null", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap DefaultIcon {
            get {
                object obj = ResourceManager.GetObject("DefaultIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] Eastar内测动画包 {
            get {
                object obj = ResourceManager.GetObject("Eastar内测动画包", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] otherimage_png {
            get {
                object obj = ResourceManager.GetObject("otherimage_png", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static string presentation {
            get {
                return ResourceManager.GetString("presentation", resourceCulture);
            }
        }

        internal static byte[] presentation_xml {
            get {
                object obj = ResourceManager.GetObject("presentation_xml", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
