// Stand-in for the FTP client ActiveX control (axFtpCientOCX1), with which the program uploads
// call recordings to the recording server and downloads them for playing. Unlike the other
// stand-ins this one works: it does real FTP through System.Net.FtpWebRequest, one request per
// call, and keeps the login and the current remote folder between calls. Like the others it
// writes every call and its answer to standard output.
//
// Remote names are relative to the current remote folder unless they start with "/". Local
// paths may use Windows backslashes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using StubControls;

namespace AxFtpCientOCXLib
{
    public class AxFtpCientOCX : StubControl
    {
        private string m_strHost;
        private int m_nPort;
        private NetworkCredential m_credential;
        private bool m_bPassive;
        private bool m_bOpen;
        private string m_strCurrentFolder = "/";

        /// <summary>Logs in in active mode; answers whether that worked.</summary>
        public bool Open(string strIP, string strID, string strPW, int nPort)
        {
            return Call(nameof(Open), Login(strIP, strID, strPW, nPort, false), strIP, strID, strPW, nPort);
        }

        /// <summary>Logs in in passive mode; answers whether that worked.</summary>
        public bool OpenPassive(string strIP, string strID, string strPW, int nPort)
        {
            return Call(nameof(OpenPassive), Login(strIP, strID, strPW, nPort, true), strIP, strID, strPW, nPort);
        }

        /// <summary>Changes the current remote folder; answers whether the folder could be entered.</summary>
        public bool RCD(string strFolder)
        {
            bool bResult = false;
            string strPath = Resolve(strFolder);
            if (!strPath.EndsWith("/"))
                strPath += "/";
            if (m_bOpen && Send(strPath, WebRequestMethods.Ftp.ListDirectory))
            {
                m_strCurrentFolder = strPath;
                bResult = true;
            }
            return Call(nameof(RCD), bResult, strFolder);
        }

        /// <summary>Makes a remote folder; answers whether it did.</summary>
        public bool RMD(string strFolder)
        {
            bool bResult = m_bOpen && Send(Resolve(strFolder), WebRequestMethods.Ftp.MakeDirectory);
            return Call(nameof(RMD), bResult, strFolder);
        }

        /// <summary>Uploads a local file; answers whether it did.</summary>
        public bool FtpUpLoad(string strLocalFile, string strRemoteFile)
        {
            return Call(nameof(FtpUpLoad), Upload(strLocalFile, strRemoteFile), strLocalFile, strRemoteFile);
        }

        /// <summary>Downloads a remote file; answers whether it did.</summary>
        public bool DownLoad(string strRemoteFile, string strLocalFile)
        {
            return Call(nameof(DownLoad), Download(strRemoteFile, strLocalFile), strRemoteFile, strLocalFile);
        }

        /// <summary>Downloads a remote file; answers whether it did.</summary>
        public bool FtpDownLoad(string strRemoteFile, string strLocalFile)
        {
            return Call(nameof(FtpDownLoad), Download(strRemoteFile, strLocalFile), strRemoteFile, strLocalFile);
        }

        /// <summary>Ends the session: forgets the login and the current folder.</summary>
        public bool Close()
        {
            m_bOpen = false;
            m_credential = null;
            m_strCurrentFolder = "/";
            return Call(nameof(Close), true);
        }

        private bool Login(string strIP, string strID, string strPW, int nPort, bool bPassive)
        {
            m_strHost = strIP;
            m_nPort = nPort;
            m_credential = new NetworkCredential(strID, strPW);
            m_bPassive = bPassive;
            m_strCurrentFolder = "/";
            m_bOpen = Send("/", WebRequestMethods.Ftp.ListDirectory);
            return m_bOpen;
        }

        private bool Upload(string strLocalFile, string strRemoteFile)
        {
            if (!m_bOpen)
                return false;
            try
            {
                using (FileStream file = File.OpenRead(LocalPath(strLocalFile)))
                {
                    FtpWebRequest request = CreateRequest(Resolve(strRemoteFile), WebRequestMethods.Ftp.UploadFile);
                    using (Stream stream = request.GetRequestStream())
                    {
                        file.CopyTo(stream);
                    }
                    using (request.GetResponse())
                    {
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool Download(string strRemoteFile, string strLocalFile)
        {
            if (!m_bOpen)
                return false;
            try
            {
                FtpWebRequest request = CreateRequest(Resolve(strRemoteFile), WebRequestMethods.Ftp.DownloadFile);
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (FileStream file = File.Create(LocalPath(strLocalFile)))
                {
                    stream.CopyTo(file);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Sends a request that carries no data; answers whether the server accepted it.</summary>
        private bool Send(string strPath, string strMethod)
        {
            try
            {
                FtpWebRequest request = CreateRequest(strPath, strMethod);
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    if (stream != null)
                        stream.CopyTo(Stream.Null);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private FtpWebRequest CreateRequest(string strPath, string strMethod)
        {
            UriBuilder builder = new UriBuilder(Uri.UriSchemeFtp, m_strHost, m_nPort);
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(builder.Uri.GetLeftPart(UriPartial.Authority) + Escape(strPath));
            request.Method = strMethod;
            request.Credentials = m_credential;
            request.UsePassive = m_bPassive;
            request.UseBinary = true;
            request.KeepAlive = false;
            request.Proxy = null;
            return request;
        }

        /// <summary>The absolute remote path of a name: "/" + folders, "." and ".." worked out.</summary>
        private string Resolve(string strName)
        {
            string strPath = (strName ?? "").StartsWith("/") ? strName : m_strCurrentFolder + strName;
            List<string> parts = new List<string>();
            foreach (string strPart in strPath.Split('/'))
            {
                if (strPart.Length == 0 || strPart == ".")
                    continue;
                if (strPart == "..")
                {
                    if (parts.Count != 0)
                        parts.RemoveAt(parts.Count - 1);
                    continue;
                }
                parts.Add(strPart);
            }
            return "/" + string.Join("/", parts);
        }

        /// <summary>Escapes each folder or file name of an absolute path for the URI.</summary>
        private static string Escape(string strPath)
        {
            string[] parts = strPath.Split('/');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = Uri.EscapeDataString(parts[i]);
            return string.Join("/", parts);
        }

        private static string LocalPath(string strPath)
        {
            return strPath.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
