/*
 * Fetches an XML update descriptor from the current network's UpdateURL and deserializes it into a
 * new UpdateConfigObject carrying the server and version strings. Read first probes the address
 * with an HTTP request and reads it only when the response reports a nonzero ContentLength. Any
 * failure along the way returns null, with the exception logged. The instance Read is called on is
 * not changed; the result is a separate object.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Net;
using System.IO;
using Torravo.Client.Trader.Properties;
using System.Reflection;
using log4net;


namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// The serializer expects a root element named Config, with SoftServer and SoftVersion child
    /// elements matching the public properties.
    /// </summary>
    [XmlType("Config")]//类别名名映射
    public class UpdateConfigObject
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string softServer;
        public string SoftServer
        {
            get { return softServer; }
            set { softServer = value; }
        }

        private string softVersion;
        public string SoftVersion
        {
            get { return softVersion; }
            set { softVersion = value; }
        }

        /// <summary>
        /// Returns null when the probe fails, when the reader cannot be created, or when
        /// deserialization throws.
        /// </summary>
        public UpdateConfigObject Read()
        {
            UpdateConfigObject updConfig = null;

            string url = AppInfo.Instance().CurNetwork.UpdateURL;
            // The address is requested twice, once here as a probe and again by XmlReader.Create.
            if (IsExistsServer(url))
            {
                //读取资料
                XmlReader reader = null;
                try
                {
                    reader = XmlReader.Create(url);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    if (reader != null)
                        reader.Close();
                    return null;
                }

                //声明序列化类型
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateConfigObject));
                //开始反序列化
                try
                {
                    updConfig = (UpdateConfigObject)serializer.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    log.Debug(ex);
                }
                //关闭
                reader.Close();
            }
            return updConfig;
        }

        /// <summary>
        /// A ContentLength of -1, meaning the length is unknown, still counts as present because
        /// only zero is refused; GetResponse throws on error status codes, which lands in the catch
        /// and gives false.
        /// </summary>
        private bool IsExistsServer(string httpLink)
        {
            try
            {
                var httpRequest = (HttpWebRequest)WebRequest.Create(httpLink);
                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                if (httpResponse.ContentLength != 0)
                    return true;
            }
            catch (Exception e)
            {
                log.Debug("网络连接问题或服务器未存在升级配置文件" + e);
                return false;
            }
            // Reached only when the server answered with an empty body.
            return false;
        }
    }
}
