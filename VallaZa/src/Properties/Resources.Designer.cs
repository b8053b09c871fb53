namespace NDXDTMConfigurator.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the images of the settings program.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("NDXDTMConfigurator.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap Collapse {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Collapse")));
            }
        }
        
        internal static System.Drawing.Bitmap Expand {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Expand")));
            }
        }
    }
}
