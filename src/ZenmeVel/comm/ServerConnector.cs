/*
 * Base class for the server calls in these files. Subclasses build a parameter dictionary and call
 * one of three helpers. Each helper composes the address from protocol, server, port and API
 * version, sends the request, and turns a JSON reply into the requested type with
 * DataContractJsonSerializer. The helpers return null instead of throwing and record the outcome
 * in networkStatus and lastError. The GET and upload helpers also set errorContactingToServer. The
 * bindable properties raise PropertyChanged so a view can follow network state and upload
 * progress, which the byte writer updates block by block.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections;
using System.Text;
using System.Net.Http;
using System.IO;
using System.Linq;

using System.Runtime.Serialization.Json;
using System.Windows.Threading;

using System.ComponentModel;
using System.Net;
using System.Windows;
using ZenmeVel.control;

namespace ZenmeVel.comm
{
	public class ServerConnector : INotifyPropertyChanged
	{
		/// <summary>
		/// Status strings for comparing server replies; RETURN_STATUS_OK is also matched against
		/// the HTTP status description in the GET and upload helpers.
		/// </summary>
		public const string RETURN_STATUS_OK = "OK";
		public const string RETURN_STATUS_KO = "KO";
		public const string RETURN_STATUS_ERROR_AUTH = "ERROR_AUTH";
		public const string RETURN_STATUS_ERROR_STORING_FILE = "ERROR_STORING";
		public const string RETURN_STATUS_ERROR_RECOVERING_FILE = "ERROR_RECOVERING";
		public const string RETURN_STATUS_ERROR_DATABASE = "ERROR_DATABASE";
		public const string RETURN_STATUS_FILE_NOT_FOUND = "FILE_NOT_FOUND";
        public const string RETURN_STATUS_SERVER_ERROR = "SERVER_ERROR";
        public const string RETURN_DISPLAY_ASSIGNED_TO_OTHER_USER     = "RETURN_DISPLAY_ASSIGNED_TO_OTHER_USER";
        public const string RETURN_DISPLAY_ALREADY_ASSIGNED_TO_YOU    = "RETURN_DISPLAY_ALREADY_ASSIGNED_TO_YOU";

		/// <summary>
		/// Chunk size in bytes for the byte-array WriteToStream: a 250-byte array is written as
		/// 100, 100 and 50 bytes, with binarySent updated after each chunk.
		/// </summary>
		public const int BINARY_BLOCK_SIZE = 100;

		/// <summary>
		/// Connection defaults, overridable through the public properties; each helper reads them
		/// at call time.
		/// </summary>
		private string m_protocol = "https";
		private string m_serverName = "192.168.1.106";
		private int    m_serverPort = 88;
		private int m_apiVersion = 1;

		public string serverName { get { return m_serverName; } set { m_serverName = value; } }
		public int serverPort { get { return m_serverPort; } set { m_serverPort = value; } }
		public int apiVersion { get { return m_apiVersion; } set { m_apiVersion = value; } }
		public string protocol { get { return m_protocol; } set { m_protocol = value; } }
		public bool errorContactingToServer { get; set; }

		private NetworkStatus m_networkStatus;
		public NetworkStatus networkStatus { get { return m_networkStatus; } set { m_networkStatus = value; OnPropertyChanged("networkStatus"); } }

		private string m_lastError;
        private volatile int m_binaryTotalSize;
        private volatile int m_binarySent;

        public int binaryTotalSize { get { return m_binaryTotalSize; } set { m_binaryTotalSize = value; OnPropertyChanged("binaryTotalSize"); } }
        public int binarySent { get { return m_binarySent; } set { m_binarySent = value; OnPropertyChanged("binarySent"); } }


        public string lastError { get { return m_lastError; } set { m_lastError = value; OnPropertyChanged("lastError"); } }
	    public event PropertyChangedEventHandler	PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		private bool bDebug = true;

		/// <summary>
		/// Forces plain http when the port is 80, whatever protocol was configured; with port 88
		/// the configured https stays.
		/// </summary>
		UriBuilder createUriForConnection(string protocol, string server_name, int port, string url)
		{
			if (port == 80) {
				protocol = "http";
			}
			UriBuilder ub = new UriBuilder(protocol, server_name, port, url);
			return ub;
		}

		/// <summary>
		/// Sends a GET to the index.php address with url appended as-is, so url must hold whatever
		/// follows index.php. A result is produced only when the status description equals
		/// RETURN_STATUS_OK and the content type contains application/json. Any other reply returns
		/// null without changing networkStatus or the error flag. An exception sets
		/// ERROR_CONTACTING_SERVER, lastError and errorContactingToServer.
		/// </summary>
		protected Object jsonGetQueryToServer(string url, Type tipoRespuesta)
		{
			Object res = null;

			errorContactingToServer = false;
			lastError = "";
			try {
				WebResponse response = null;
				StreamReader stream = null;
				UriBuilder ub = createUriForConnection(m_protocol, serverName, serverPort, "/apiv" + apiVersion + "/index.php");
				if (bDebug) {
					ZenmeVel.control.CLog.Log(CLog_Severity_Levels.INFO, "ServerConnector.jsonGetQueryToServer * Inicio de procesado de al URL: " + ub.ToString() + url);
				}
				WebRequest request = WebRequest.Create(ub.ToString() + url);
				request.Credentials = CredentialCache.DefaultCredentials;
				try {
					response = request.GetResponse();

					if (response != null && ((HttpWebResponse)response).StatusDescription == RETURN_STATUS_OK && response.ContentType.Contains("application/json")) {

						DataContractJsonSerializer ser = new DataContractJsonSerializer(tipoRespuesta);

						res = ser.ReadObject(response.GetResponseStream());

						networkStatus = NetworkStatus.OK;
					}
				} finally {
					if (stream != null)
						stream.Close();
					if (response != null)
						response.Close();
				}
			} catch (Exception ex) {
				ZenmeVel.control.CLog.error_log("ServerConnector.jsonGetQueryToServer - Error: " + ex.ToString());
				networkStatus = NetworkStatus.ERROR_CONTACTING_SERVER;
				lastError = ex.Message;
				errorContactingToServer = true;
			}
			return res;
		}

        /// <summary>
        /// Posts the parameters as a form-urlencoded body to index.php followed by url, e.g.
        /// "/apiv1/index.php/storeVotes", and blocks on the async calls with .Result. The body is
        /// deserialized whatever the HTTP status, so a non-JSON reply ends in the catch and a null
        /// result. Failures set networkStatus and lastError and log each parameter, with the
        /// session value masked.
        /// </summary>
        protected Object jsonPostQueryToServer(string url, Dictionary<string, string> parameters, Type tipoRespuesta, Dictionary<string, List<string>> matrixParameters = null)
		{
			Object res = null;

            UriBuilder ub = null;

			try {
                using (var client = new System.Net.Http.HttpClient()) {
                    // This is a process-wide setting on ServicePointManager, not one limited to
                    // this client.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ub = createUriForConnection(m_protocol, serverName, serverPort, "/apiv" + apiVersion + "/index.php" + url);
                    

                    var content = new StringContent(create_parameter_string(parameters, matrixParameters), Encoding.UTF8, "application/x-www-form-urlencoded");
					HttpResponseMessage response = client.PostAsync(ub.Uri, content).Result;
					string responseText = response.Content.ReadAsStringAsync().Result;

					DataContractJsonSerializer ser = new DataContractJsonSerializer(tipoRespuesta);

					res = ser.ReadObject(get_stream_from_string(responseText));

					networkStatus = NetworkStatus.OK;
                }
			} catch (Exception ex) {
				networkStatus = NetworkStatus.ERROR_CONTACTING_SERVER;
                ZenmeVel.control.CLog.error_log("ServerConnector.jsonPostQueryToServer - Error enviando a la URL: " + ub.ToString() + url + " - Error: " + ex.ToString());
                lastError = "Error enviando a la URL: " + ub.ToString() + url + " - Error: " + ex.ToString();
                for (int i = 0; i < parameters.Count; i++) {
                    string key = parameters.Keys.ElementAt(i);
                    ZenmeVel.control.CLog.Log(CLog_Severity_Levels.ERROR,"  * Parameter =>" + key + "=" + (key == "session" ? "***" : parameters.Values.ElementAt(i)));
                }
				
			}
			return res;
		}

		/// <summary>
		/// Writes the string into a MemoryStream as UTF-8, the StreamWriter default, then rewinds
		/// to position 0 so the serializer reads from the start. The writer is left undisposed
		/// because disposing it would close the returned stream.
		/// </summary>
		public static Stream get_stream_from_string(string data)
		{
			MemoryStream s1 = new MemoryStream();
			StreamWriter writer = new StreamWriter(s1);
			writer.Write(data);
			writer.Flush();
			s1.Position = 0;
			return s1;
		}

		/// <summary>
		/// Joins keys and URL-encoded values with '&amp;'; keys themselves are not encoded. Matrix
		/// parameters repeat their key once per value, so {session: "a b"} plus {ids: ["1","2"]}
		/// gives "session=a+b&amp;ids=1&amp;ids=2".
		/// </summary>
		private static string create_parameter_string(Dictionary<string, string> parameters, Dictionary<string, List<string>> matrixParameters)
		{
			ArrayList par = new ArrayList();

			for (int i = 0; i < parameters.Count; i++) {
				string aux = parameters.Keys.ElementAt(i) + "=" + WebUtility.UrlEncode(parameters.Values.ElementAt(i));
				par.Add(aux);
			}

			if (matrixParameters != null) {
				for (int j = 0; j < matrixParameters.Count; j++) {
					string paramName = matrixParameters.Keys.ElementAt(j);
					List<string> values = matrixParameters.Values.ElementAt(j);
					for (int k = 0; k < values.Count; k++) {
						string aux1 = paramName + "=" + WebUtility.UrlEncode(values[k]);
						par.Add(aux1);
					}
				}
			}

			return string.Join("&", (string[])par.ToArray(typeof(string)));
		}


		/// <summary>
		/// Uploads one file as multipart/form-data to "/apiv&lt;version&gt;" plus url; this path
		/// has no index.php. The whole file is read into memory first, and the boundary is ten
		/// dashes plus the current tick count in hex. networkStatus becomes OK only when the status
		/// description equals RETURN_STATUS_OK. The result is non-null only if that reply is also
		/// JSON.
		/// </summary>
		protected Object jsonPostUploadFile(string url, Dictionary<string, string> parameters, string paramFileName, string fullPath, Type tipoRespuesta)
		{
			Object res = null;

			errorContactingToServer = false;
			lastError = "";
			try {
				WebResponse response = null;
				StreamReader stream = null;
				UriBuilder ub = createUriForConnection(m_protocol, serverName, serverPort, "/apiv" + apiVersion);
				ArrayList parms = new ArrayList();

				string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
				if (bDebug) {
					ZenmeVel.control.CLog.info_log("ServerConnector.jsonPostUploadFile * Inicio de procesado de al URL: " + ub.ToString() + url);
				}
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ub.ToString() + url);
				request.Credentials = CredentialCache.DefaultCredentials;
				try {
					try {
						request.Method = "POST";
						request.ContentType = "multipart/form-data; boundary=" + boundary;

						// Get request stream
						using (Stream requestStream = request.GetRequestStream()) {
							byte[] fileData = System.IO.File.ReadAllBytes(fullPath);
							WriteMultipartForm(requestStream, boundary, parameters, paramFileName, fullPath, "application/octet-stream", fileData);

							requestStream.Close();
						}

						response = request.GetResponse();

						if (((HttpWebResponse)response).StatusDescription == RETURN_STATUS_OK) {
							if (response.ContentType.Contains("application/json")) {

								DataContractJsonSerializer ser = new DataContractJsonSerializer(tipoRespuesta);

								res = ser.ReadObject(response.GetResponseStream());
							}
							networkStatus = NetworkStatus.OK;
						}
					} catch (Exception ex) {
						networkStatus = NetworkStatus.ERROR_CONTACTING_SERVER;
						ZenmeVel.control.CLog.info_log("Error: " + ex.ToString());
						lastError = ex.Message;
						errorContactingToServer = true;
					}
				} finally {
					if (stream != null)
						stream.Close();
					if (response != null)
						response.Close();
				}
			} catch (Exception ex) {
				ZenmeVel.control.CLog.error_log("ServerConnector.jsonPostQueryToServer - Error: " + ex.ToString());
				lastError = ex.Message;
				networkStatus = NetworkStatus.ERROR_CONTACTING_SERVER;
				errorContactingToServer = true;
			}
			return res;
		}


		/// <summary>
		/// Writes each field as a boundary line, a Content-Disposition header, a blank line and the
		/// raw, unescaped value. The file part follows with fileName as its filename attribute,
		/// then its bytes and the closing boundary. For fields a=1 and b=2 the body starts "--B",
		/// name="a", a blank line and 1, followed by CRLF and "--B" for b.
		/// </summary>
		private void WriteMultipartForm(Stream s, string boundary, Dictionary<string, string> data, 
		                                string paramFileName, string fileName, string fileContentType, byte[] fileData)
		{
			byte[] boundarybytes = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "\r\n");
			byte[] endBoundaryBytes = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
			string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
			string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\";\r\nContent-Type: {2}\r\n\r\n";

			// Becomes true once a field is written; from then on a CRLF precedes each following
			// boundary.
			bool isFirstData = false;
			if (data != null) {
				foreach (string key in data.Keys) {
					if (isFirstData) {
						WriteToStream(s, "\r\n");
					}
					WriteToStream(s, boundarybytes);

					var formitem = string.Format(formdataTemplate, key, data[key]);
					WriteToStream(s, formitem);
					isFirstData = true;
				}
			}
			if (isFirstData) {
				WriteToStream(s, "\r\n");
			}
			WriteToStream(s, boundarybytes);

			string header = string.Format(headerTemplate, paramFileName, fileName, fileContentType);
			WriteToStream(s, header);

			WriteToStream(s, fileData);

			WriteToStream(s, endBoundaryBytes);
		}

		private void WriteToStream(Stream s, string txt)
		{
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(txt);
			s.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Resets the progress counters for each array it is given. Boundary arrays pass through
		/// here too, so after an upload the counters describe the closing boundary, not the file.
		/// An empty array writes nothing.
		/// </summary>
		private void WriteToStream(Stream s, byte[] bytes)
		{
            binaryTotalSize = bytes.Length;
            binarySent = 0;
            while (binarySent < binaryTotalSize) {
                // Takes a full block unless fewer bytes remain: with 250 bytes and 200 sent, 250 >
                // 300 is false, so len is 50.
                int len = (binaryTotalSize > binarySent + BINARY_BLOCK_SIZE) ? BINARY_BLOCK_SIZE : binaryTotalSize - binarySent;
                s.Write(bytes, binarySent, len);
                binarySent += len;
            }
			
		}
	}
}
