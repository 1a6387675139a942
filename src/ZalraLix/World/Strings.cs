namespace ZalraLix.World
{
    /// <summary>
    /// The hidden texts of the model and world library, by their keys. The texts are hidden, so
    /// each property returns its own key, as Localizer returns a key it has no text for.
    /// </summary>
    internal static class Strings
    {
        internal static string vPFM_VYCDxQWgqnvxTLwpZCd5Jta18a2eAFeo
        {
            get { return nameof(vPFM_VYCDxQWgqnvxTLwpZCd5Jta18a2eAFeo); }
        }

        internal static string zYtXfTmr5PJyuv6KH_puxXH79NxLXt_s_
        {
            get { return nameof(zYtXfTmr5PJyuv6KH_puxXH79NxLXt_s_); }
        }

        internal static string lwkwgoTxuEvBNeBaWr7QWqVK
        {
            get { return nameof(lwkwgoTxuEvBNeBaWr7QWqVK); }
        }

        internal static string t3Te9g2ZhE9csCPQVyYd8OLFNh5f
        {
            get { return nameof(t3Te9g2ZhE9csCPQVyYd8OLFNh5f); }
        }
    }
}
