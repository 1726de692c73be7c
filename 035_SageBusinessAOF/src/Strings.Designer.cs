namespace Sage.Business.AOF
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sage.Business.AOF.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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

        internal static string ColumnIsReadOnly
        {
            get
            {
                return ResourceManager.GetString("ColumnIsReadOnly", resourceCulture);
            }
        }

        internal static string InvalidComponentName
        {
            get
            {
                return ResourceManager.GetString("InvalidComponentName", resourceCulture);
            }
        }

        internal static string InvalidValueForColumn
        {
            get
            {
                return ResourceManager.GetString("InvalidValueForColumn", resourceCulture);
            }
        }

        internal static string SpecifiedColumnDoesNotExistOnTable
        {
            get
            {
                return ResourceManager.GetString("SpecifiedColumnDoesNotExistOnTable", resourceCulture);
            }
        }

        internal static string TaskSessionRequired
        {
            get
            {
                return ResourceManager.GetString("TaskSessionRequired", resourceCulture);
            }
        }
    }
}
