using System;

namespace IXVITOR.FR
{
    public static class About
    {
        /// <summary>
        /// Shown in the menu and compared with the published version.
        /// </summary>
        public static readonly Version GameVersion = new Version(1, 0, 0);

        /// <summary>
        /// Players are matched only with others of the same network version.
        /// </summary>
        public static readonly Version NetVersion = new Version(1, 0);

        /// <summary>
        /// This build is the demo: no premium cars and the small scene.
        /// </summary>
        public static bool Demo
        {
            get { return true; }
        }
    }
}
