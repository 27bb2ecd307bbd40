/*
 * Sends commands to the controller over HTTP and returns the response body as text.
 * GetCommandResponse builds a CMD query URL and passes it to GetString. GetString first probes the
 * base URL with a HEAD request through UrlIsValid, and only then downloads the full URL through
 * WebClientEx. A shared IsBusy flag lets one GetString run at a time. A busy, unreachable or
 * failed request yields an empty string instead of an exception.
 */
using System;
using System.Net;
using System.Net.Http;

namespace JalroRel
{
    public sealed class HttpRequests
    {
        private static HttpRequests _instance;

        public bool IsBusy { get; set; } = false;

        private HttpRequests()
        {
        }

        public static HttpRequests Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new HttpRequests();

                return _instance;
            }
        }

        /// <summary>
        /// Used to determine if a given url is valid (resolveable).
        /// </summary>
        /// <param name="url">The url to check.</param>
        /// <returns>True if the url is valid, false if not.</returns>
        public bool UrlIsValid(string url, int timeout = 2500)
        {
            Logging.Instance.LogDebug($"UrlIsValid({url}, {timeout})");

            try
            {
                //Creating the HttpWebRequest
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Timeout = timeout;
                //Setting the Request method HEAD, you can also use GET too.
                request.Method = "HEAD";
                //Getting the Web Response.
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    int statusCode = (int)response.StatusCode;
                    // Codes 100–399 count as reachable and 500–510 are logged and rejected; any
                    // other code leaves the using block and reaches the final return false.
                    if (statusCode >= 100 && statusCode < 400) //Good requests
                    {
                        Logging.Instance.LogDebug("return [" + response.ToString() + "]");
                        return true;
                    }
                    else if (statusCode >= 500 && statusCode <= 510) //Server Errors
                    {
                        //log these since they are not handled as an exception
                        Logging.Instance.LogWarn($"The remote server has thrown an internal error. Url is not valid: {url}");
                        return false;
                    }
                }
            }

            catch (WebException ex)
            {
                // A protocol error returns false without logging; any other status, such as a
                // timeout, is logged as a warning and also ends in false.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    return false;
                }
                else
                {
                    Logging.Instance.LogWarn($"Unhandled status [{ex.Status}] returned for url: {url}", ex);
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.LogError($"Could not test url {url}.", ex);
            }

            return false;
        }

        public string GetCommandResponse(string baseUrl, string command)
        {
            var url = baseUrl + "/CMD/?CMD=SendCmd&SUBCMD=" + command;
            // Reachability is checked on baseUrl, while the command itself is sent to the full
            // url.
            return GetString(baseUrl, url);
        }

        public string GetCommandResponse(string baseUrl, string command, byte[] data)
        {
            // Each byte is written as three zero-padded decimal digits; e.g. data { 7, 42, 255 }
            // gives LINES=3&DATA=007042255.
            var url = baseUrl + $"/CMD/?CMD=SendCmd&SUBCMD={command}&LINES={data.Length}&DATA=";
            foreach (byte b in data)
            {
                url += b.ToString().PadLeft(3, '0');
            }

            return GetString(baseUrl, url);
        }

        public string GetString(string deviceUrl, string url, int timeout = 2000)
        {
            Logging.Instance.LogDebug($"GetString({deviceUrl}, {url}, {timeout})");
            string content = string.Empty;

            // A call made while another is in progress returns an empty string at once instead of
            // waiting.
            if (!IsBusy)
            {
                IsBusy = true;
                // The HEAD probe uses its own 1500 ms limit, while the download uses the timeout
                // argument.
                if (UrlIsValid(deviceUrl, 1500))
                {
                    using (WebClientEx client = new WebClientEx())
                    {
                        try
                        {
                            client.Timeout = timeout;
                            Uri uri = new Uri(url);
                            content = client.DownloadString(uri);
                            Logging.Instance.LogDebug("GetString(" + url + ") res: [" + content + "]");
                        }
                        catch (Exception ex)
                        {
                            Logging.Instance.LogError("GetString(" + url + ") ex: " + ex.Message);
                        }
                    }
                }
                // The flag is cleared whether or not the probe succeeded, so the next call is
                // accepted.
                IsBusy = false;
            }

            Logging.Instance.LogDebug("return [" + content + "]");
            return content;
        }
    }
}
