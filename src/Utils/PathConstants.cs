namespace utils
{
    public static class PathConstants
    {
        /// <summary>
        /// Suffix of the per-gamer tutorial record file (GamerID + suffix).
        /// </summary>
        public static readonly string INTROASSIST_PATH = "_intro.dat";
    }
}
