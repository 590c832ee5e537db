/*
 * Both POST overloads end up in Send, and so does GET. The form overload encodes its dictionary
 * into a body string and hands it to the string overload, which turns a null body into "". GET
 * passes a null body, and Send reads null as "send no request body". Any exception inside Send is
 * logged through LogHelper.Warning before null is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace NORMEMEX.Common.Helper
{
    /// <summary>
    /// Plain HTTP calls. Every method returns the response body as UTF-8 text, or null on any
    /// failure (bad URL, DNS, refused, TLS, timeout, non-2xx status); none of them throws.
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// This 30-second limit is used both for getting a response and for each read or write on
        /// the request and response streams.
        /// </summary>
        private const int TIMEOUT_MS = 30000;

        /// <summary>POSTs the form as application/x-www-form-urlencoded UTF-8, escaping every key and value.</summary>
        public static string SendPostRequest(string i_sUrl, Dictionary<string, string> i_oForm)
        {
            StringBuilder sbBody = new StringBuilder();
            if (i_oForm != null)
            {
                foreach (KeyValuePair<string, string> oPair in i_oForm)
                {
                    // '&' goes only between pairs. For example, {a:"1", b:"x y"} becomes
                    // "a=1&b=x+y", because WebUtility.UrlEncode writes a space as '+'.
                    if (sbBody.Length > 0)
                    {
                        sbBody.Append('&');
                    }
                    sbBody.Append(WebUtility.UrlEncode(oPair.Key)).Append('=').Append(WebUtility.UrlEncode(oPair.Value ?? ""));
                }
            }
            return SendPostRequest(i_sUrl, sbBody.ToString());
        }

        /// <summary>POSTs an already form-encoded body verbatim.</summary>
        public static string SendPostRequest(string i_sUrl, string i_sBody)
        {
            // Turning null into "" keeps a POST on Send's body branch, so it goes out with
            // Content-Length 0 and is never sent bodiless the way GET is.
            return Send("POST", i_sUrl, i_sBody ?? "");
        }

        public static string SendGetRequest(string i_sUrl)
        {
            return Send("GET", i_sUrl, null);
        }

        private static string Send(string i_sMethod, string i_sUrl, string i_sBody)
        {
            try
            {
                HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(i_sUrl);
                oRequest.Method = i_sMethod;
                oRequest.Timeout = TIMEOUT_MS;
                oRequest.ReadWriteTimeout = TIMEOUT_MS;
                oRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                // The body is null only for GET.
                if (i_sBody != null)
                {
                    byte[] aBody = Encoding.UTF8.GetBytes(i_sBody);
                    // This sends the body at once instead of first waiting for an interim 100
                    // Continue reply.
                    oRequest.ServicePoint.Expect100Continue = false;
                    oRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                    // ContentLength counts UTF-8 bytes, not characters. For example, "é" adds 2.
                    oRequest.ContentLength = aBody.Length;
                    using (Stream oStream = oRequest.GetRequestStream())
                    {
                        oStream.Write(aBody, 0, aBody.Length);
                    }
                }
                // GetResponse throws WebException for a non-2xx status, so that case also reaches
                // the catch and yields null.
                using (HttpWebResponse oResponse = (HttpWebResponse)oRequest.GetResponse())
                using (StreamReader oReader = new StreamReader(oResponse.GetResponseStream(), Encoding.UTF8))
                {
                    return oReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warning("HttpHelper: " + i_sMethod + " " + i_sUrl + " failed: " + ex.Message);
                return null;
            }
        }
    }
}
