/*
 * Built-in version number; checkMD5 updates only when the remote VER is greater.
 */
using System;

namespace OBRONEX.BundleManager
{
    public class Version
    {
        public static int VERSION_CODE =15;
    }
}
