namespace VR_AL700CL.Properties
{
    /// <summary>
    /// リソース(Properties/Resources.resx)へのアクセス
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("VR_AL700CL.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>アラーム音(WAV)</summary>
        internal static System.IO.Stream Alarm
        {
            get { return new System.IO.MemoryStream((byte[])ResourceManager.GetObject("Alarm")); }
        }

        internal static System.Drawing.Icon chGreen16
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("chGreen16"); }
        }

        internal static System.Drawing.Icon chYellow16
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("chYellow16"); }
        }

        internal static System.Drawing.Icon chRed16
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("chRed16"); }
        }

        internal static System.Drawing.Icon chGrey16
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("chGrey16"); }
        }
    }
}
