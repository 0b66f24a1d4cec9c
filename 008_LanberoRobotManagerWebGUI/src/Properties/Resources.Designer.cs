// Strongly typed access to Properties/Resources.resx: the category icons of the configuration page.
namespace Lanbero.RobotManager.WebGUI.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanbero.RobotManager.WebGUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap Mini_PACS {
            get {
                object obj = ResourceManager.GetObject("Mini_PACS", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Robot_Manager {
            get {
                object obj = ResourceManager.GetObject("Robot_Manager", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Patientenverwaltung {
            get {
                object obj = ResourceManager.GetObject("Patientenverwaltung", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Bildbetrachtung {
            get {
                object obj = ResourceManager.GetObject("Bildbetrachtung", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap worklist_management {
            get {
                object obj = ResourceManager.GetObject("worklist_management", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap PatientenCD {
            get {
                object obj = ResourceManager.GetObject("PatientenCD", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap RM_Patient_Collection {
            get {
                object obj = ResourceManager.GetObject("RM_Patient_Collection", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap RM_Archive_CD {
            get {
                object obj = ResourceManager.GetObject("RM_Archive_CD", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
