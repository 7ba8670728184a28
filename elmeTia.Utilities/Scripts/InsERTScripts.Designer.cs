namespace elmeTia.Utilities.Scripts {
    /// <summary>
    ///   Klasa zasobu wymagająca zdefiniowanego typu do wyszukiwania zlokalizowanych ciągów itp.
    /// </summary>
    // Klasa została automatycznie wygenerowana za pomocą narzędzia StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // Aby dodać lub usunąć składową, edytuj plik ResX, a następnie ponownie uruchom narzędzie ResGen
    // z opcją /str lub ponownie uruchom program Visual Studio.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class InsERTScripts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal InsERTScripts() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie klasy ResourceManager użyte przez tą klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("elmeTia.Utilities.Scripts.InsERTScripts", typeof(InsERTScripts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesłania właściwość CurrentUICulture bieżącego wątku dla wszystkich
        ///   przypadków wyszukiwania zasobów przy użyciu tej klasy wyszukiwania zasobów.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string elmeTia_ApplicationFrame {
            get {
                return ResourceManager.GetString("elmeTia_ApplicationFrame", resourceCulture);
            }
        }
        
        public static string elmeTia_Attributes {
            get {
                return ResourceManager.GetString("elmeTia_Attributes", resourceCulture);
            }
        }

        public static string elmeTia_Controls {
            get {
                return ResourceManager.GetString("elmeTia_Controls", resourceCulture);
            }
        }
        
        public static string elmeTia_Currency {
            get {
                return ResourceManager.GetString("elmeTia_Currency", resourceCulture);
            }
        }
        
        public static string elmeTia_Customer {
            get {
                return ResourceManager.GetString("elmeTia_Customer", resourceCulture);
            }
        }
        
        public static string elmeTia_Department {
            get {
                return ResourceManager.GetString("elmeTia_Department", resourceCulture);
            }
        }

        public static string elmeTia_Dictionary {
            get {
                return ResourceManager.GetString("elmeTia_Dictionary", resourceCulture);
            }
        }
        
        public static string elmeTia_Document {
            get {
                return ResourceManager.GetString("elmeTia_Document", resourceCulture);
            }
        }

        public static string elmeTia_FilesLibrary {
            get {
                return ResourceManager.GetString("elmeTia_FilesLibrary", resourceCulture);
            }
        }
        
        public static string elmeTia_ObjectCatalog {
            get {
                return ResourceManager.GetString("elmeTia_ObjectCatalog", resourceCulture);
            }
        }

        public static string elmeTia_PeriodEditTypeAccounting {
            get {
                return ResourceManager.GetString("elmeTia_PeriodEditTypeAccounting", resourceCulture);
            }
        }
        
        public static string elmeTia_Product {
            get {
                return ResourceManager.GetString("elmeTia_Product", resourceCulture);
            }
        }
        
        public static string elmeTia_Subgroup {
            get {
                return ResourceManager.GetString("elmeTia_Subgroup", resourceCulture);
            }
        }
        
        public static string elmeTia_Supergroup {
            get {
                return ResourceManager.GetString("elmeTia_Supergroup", resourceCulture);
            }
        }

        public static string elmeTia_Translation {
            get {
                return ResourceManager.GetString("elmeTia_Translation", resourceCulture);
            }
        }
        
        public static string elmeTia_Utilities {
            get {
                return ResourceManager.GetString("elmeTia_Utilities", resourceCulture);
            }
        }
        
        public static string elmeTia_Warehouse {
            get {
                return ResourceManager.GetString("elmeTia_Warehouse", resourceCulture);
            }
        }
    }
}
