using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DeviceFunctionsModule.ViewModel
{
    /// <summary>
    /// The recently used host addresses, kept by the settings manager under "RecentHostIp".
    /// Persisted with XmlSerializer, which cannot write a Uri, so the addresses are kept as strings.
    /// </summary>
    [XmlRoot]
    public class RecentHostIpSettings
    {
        private List<string> _hostUrls = new List<string>();

        [XmlElement("HostUrl")]
        public List<string> HostUrls
        {
            get { return _hostUrls; }
            set { _hostUrls = value; }
        }

        /// <summary>
        /// The stored addresses in their stored order; one that is no absolute url is skipped.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<Uri> RecentHostIps
        {
            get
            {
                List<Uri> result = new List<Uri>();
                foreach (string url in _hostUrls)
                {
                    Uri u;
                    if (Uri.TryCreate(url, UriKind.Absolute, out u))
                    {
                        result.Add(u);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Removes every stored address equal to url.
        /// </summary>
        public void RemoveFromList(Uri url)
        {
            _hostUrls.RemoveAll(x => Uri.TryCreate(x, UriKind.Absolute, out Uri u) && u == url);
        }

        /// <summary>
        /// Puts url first; an equal stored address is dropped, so each address is kept once.
        /// </summary>
        public void AddToList(Uri url)
        {
            RemoveFromList(url);
            _hostUrls.Insert(0, url.ToString());
        }
    }
}
