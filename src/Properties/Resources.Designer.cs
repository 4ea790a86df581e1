namespace ElraRex.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx: the bar's images and the menu and update texts.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("ElraRex.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap logo
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("logo"); }
        }

        internal static global::System.Drawing.Bitmap stick
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("stick"); }
        }

        internal static global::System.Drawing.Bitmap menu
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("menu"); }
        }

        internal static global::System.Drawing.Bitmap ziphone_on
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ziphone_on"); }
        }

        internal static global::System.Drawing.Bitmap ziphone_off
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ziphone_off"); }
        }

        internal static global::System.Drawing.Bitmap crm_on
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("crm_on"); }
        }

        internal static global::System.Drawing.Bitmap crm_off
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("crm_off"); }
        }

        internal static string menu_top
        {
            get { return ResourceManager.GetString("menu_top"); }
        }

        internal static string menu_bottom
        {
            get { return ResourceManager.GetString("menu_bottom"); }
        }

        internal static string menu_show
        {
            get { return ResourceManager.GetString("menu_show"); }
        }

        internal static string menu_hide
        {
            get { return ResourceManager.GetString("menu_hide"); }
        }

        internal static string menu_end
        {
            get { return ResourceManager.GetString("menu_end"); }
        }

        internal static string UpdateMessage
        {
            get { return ResourceManager.GetString("UpdateMessage"); }
        }

        internal static string UpdateMessage_sub
        {
            get { return ResourceManager.GetString("UpdateMessage_sub"); }
        }

        internal static string UpdateRetryMessage
        {
            get { return ResourceManager.GetString("UpdateRetryMessage"); }
        }

        internal static string UpdateRetryMessage_sub
        {
            get { return ResourceManager.GetString("UpdateRetryMessage_sub"); }
        }
    }
}
