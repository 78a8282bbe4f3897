/*
 * Provides static async helpers that read network time from an HTTP Date header, fetch the public
 * IP as plain text, and look up a location field from XML for a given IP. Each helper swallows
 * exceptions and returns a sentinel: DateTime.MinValue for time, or an empty string. The IP text
 * from GetIP can be passed to GetLocationCode, which appends it to the lookup address.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class NetworkManager {
    public static string timeAddress = "http://www.microsoft.com";
    public static string ipAddress = "http://icanhazip.com/";
    public static string locationAddress = "http://ip-api.com/xml/";
    public static async Task<System.DateTime> GetTimeAsync() {
        try {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(timeAddress);
            request.Method = "GET";
            request.Accept = "text/html, application/xhtml+xml, */*";
            request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
            request.ContentType = "application/x-www-form-urlencoded";
            // Bypassing the cache forces a fresh response, so the Date header shows the current
            // server time.
            request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            using HttpWebResponse response = (HttpWebResponse)await Task.Factory.FromAsync(request.BeginGetResponse, request.EndGetResponse, null);
            if (response.StatusCode == HttpStatusCode.OK) {
                string date = response.Headers["date"];
                // The header must match this pattern exactly, or ParseExact throws into the catch.
                // AssumeUniversal reads the value as UTC and returns it as local time.
                return DateTime.ParseExact(date, "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
            } else {
                // Fallback source: it is polled every 100 ms until done. The text after its first
                // two characters is read as milliseconds added to the 1970-01-01 epoch converted
                // to local time.
                WWW w = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
                while (!w.isDone) {
                    await Task.Delay(100);
                }
                string s = w.text.Substring(2);
                w.Dispose();
                DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                return start.AddMilliseconds(Convert.ToDouble(s));
            }
        } catch (Exception) {
            return System.DateTime.MinValue;
        }
    }
    public static async Task<string> GetIP() {
        try {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ipAddress);
            request.Method = "GET";
            request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            HttpWebResponse response = (HttpWebResponse)await Task.Factory.FromAsync(request.BeginGetResponse, request.EndGetResponse, null);
            if (response.StatusCode == HttpStatusCode.OK) {
                var reader = new StreamReader(response.GetResponseStream());
                // The body is returned unmodified, so any whitespace the server sends is kept.
                string s = reader.ReadToEnd();
                reader.Close();
                return s;
            } else {
                return string.Empty;
            }
        } catch (Exception) {
            return string.Empty;
        }
    }
    public static async Task<string> GetLocationCode (string ip) {
        try {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(locationAddress + ip);
            request.Method = "GET";
            request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            HttpWebResponse response = (HttpWebResponse)await Task.Factory.FromAsync(request.BeginGetResponse, request.EndGetResponse, null);
            if (response.StatusCode == HttpStatusCode.OK) {
                var reader = new StreamReader(response.GetResponseStream());
                string s = reader.ReadToEnd();
                reader.Close();
                XmlDocument doc = new XmlDocument();
                // A null resolver stops LoadXml from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(s);
                // Takes the third child of the first query element. If either is missing, an
                // exception is thrown and the method returns an empty string.
                return doc.GetElementsByTagName("query").Item(0).ChildNodes[2].InnerText;
            } else {
                return string.Empty;
            }
        } catch (Exception) {
            return string.Empty;
        }
    }
}
