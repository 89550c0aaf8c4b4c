namespace MireRex_SSMS_Tools_2012_UI.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MireRex_SSMS_Tools_2012_UI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the text of the about page.
        /// </summary>
        internal static string AboutString {
            get {
                return ResourceManager.GetString("AboutString");
            }
        }
        
        internal static System.Drawing.Bitmap about {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("about")));
            }
        }
        
        internal static System.Drawing.Bitmap aboutActive {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("aboutActive")));
            }
        }
        
        internal static System.Drawing.Bitmap CloseButton {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CloseButton")));
            }
        }
        
        internal static System.Drawing.Bitmap CloseButtonActive {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CloseButtonActive")));
            }
        }
        
        internal static System.Drawing.Bitmap configButton {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("configButton")));
            }
        }
        
        internal static System.Drawing.Bitmap configButtonActive {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("configButtonActive")));
            }
        }
        
        internal static System.Drawing.Bitmap WindowLogo {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("WindowLogo")));
            }
        }
    }
}
