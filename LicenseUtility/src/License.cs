using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Management;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace LicenseUtility {
	public class License {
        private static string baseUrl = "http://license-server.example/app";
		public static string licenseId = "";
		
		/// <summary>
		/// Builds the checkout address for the given UUID. No request is sent here.
		/// </summary>
		static public string getCheckoutUrl(Guid uuid){
			return string.Format("{0}/licenses/checkout/{1}", baseUrl, uuid.ToString());
		}
		
		/// <summary>
		/// Returns the msg of the last result whose email equals the given one, or "" when nothing
		/// matches. The values go into the URL path as given, without escaping.
		/// </summary>
		static public string trial(string email,string appid)
		{
			string token = "";
			string hw = GetHardwareUnique();
			string url = string.Format("{0}/licenses/trial/{1}/{2}/{3}.xml", baseUrl, email, hw, appid);
			string result = "";
			try
			{
				using (WebClient wc = new WebClient())
				{
					wc.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C)");
					wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
					wc.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
					result = wc.DownloadString(url);
					// A body without an XML declaration yields "" rather than an error.
					if (result.StartsWith("<?xml version=") == true)
					{
						XmlDocument xmlDoc = new XmlDocument();
	            		xmlDoc.LoadXml(result);
			            foreach (XmlNode node in xmlDoc.GetElementsByTagName("result")) {
			                string xml_email = "";
			                string msg = "";
			                string limit = "";
			                foreach (XmlNode childNode in node.ChildNodes) {
			                    if (childNode.Name == "email") {
			                        xml_email = childNode.InnerText;
			                    } else if (childNode.Name == "msg") {
			                        msg = childNode.InnerText;
			                    } else if (childNode.Name == "limit") {
			                        limit = childNode.InnerText;
			                    }
			                }
			                if (xml_email == email) {
			                    token = msg;
			                }
			            }
					}
				}
			} catch (WebException ex) {
				throw ex;
			} catch (Exception ex) {
				throw ex;
			}
			return token;
		}
		
		/// <summary>
		/// Returns the status of the last matching result, or "" if none matches.
		/// </summary>
		static public string check(string license, string appid, out string id)
		{
			string result_string = "";
			id = "";
			string hw = GetHardwareUnique();
			string url = string.Format("{0}/licenses/check/{1}/{2}/{3}.xml", baseUrl, license, hw, appid);
			string result = "";
			try
			{
				using (WebClient wc = new WebClient())
				{
					wc.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C)");
					wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
					wc.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
					result = wc.DownloadString(url);
					if (result.StartsWith("<?xml version=") == true) {
						XmlDocument xmlDoc = new XmlDocument();
	            		xmlDoc.LoadXml(result);
			            foreach (XmlNode node in xmlDoc.GetElementsByTagName("result")) {
			                string xml_email = "";
			                string msg = "";
			                string status = "";
			                foreach (XmlNode childNode in node.ChildNodes) {
			                    if (childNode.Name == "email") {
			                        xml_email = childNode.InnerText;
			                    } else if (childNode.Name == "msg") {
			                        msg = childNode.InnerText;
			                    } else if (childNode.Name == "status") {
			                        status = childNode.InnerText;
			                    } else if (childNode.Name == "id") {
			                        // The id is taken from every result node, matched or not, and
			                        // is also kept in the static licenseId.
			                        id = childNode.InnerText;
			                        licenseId = id;
			                    }
			                }
			                // The result's email field is compared with the license key, not with
			                // an email address.
			                if (xml_email == license) {
			                    result_string = status;
			                }
			            }
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
			return result_string;
		}
		
		/// <summary>
		/// Same shape as check: the status of the last result whose email equals the license, or
		/// "".
		/// </summary>
		static public string transaction(string license, string transactionId)
		{
			string result_string = "";
			string hw = GetHardwareUnique();
			string url = string.Format("{0}/licenses/transaction/{1}/{2}/{3}.xml", baseUrl, license, hw, transactionId);
			string result = "";
			try
			{
				using (WebClient wc = new WebClient())
				{
					wc.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C)");
					wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
					wc.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
					result = wc.DownloadString(url);
					if (result.StartsWith("<?xml version=") == true) {
						XmlDocument xmlDoc = new XmlDocument();
	            		xmlDoc.LoadXml(result);
			            foreach (XmlNode node in xmlDoc.GetElementsByTagName("result")) {
			                string xml_email = "";
			                string msg = "";
			                string status = "";
			                foreach (XmlNode childNode in node.ChildNodes) {
			                    if (childNode.Name == "email") {
			                        xml_email = childNode.InnerText;
			                    } else if (childNode.Name == "msg") {
			                        msg = childNode.InnerText;
			                    } else if (childNode.Name == "status") {
			                        status = childNode.InnerText;
			                    }
			                }
			                if (xml_email == license) {
			                    result_string = status;
			                }
			            }
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
			return result_string;
		}
		
		/// <summary>
		/// Returns the status of the last result whose email equals the license, or "".
		/// </summary>
		static public string infotop(string license, string itemId, string userId, string orderId)
		{
			string result_string = "";
			string hw = GetHardwareUnique();
			string url = string.Format("{0}/licenses/infotop/{1}/{2}/{3}/{4}.xml", baseUrl, license, itemId, userId, orderId);
			string result = "";
			try
			{
				using (WebClient wc = new WebClient())
				{
					wc.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C)");
					wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
					wc.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
					result = wc.DownloadString(url);
					if (result.StartsWith("<?xml version=") == true) {
						XmlDocument xmlDoc = new XmlDocument();
	            		xmlDoc.LoadXml(result);
			            foreach (XmlNode node in xmlDoc.GetElementsByTagName("result")) {
			                string xml_email = "";
			                string msg = "";
			                string status = "";
			                foreach (XmlNode childNode in node.ChildNodes) {
			                    if (childNode.Name == "email") {
			                        xml_email = childNode.InnerText;
			                    } else if (childNode.Name == "msg") {
			                        msg = childNode.InnerText;
			                    } else if (childNode.Name == "status") {
			                        status = childNode.InnerText;
			                    }
			                }
			                if (xml_email == license) {
			                    result_string = status;
			                }
			            }
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
			return result_string;
		}
		
		static public string infotop(string license, string infotop_email)
		{
			string result_string = "";
			string hw = GetHardwareUnique();
			string url = string.Format("{0}/licenses/infotop/{1}/{2}.xml", baseUrl, license, infotop_email);
			string result = "";
			try
			{
				using (WebClient wc = new WebClient())
				{
					wc.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C)");
					wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
					wc.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
					result = wc.DownloadString(url);
					if (result.StartsWith("<?xml version=") == true) {
						XmlDocument xmlDoc = new XmlDocument();
	            		xmlDoc.LoadXml(result);
			            foreach (XmlNode node in xmlDoc.GetElementsByTagName("result")) {
			                string xml_email = "";
			                string msg = "";
			                string status = "";
			                foreach (XmlNode childNode in node.ChildNodes) {
			                    if (childNode.Name == "email") {
			                        xml_email = childNode.InnerText;
			                    } else if (childNode.Name == "msg") {
			                        msg = childNode.InnerText;
			                    } else if (childNode.Name == "status") {
			                        status = childNode.InnerText;
			                    }
			                }
			                if (xml_email == license) {
			                    result_string = status;
			                }
			            }
					}
				}
			} catch (Exception ex) {
				throw ex;
			}
			return result_string;
		}
		
		/// <summary>
		/// True if any MAC's request reports completion for this license. With no six-byte MAC, no
		/// request is made and the result is false.
		/// </summary>
		static public bool unregist(string license, string appid)
		{
			bool result_bool = false;
			string[] macAll = getMacAll();
			foreach (string mac in macAll) {
				string url = string.Format("{0}/licenses/unregist/{1}/{2}/{3}", baseUrl, license, mac, appid);
				string result = "";
				try
				{
					using (WebClient wc = new WebClient())
					{
						wc.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C)");
						wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
						wc.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
						result = wc.DownloadString(url);
						if (result.StartsWith("<?xml version=") == true)
						{
							XmlDocument xmlDoc = new XmlDocument();
		            		xmlDoc.LoadXml(result);
				            foreach (XmlNode node in xmlDoc.GetElementsByTagName("result")) {
			                // This response carries its fields as attributes. A missing attribute
			                // throws, and that exception is rethrown to the caller.
			                string xml_id = node.Attributes["id"].Value;
				            string xml_limit = node.Attributes["limit"].Value;
				            string xml_msg = node.Attributes["msg"].Value;
				                if (xml_id == license) {
				                    if (xml_msg == "Unregistration completion") {
				                    	result_bool = true;
				                    }
				                }
				            }
						}
					}
				} catch (WebException ex) {
					throw ex;
				} catch (Exception ex) {
					throw ex;
				}
			}
			return result_bool;
		}
		
		static public string getMac()
		{
			string result = "";
			try {
				NetworkInterface[] NetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
			    if (NetworkInterfaces != null) {
			        foreach (NetworkInterface NIC in NetworkInterfaces) {
						byte[] macAddr = NIC.GetPhysicalAddress().GetAddressBytes();
			            if(macAddr.Length == 6) {
							// The last six-byte interface wins. The text is lowercase and
							// hyphenated, which differs from ToString in IPAddress2.
							result = string.Format("{0:x2}-{1:x2}-{2:x2}-{3:x2}-{4:x2}-{5:x2}", macAddr[0], macAddr[1], macAddr[2], macAddr[3], macAddr[4], macAddr[5]);
			            }
			        }
			    }
				// The fallbacks are tried in order: WMI adapter MACs, then the serial of volume
				// C:. All failures are swallowed, so the result can be "".
				if(string.IsNullOrEmpty(result)){
			    	IPAddress2[] ips = IPAddress2.GetIPAddress();
			    	foreach(IPAddress2 ip in ips){
			            if(ip.MacAddress.Length == 6) {
							byte[] macAddr = ip.MacAddress;
			            	result = string.Format("{0:x2}-{1:x2}-{2:x2}-{3:x2}-{4:x2}-{5:x2}", macAddr[0], macAddr[1], macAddr[2], macAddr[3], macAddr[4], macAddr[5]);
			            }
			        }
				}
				if(string.IsNullOrEmpty(result)){
					ManagementObject mo = new ManagementObject("Win32_LogicalDisk.DeviceID=\"C:\"");
				    //ドライブのシリアルNoなどを得る
				    foreach (PropertyData p in mo.Properties)
				    {
				        if (p.Name == "VolumeSerialNumber")
				        {
				        	result = p.Value.ToString();
				        }
				    }
				}
			} catch(Exception ex) {
			}
			return result;
		}
		
		static public string[] getMacAll()
		{
			List<string> macAllAddress = new List<string>();
			NetworkInterface[] NetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
	        if (NetworkInterfaces != null) {
	            foreach (NetworkInterface NIC in NetworkInterfaces) {
					byte[] macAddr = NIC.GetPhysicalAddress().GetAddressBytes();
	            	// Interfaces whose physical address is not six bytes are left out. Duplicates
	            	// and enumeration order are kept.
	            	if(macAddr.Length == 6) {
						macAllAddress.Add(string.Format("{0:x2}-{1:x2}-{2:x2}-{3:x2}-{4:x2}-{5:x2}", macAddr[0], macAddr[1], macAddr[2], macAddr[3], macAddr[4], macAddr[5]));
	               	}
	            }
	        }
			return macAllAddress.ToArray();
		}

		public static string GetHardwareUnique()
		{
			string wmiMBSN = "";
			try
			{
				var mbs = new ManagementScope("root\\cimv2");
				mbs.Connect();
				var mbsQuery = new ObjectQuery("select SerialNumber from Win32_BIOS");
				var mbsSearcher = new ManagementObjectSearcher(mbs, mbsQuery);
				var mbsMoc = mbsSearcher.Get();
				if (mbsMoc != null)
				{
					foreach (ManagementObject mbsMo in mbsMoc)
					{
						if (mbsMo.GetPropertyValue("SerialNumber") != null)
						{
							wmiMBSN = ((string)mbsMo.GetPropertyValue("SerialNumber")).Trim();
							break;
						}
					}
				}
			}
			catch (Exception e_wmi) { }
			// The BIOS serial is hex-encoded from its ASCII bytes: "AB1" gives "414231". Non-ASCII
			// characters encode as '?', which is 3F. A serial of only spaces trims to "" and falls
			// through to the OS serial.
			if (wmiMBSN != "")
			{
				return BitConverter.ToString(Encoding.ASCII.GetBytes(wmiMBSN)).Replace("-", "");
			}
			else
			{
				try
				{
					var mcOs = new ManagementClass("Win32_OperatingSystem");
					var moc = mcOs.GetInstances();
					if (moc != null)
					{
						foreach (ManagementObject mo in moc)
						{
							if (mo["SerialNumber"] != null)
							{
								// Unlike the BIOS path, this value is not trimmed, and a later
								// instance with a serial replaces an earlier one.
								wmiMBSN = mo["SerialNumber"].ToString().Replace("-", "");
							}
						}
					}
				}
				catch (Exception e_pc) { }
				if (wmiMBSN != "")
				{
					return BitConverter.ToString(Encoding.ASCII.GetBytes(wmiMBSN)).Replace("-", "");
				}
				else return "";
			}
		}
		
		/// <summary>
		/// One request is sent per MAC, and a later matching response replaces an earlier date. The
		/// method returns DateTime.MinValue when no MAC exists or nothing matches, and the first
		/// request that throws ends the loop.
		/// </summary>
		static public DateTime getLimitDate(string email, string appId)
		{
			DateTime result_datetime = DateTime.MinValue;
			string[] macAll = getMacAll();
			foreach (string mac in macAll) {
				string url = string.Format("{0}/licenses/show/{1}/{2}/{3}", baseUrl, email, mac, appId);
				string result = "";
				try
				{
					using (WebClient wc = new WebClient())
					{
						wc.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C)");
						wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
						wc.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
						result = wc.DownloadString(url);
						if (result.StartsWith("<?xml version=") == true)
						{
							XmlDocument xmlDoc = new XmlDocument();
		            		xmlDoc.LoadXml(result);
				            foreach (XmlNode node in xmlDoc.GetElementsByTagName("license")) {
				                string xml_email = node.Attributes["email"].Value;
				                string xml_limit = node.Attributes["limit"].Value;
				                if (xml_email == email) {
				                    // On a failed parse, TryParse sets the out value to
				                    // DateTime.MinValue, so it clears any date found earlier.
				                    DateTime.TryParse(xml_limit, out result_datetime);
				                }
				            }
						}
					}
				} catch (WebException ex) {
					throw ex;
				} catch (Exception ex) {
					throw ex;
				}
			}
			return result_datetime;
		}
    }
}
