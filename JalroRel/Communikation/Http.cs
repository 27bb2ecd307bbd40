namespace JalroRel.Communikation
{
    public static class Http
    {
        /// <summary>
        /// GETs the url through HttpRequests; returns "" on failure or while HttpRequests is busy.
        /// </summary>
        public static string GetString(string url, int timeout)
        {
            return HttpRequests.Instance.GetString(url, url, timeout);
        }
    }
}
