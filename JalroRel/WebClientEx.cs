using System;
using System.Net;

namespace JalroRel
{
    public class WebClientEx : WebClient
    {
        /// <summary>
        /// In milliseconds; 100 s, WebRequest's own default, until a caller sets it.
        /// </summary>
        public int Timeout { get; set; } = 100000;

        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = base.GetWebRequest(address);
            result.Timeout = Timeout;
            return result;
        }
    }
}
