namespace FolderMonitor.Engine {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FolderMonitor.Engine.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The notebook page could not be reached: access to it was denied or it no longer exists.
        /// </summary>
        public static string PageAccessDenied {
            get {
                return ResourceManager.GetString("PageAccessDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The file is too large to upload. Files up to {0} MB can be uploaded.
        /// </summary>
        public static string RequestEntityTooLarge {
            get {
                return ResourceManager.GetString("RequestEntityTooLarge", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Could not connect to the server. Check your network connection and the server address.
        /// </summary>
        public static string ConnectionError {
            get {
                return ResourceManager.GetString("ConnectionError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The server did not answer in time. Please try again later.
        /// </summary>
        public static string ConnectionTimeout {
            get {
                return ResourceManager.GetString("ConnectionTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The login, e-mail or password is incorrect.
        /// </summary>
        public static string AuthenticationIncorrectUserInfo {
            get {
                return ResourceManager.GetString("AuthenticationIncorrectUserInfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Folder Monitor error
        /// </summary>
        public static string ErrorDialogTitle {
            get {
                return ResourceManager.GetString("ErrorDialogTitle", resourceCulture);
            }
        }
    }
}
